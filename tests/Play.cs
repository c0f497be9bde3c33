using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game through the host's commands, in this process, from a fresh start.</summary>
public static class Play
{
    static readonly List<(FieldInfo field, object value)> statics = Snapshot();
    static StringWriter output;

    // The scripts keep state in static fields; each test starts from the values they had at load.
    static List<(FieldInfo, object)> Snapshot() =>
        typeof(GoManager).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsInitOnly && !f.IsLiteral)
            .Select(f => (f, Copy(f.GetValue(null)))).ToList();

    static object Copy(object v) => v is IList l && v.GetType().IsGenericType ? Activator.CreateInstance(v.GetType(), l) : v;

    /// <summary>Starts SCENE with a new save folder (or the one given) and returns it.</summary>
    public static string Start(string scene, int ads = 0, int seed = 1, string data = null)
    {
        foreach (var (f, v) in statics) f.SetValue(null, Copy(v));
        data ??= Directory.CreateTempSubdirectory("game").FullName;
        output = new StringWriter();
        Engine.Out = output;
        Shell.Start(scene, seed, data, ads);
        return data;
    }

    /// <summary>Carries out the host's commands and returns what they printed.</summary>
    public static string Do(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (string c in commands) Shell.Execute(c);
        return output.ToString();
    }

    public static GameObject Find(string path) => Shell.Find(path);

    public static Transform[] Children(Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild).ToArray();

    public static T Get<T>(string path) => Find(path).GetComponent<T>();
}
