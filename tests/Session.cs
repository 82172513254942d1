using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the host, as the host does, in a new data folder, and keeps the report
/// lines. Restart starts it again with the saved files and the game's static state as at launch.
/// </summary>
public sealed class Session : IDisposable
{
    static readonly (FieldInfo field, object value)[] launchState = typeof(GameFlowController).Assembly.GetTypes()
        .Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToArray();

    /// <summary>Starts the selected level from the menu.</summary>
    public static readonly string[] Play = { "look StartButton", "key RightShift", "wait 3" };

    /// <summary>Takes a ball of the kind from its spawn, drops it into the bucket and fires.</summary>
    public static string[] Throw(string kind)
    {
        string ball = kind + "Ball(Clone)";
        return new[] { "look " + ball, "key RightShift", "key RightShift", "move " + ball + " Bucket", "look FireButton", "key RightShift", "wait 1" };
    }

    public readonly List<string> Lines = new List<string>();
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public Session(params string[] commands)
    {
        Restart(commands);
    }

    public void Restart(params string[] commands)
    {
        foreach (var (field, value) in launchState) field.SetValue(null, value);
        Lines.Clear();
        Host.Start(Folder, Lines.Add);
        Run(commands);
    }

    public void Run(params string[] commands)
    {
        foreach (string command in commands) Host.Execute(command);
    }

    /// <summary>The lines reported since the mark.</summary>
    public List<string> Since(int mark) { return Lines.Skip(mark).ToList(); }

    public static T Get<T>(string name) { return Engine.Find(name).GetComponent<T>(); }
    public static Transform At(string name) { return Engine.Find(name).transform; }

    public void Dispose()
    {
        Directory.Delete(Folder, true);
        Assert.DoesNotContain(Lines, line => line.StartsWith("exception") || line.StartsWith("?"));
    }
}
