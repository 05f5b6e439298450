/*
 * Bundles an author component, a target transform and an integer priority.
 */
using UnityEngine;

public struct ArmIKProfile
{
    public MonoBehaviour Author;
    public Transform Focus;
    public int Priority;
}
