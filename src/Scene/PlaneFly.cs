using UnityEngine;

/// <summary>
/// The planes of the sky (Game/Sky): BattleControl takes this component and hides the sky at its start.
/// </summary>
public class PlaneFly : MonoBehaviour
{
}
