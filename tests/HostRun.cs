// Runs the start (host) as a player would: a fresh process, typed commands on standard input, its printed output back.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class HostRun
{
    // A fresh folder for saved data; pass it again to play on after a restart.
    public static string NewDataDir()
    {
        var d = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(d);
        return d;
    }

    public static string Play(string dataDir, params string[] commands) => PlayArgs(dataDir, "", commands);

    public static string PlayArgs(string dataDir, string args, params string[] commands)
    {
        var psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" " + args)
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
        };
        psi.Environment["GAME_DATA_DIR"] = dataDir;
        using var p = Process.Start(psi);
        var err = p.StandardError.ReadToEndAsync();
        var output = p.StandardOutput.ReadToEndAsync();
        foreach (var c in commands) p.StandardInput.WriteLine(c);
        p.StandardInput.Close();
        if (!p.WaitForExit(240000)) { p.Kill(true); throw new TimeoutException(string.Join("; ", commands)); }
        return output.Result + err.Result;
    }

    // The lines after the first one containing `from`.
    public static string After(this string output, string from)
    {
        int i = output.IndexOf(from, StringComparison.Ordinal);
        Assert.True(i >= 0, "not found: " + from);
        return output.Substring(i + from.Length);
    }
}
