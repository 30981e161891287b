/*
 * Places the camera in LateUpdate, after other objects have moved that frame. In moveTo it glides
 * toward the target's position and rotation, and calls onFinish once on arrival. In every other
 * model it sits followDistance behind and followHeight above the target, looking at it. With no
 * target it does nothing.
 */
using UnityEngine;

/// <summary>
/// The battle camera's moves: following a unit, gliding to a pose, watching an entry.
/// </summary>
public class CameraMove : MonoBehaviour
{
    public enum Model
    {
        followTank,
        next,
        moveTo,
        tankEnter,
        copterEnter,
    }

    public delegate void OnFinish();

    public Model model;
    public Transform target;
    public Vector3 followDir = Vector3.forward;
    public float offsetAngle;
    public float followDistance = 25f;
    public float followHeight = 10f;
    public float moveSpeed = 40f;
    public bool isBeginNext;
    public bool isFirstMoveTo = true;
    public OnFinish onFinish;

    /// <summary>
    /// After reset the camera is in a follow model with no target, so it holds still until a target
    /// is set.
    /// </summary>
    public void reset()
    {
        model = Model.followTank;
        target = null;
        onFinish = null;
        isBeginNext = false;
        isFirstMoveTo = true;
    }

    void LateUpdate()
    {
        if (target == null)
        {
            return;
        }
        if (model == Model.moveTo)
        {
            transform.position = Vector3.MoveTowards(transform.position, target.position, moveSpeed * Time.deltaTime);
            // Slerp by a fixed 0.2 closes a fifth of the remaining angle each frame, so the turn
            // depends on frame rate, while the position moves at moveSpeed units a second.
            transform.rotation = Quaternion.Slerp(transform.rotation, target.rotation, 0.2f);
            if ((transform.position - target.position).magnitude < 0.01f)
            {
                transform.rotation = target.rotation;
                // onFinish is cleared before the call, so the finished move cannot fire twice, and
                // a callback that sets a new onFinish keeps it.
                OnFinish finish = onFinish;
                onFinish = null;
                if (finish != null)
                {
                    finish();
                }
            }
            return;
        }
        // The follow models keep behind the target: along followDir, or along its facing turned
        // by offsetAngle.
        Vector3 dir = model == Model.followTank ? followDir : Quaternion.AngleAxis(offsetAngle, Vector3.up) * target.forward;
        // Example: followTank with followDir forward, a target at the origin, distance 25 and
        // height 10 puts the camera at (0, 10, -25).
        transform.position = target.position - dir.normalized * followDistance + Vector3.up * followHeight;
        transform.LookAt(target);
    }
}
