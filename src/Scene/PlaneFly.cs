using UnityEngine;

/// <summary>Planes crossing the sky: flies its object forward while it is shown.</summary>
public class PlaneFly : MonoBehaviour
{
    public float speed = 20f;

    void Update()
    {
        transform.position = transform.position + transform.forward * speed * Time.deltaTime;
    }
}
