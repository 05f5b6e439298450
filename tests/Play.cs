using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the start program does, in a fresh process state, and plays typed input.
/// </summary>
public static class Play
{
    public static readonly string Home = Directory.CreateTempSubdirectory("game-home").FullName;
    private static StringWriter _output = new StringWriter();

    /// <summary>The game's static fields as a new process has them, taken before any test plays.</summary>
    private static readonly (FieldInfo Field, object Value)[] Statics;

    static Play()
    {
        Environment.SetEnvironmentVariable("HOME", Home);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(Home, ".config")).FullName);
        Statics = typeof(UserCombat).Assembly.GetTypes().Where(type => !type.ContainsGenericParameters)
            .SelectMany(type =>
            {
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                return type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            })
            .Where(field => !field.IsLiteral).Select(field => (field, Contents(field.GetValue(null)))).ToArray();
        Scenes.Register();
    }

    /// <summary>A static's value, or a static collection's items, as they are now.</summary>
    private static object Contents(object value) => value switch
    {
        IList list and not Array => list.Cast<object>().ToArray(),
        IDictionary dictionary => dictionary.Keys.Cast<object>().Select(key => new DictionaryEntry(key, dictionary[key])).ToArray(),
        _ => value
    };

    /// <summary>What the run printed (log and UI text) since the scene started.</summary>
    public static string Output => _output.ToString();

    /// <summary>Starts the game at a scene, as a new process would: the game's statics start over.</summary>
    public static void Start(string scene = "Campaign")
    {
        foreach (var (field, value) in Statics)
        {
            var current = field.GetValue(null);
            if (current is IList list && current is not Array)
            {
                list.Clear();
                foreach (var item in (object[])value) list.Add(item);
            }
            else if (current is IDictionary dictionary)
            {
                dictionary.Clear();
                foreach (DictionaryEntry entry in (DictionaryEntry[])value) dictionary.Add(entry.Key, entry.Value);
            }
            else if (current is ICollection and not Array) // a queue, empty in a new process
                current.GetType().GetMethod("Clear")!.Invoke(current, null);
            else if (!field.IsInitOnly) field.SetValue(null, value);
        }
        Engine.Reset();
        UnityEngine.Random.InitState(12345);
        _output = new StringWriter();
        Console.SetOut(_output);
        Engine.Run(scene);
    }

    /// <summary>Plays typed lines, one frame each ("W", "Mouse X=0.5", "wait 30", "click Resume").</summary>
    public static void Keys(params string[] lines)
    {
        foreach (var line in lines) Host.Feed(line);
    }

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
}
