using System;

/// <summary>
/// Marks a Challenge method to run when Challenges.InvokeTrigger is called with this name.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class ChallengeTriggerAttribute : Attribute {
    public readonly string Name;

    public ChallengeTriggerAttribute(string name)
        => Name = name;
}
