// Test helper: one game client as the README's start command runs it (stubs/Player), loaded into an
// assembly load context of its own so that the engine's and the game's statics start new for each session.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Session
{
    static readonly string[] Own = { "Player", "Assembly-CSharp", "UnityEngine" };
    readonly Assembly player;
    public readonly string prefsFile;

    class Context : AssemblyLoadContext
    {
        protected override Assembly Load(AssemblyName name)
        {
            if (Array.IndexOf(Own, name.Name) < 0) return null;
            return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
        }
    }

    /// <summary>Starts a client on a new PlayerPrefs file (or the given one, to restart a client).</summary>
    public Session(string serverUrl = null, string prefsFile = null, string language = null)
    {
        this.prefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        player = new Context().LoadFromAssemblyName(new AssemblyName("Player"));
        Dictionary<string, string> settings = new Dictionary<string, string>();
        settings["PLAYERPREFS_FILE"] = this.prefsFile;
        settings["RANDOM_SEED"] = "7";
        if (serverUrl != null) settings["GAME_SERVER_URL"] = serverUrl;
        if (language != null) settings["SYSTEM_LANGUAGE"] = language;
        // Start also hands the settings to the stand-ins through the environment, which other sessions share.
        Dictionary<string, string> environment = new Dictionary<string, string>();
        foreach (string name in settings.Keys) environment[name] = Environment.GetEnvironmentVariable(name);
        Capture(() => player.GetType("PlayerHost.Program").GetMethod("Start").Invoke(null, new object[] { settings }));
        foreach (KeyValuePair<string, string> e in environment) Environment.SetEnvironmentVariable(e.Key, e.Value);
    }

    /// <summary>Runs console commands and returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        MethodInfo command = player.GetType("PlayerHost.Program").GetMethod("Command");
        return Capture(() =>
        {
            foreach (string line in commands) command.Invoke(null, new object[] { line });
        });
    }

    /// <summary>Runs the commands, then lets game time pass until the screen passes the check (server answers
    /// come in real time), for at most 15 s of game time, or longer until 15 s of real time have passed (on a
    /// busy machine); returns the last screen.</summary>
    public string Await(Func<string, bool> done, params string[] commands)
    {
        Do(commands);
        string screen = Screen();
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        for (float t = 0; !done(screen) && (t < 15 || clock.Elapsed.TotalSeconds < 15); t += 0.1f) screen = Do("wait 0.1", "show");
        return screen;
    }

    public string Await(string text, params string[] commands)
    {
        return Await(s => s.Contains(text), commands);
    }

    /// <summary>The app is closed: its connection goes, as with the end of the process.</summary>
    public void Quit()
    {
        Type manager = Type("SocketIOManager");
        manager.GetMethod("close").Invoke(manager.GetProperty("instance").GetValue(null), null);
    }

    /// <summary>The text of the screen as `show` prints it.</summary>
    public string Screen()
    {
        return Do("show");
    }

    /// <summary>A type of this client's game or engine, for reading state a test checks.</summary>
    public Type Type(string name)
    {
        foreach (string asm in Own)
        {
            Type t = player.GetType(name) ?? AssemblyLoadContext.GetLoadContext(player).LoadFromAssemblyName(new AssemblyName(asm)).GetType(name);
            if (t != null) return t;
        }
        throw new ArgumentException(name);
    }

    public object Static(string type, string member)
    {
        Type t = Type(type);
        FieldInfo f = t.GetField(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
        return f != null ? f.GetValue(null) : t.GetProperty(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    static string Capture(Action action)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
