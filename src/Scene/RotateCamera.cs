using UnityEngine;

/// <summary>
/// The camera at rest between entries: BattleControl sets its follow target, and it switches between
/// a near and a far view.
/// </summary>
public class RotateCamera : MonoBehaviour
{
    public bool isCanUpRotate = true;
    public Transform followTarget;
    public float farDistance = 15f;
    public bool isFar { get; private set; }

    public void setEnable(bool enable)
    {
        enabled = enable;
        isFar = false;
    }

    /// <summary>
    /// Toggles the far view: the camera steps back along its view, or forward again.
    /// </summary>
    public void switchCameraState()
    {
        isFar = !isFar;
        transform.position = transform.position - transform.forward * (isFar ? farDistance : -farDistance);
    }
}
