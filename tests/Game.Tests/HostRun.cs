using System.Diagnostics;
using Newtonsoft.Json.Linq;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game's host as the player starts it, on a prefs file of its own, with typed commands.
/// </summary>
public sealed class HostRun : IDisposable
{
    readonly string folder = Directory.CreateTempSubdirectory("game-test-").FullName;

    public string Prefs => Path.Combine(folder, "prefs.json");

    public string DataFolder => folder;

    static string HostDll => Path.Combine(AppContext.BaseDirectory.Replace(Path.Combine("tests", "Game.Tests"), "host"), "Host.dll");

    /// <summary>One start of the game: the commands, one a line ("sleep S" waits S seconds of real time
    /// before the next); returns what it printed.</summary>
    public string Run(params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", "\"" + HostDll + "\"")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = folder,
        };
        start.Environment["PREFS"] = Prefs;
        using var process = Process.Start(start);
        var output = new System.Text.StringBuilder();
        int screensShown = 0, showsSent = 0;
        process.OutputDataReceived += (_, e) => { lock (output) { if (e.Data == "") screensShown++; if (e.Data != null) output.Append(e.Data + "\n"); } };
        process.BeginOutputReadLine();
        var errors = process.StandardError.ReadToEndAsync();
        try
        {
            foreach (var command in commands)
            {
                if (command.StartsWith("sleep "))
                {
                    // The host first catches up with the screens asked for, so the pause falls after them.
                    while (Volatile.Read(ref screensShown) < showsSent && !process.HasExited) Thread.Sleep(10);
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(command.Substring(6))));
                    continue;
                }
                if (command == "show") showsSent++;
                process.StandardInput.WriteLine(command);
                process.StandardInput.Flush();
            }
            process.StandardInput.Close();
        }
        catch (IOException) { }
        if (!process.WaitForExit(120000)) { process.Kill(); throw new TimeoutException("host did not end"); }
        process.WaitForExit();
        Assert.Equal("", errors.Result);
        Assert.DoesNotContain("exception:", output.ToString());
        return output.ToString();
    }

    /// <summary>What each "show" printed, in order (the lines printed before it come with it).</summary>
    public string[] Screens(params string[] commands) => Run(commands).Split("\n\n");

    public JObject Saved => JObject.Parse(File.ReadAllText(Prefs));

    public void Save(string key, object value)
    {
        var prefs = File.Exists(Prefs) ? Saved : new JObject();
        prefs[key] = JToken.FromObject(value);
        File.WriteAllText(Prefs, prefs.ToString());
    }

    public void Dispose() => Directory.Delete(folder, true);
}
