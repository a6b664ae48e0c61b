// Test helper: stubs/GameServer started as its own process on a free loopback port, stopped on Dispose.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public sealed class GameServerProcess : IDisposable
{
    readonly Process process;
    public readonly string url;

    public GameServerProcess(string options = "")
    {
        // Binding port 0 lets the OS pick a free loopback port. The listener is stopped so the
        // server can bind that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        url = "ws://127.0.0.1:" + port + "/socket.io/?EIO=3&transport=websocket";
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "GameServer.dll") + " --port " + port + " " + options);
        start.RedirectStandardOutput = true;
        process = Process.Start(start);
        // Blocks until the server prints its first line, so the constructor returns only after the
        // server has written output.
        process.StandardOutput.ReadLine();
    }

    public void Dispose()
    {
        // Kills the server, then waits, so the process is gone before the next test.
        process.Kill();
        process.WaitForExit();
    }
}
