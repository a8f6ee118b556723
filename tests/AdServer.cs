using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;

// Runs the ad-server stand-in as its own process, on an ads folder of the tests', and keeps what it prints.
public sealed class AdServer : IDisposable
{
    public readonly string Ads = Directory.CreateTempSubdirectory("torlara-ads-").FullName;
    readonly BlockingCollection<string> printed = new BlockingCollection<string>();
    Process process;

    public void Start(params string[] ads)
    {
        Array.ForEach(Directory.GetFiles(Ads), File.Delete);
        foreach (string ad in ads)
        {
            File.WriteAllBytes(Path.Combine(Ads, ad), Game.Png(1));
        }
        if (process == null)
        {
            process = Process.Start(new ProcessStartInfo("dotnet", [Path.Combine(AppContext.BaseDirectory, "AdServer.dll"), Ads]) { RedirectStandardOutput = true });
            process.OutputDataReceived += (_, line) => printed.Add(line.Data ?? "");
            process.BeginOutputReadLine();
            printed.Take();
        }
    }

    public void Stop()
    {
        process?.Kill();
        process?.WaitForExit();
        process = null;
    }

    // The next line printed that starts so, or null after a few seconds.
    public string Next(string start)
    {
        while (printed.TryTake(out string line, TimeSpan.FromSeconds(5)))
        {
            if (line.StartsWith(start))
            {
                return line;
            }
        }
        return null;
    }

    public void Dispose() => Stop();
}
