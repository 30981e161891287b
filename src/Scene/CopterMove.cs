/*
 * Moves the object toward target each frame at speed units a second, turning it to face the target
 * on the horizontal plane only.
 */
using UnityEngine;

/// <summary>
/// Flies its copter toward the target while enabled.
/// </summary>
public class CopterMove : MonoBehaviour
{
    public Transform target;
    public float speed = 30f;

    void Update()
    {
        if (target != null)
        {
            Vector3 dir = target.position - transform.position;
            // Near the target the direction is too short to face, so the copter keeps its last
            // rotation there.
            if (dir.magnitude > 0.01f)
            {
                transform.rotation = Quaternion.LookRotation(new Vector3(dir.x, 0f, dir.z));
            }
            transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
        }
    }
}
