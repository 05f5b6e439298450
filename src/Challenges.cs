using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Challenges {
    /// <summary>
    /// One instance of every Challenge subclass, made when the game loads.
    /// </summary>
    public static List<Challenge> All = new List<Challenge>();

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void CreateChallenges() {
        All = typeof(Challenge).Assembly.GetTypes()
            .Where(type => type.IsSubclassOf(typeof(Challenge)) && !type.IsAbstract)
            .Select(type => (Challenge)Activator.CreateInstance(type))
            .ToList();
        foreach (var challenge in All)
            challenge.OnLoaded();
    }

    /// <summary>
    /// Runs every method marked [ChallengeTrigger(name)] on each challenge not yet complete, active
    /// or not, so a trigger can also switch a challenge on.
    /// </summary>
    public static void InvokeTrigger(string name) {
        foreach (var challenge in All.Where(challenge => !challenge.Complete).ToArray())
            foreach (var method in challenge.GetType().GetMethods()
                         .Where(method => method.GetCustomAttributes<ChallengeTriggerAttribute>().Any(trigger => trigger.Name == name)))
                method.Invoke(challenge, null);
    }
}
