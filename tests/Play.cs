using System.Linq;
using UnityEngine;
using Xunit;

// The tests share the engine stand-in's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's scenes as the player would.</summary>
static class Play
{
    public static Host Scene(string scene, params string[] commands)
    {
        var host = new Host(scene);
        Input.mousePosition = Vector3.zero;
        foreach (var command in commands) host.Run(command);
        return host;
    }

    public static string Screen(string scene, params string[] commands)
    {
        Scene(scene, commands);
        return Host.Screen();
    }

    public static T Find<T>(string name) => Engine.AllObjects().First(g => g.name == name).GetComponent<T>();
}
