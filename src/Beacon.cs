using UnityEngine;

/// <summary>
/// Objective marker: while enabled it is Objective.ActiveObjective.
/// </summary>
public class Beacon : MonoBehaviour
{
    private void OnEnable()
    {
        Objective.ActiveObjective = this;
    }

    /// <summary>
    /// Leaves the slot alone when another beacon has taken it since.
    /// </summary>
    private void OnDisable()
    {
        if (Objective.ActiveObjective == this) Objective.ActiveObjective = null;
    }
}
