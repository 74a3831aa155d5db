using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Xunit;

/// <summary>The cross-promotion job: the example's game, run as a player runs it, against the ad
/// server stand-in on a free loopback port, reached through http_proxy.</summary>
public class AdTests
{
    [Fact]
    public void PublishedAdShowsFittedBannerAndIconThatOpenTheLink()
    {
        string shown = PlayAgainstAdServer(null, "wait 0.5", "show", "click adIcon", "click adBanner", "show");
        // screens[0] is what came before the first "buttons: " marker, screens[1] what lay between
        // the first and second, and screens[2] what followed the second.
        string[] screens = shown.Split("buttons: ");
        Assert.Contains("image adBanner: 600x150 of 640x160", screens[0]);
        Assert.Contains("image adIcon: 128x128", screens[0]);
        Assert.Contains("text adIconTxt: Play Sample Game", screens[0]);
        // Three pieces mean the link appears exactly twice, once for each of the two clicks.
        Assert.Equal(3, shown.Split("OpenURL https://example.com/sample-game").Length);
        Assert.DoesNotContain("adBanner", screens[2]);
        Assert.Contains("image adIcon", screens[1]);
    }

    [Fact]
    public void UnpublishedAdShowsNothing()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(folder, "ad.json"), "{\"id\": 2, \"url\": \"https://example.com/x\", \"banner\": \"banner.png\", \"yayinDurum\": \"false\", \"icon\": \"icon.png\", \"yazi\": \"X\"}");
        string shown = PlayAgainstAdServer(folder, "wait 0.5", "show");
        Assert.Contains("\"yayinDurum\": \"false\"", shown);
        Assert.Contains("text bestScoreTxt", shown);
        Assert.DoesNotContain("adBanner", shown);
        Assert.DoesNotContain("adIcon", shown);
    }

    /// <summary>Starts the ad server on a free port (with its sample folder when folder is null),
    /// then the game pointed at it, types the commands and returns what the game printed, its log
    /// last.</summary>
    static string PlayAgainstAdServer(string folder, params string[] commands)
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        // Port 0 lets the system pick a free port; the listener is stopped so that the server can
        // bind it.
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string bin = AppContext.BaseDirectory;
        string configuration = new DirectoryInfo(bin).Parent.Name;
        string server = Path.GetFullPath(Path.Combine(bin, "../../../../stubs/AdServer/bin", configuration, "net10.0/AdServer.dll"));
        string url = "http://127.0.0.1:" + port;
        Process ads = Start(server + " --urls " + url + (folder == null ? "" : " --folder " + folder), null);
        try
        {
            using (HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }))
            {
                // Up to 100 tries, 100 ms apart. Any HTTP answer, even an error status, ends the
                // wait, because only a failed connection makes Wait throw. UseProxy false keeps
                // the poll off any proxy set in the environment.
                for (int i = 0; i < 100; i++)
                {
                    try { client.GetAsync(url).Wait(); break; }
                    catch (AggregateException) { Thread.Sleep(100); }
                }
            }
            Process game = Start(Path.Combine(bin, "Example.dll"), url);
            game.StandardInput.Write(string.Join("\n", commands) + "\n");
            game.StandardInput.Close();
            // Error output is read in the background while standard output is read here, so
            // neither pipe can fill and stall the game.
            System.Threading.Tasks.Task<string> log = game.StandardError.ReadToEndAsync();
            string output = game.StandardOutput.ReadToEnd();
            game.WaitForExit();
            return output + log.Result;
        }
        finally
        {
            ads.Kill();
            ads.WaitForExit();
        }
    }

    static Process Start(string arguments, string proxy)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", arguments)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = Directory.CreateTempSubdirectory().FullName,
        };
        if (proxy != null) start.Environment["http_proxy"] = proxy;
        return Process.Start(start);
    }
}
