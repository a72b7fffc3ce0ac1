using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A new run of the game through the Player, as a fresh process would have it.</summary>
public class Run
{
    public readonly StringWriter Out = new StringWriter();
    readonly Player player;

    /// <summary>The game's hosts lead to the server stand-in on serverPort, or to a closed port.</summary>
    public Run(int scene, int serverPort = 0)
    {
        Fresh();
        System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy("http://127.0.0.1:" + (serverPort == 0 ? ClosedPort : serverPort));
        player = new Player(Out);
        player.Start(scene);
    }

    /// <summary>Player commands, one a line.</summary>
    public Run Do(params string[] lines)
    {
        foreach (var l in lines) player.Run(l);
        return this;
    }

    public static readonly int ClosedPort = FreePort();
    public static int FreePort()
    {
        var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        l.Start();
        int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    public static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

    /// <summary>The game's static fields as a new process has them.</summary>
    public static void Fresh()
    {
        foreach (var t in typeof(PERSONAGEM).Assembly.GetTypes())
        {
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
                f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            if (t.TypeInitializer != null) t.TypeInitializer.Invoke(null, null);
        }
    }

    /// <summary>An engine with scenes of this count and one scene of objects made by build.</summary>
    public static void Scene(int count, int active, Action build)
    {
        Fresh();
        Engine.Reset();
        Engine.Scenes = Enumerable.Range(0, count).Select(i => "Scene " + i).ToArray();
        Engine.Build = i => build();
        Engine.LoadScene(active);
    }

    public static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Step(); }
}
