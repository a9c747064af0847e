using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the host as a player would: in a process of its own, or in this one.</summary>
static class Play
{
    /// <summary>From the Splash, as every start after the first shows it, on to Main.</summary>
    public const string SplashToMain = "frames 60\nclick Canvas/Mobile/Splash/Continue\nframes 60\n";
    public const string ToMain = "swipe 540 300 540 1000\n" + SplashToMain;

    /// <summary>A fresh start of the host: its own process, fed the commands; what it printed.</summary>
    public static string Run(string version, string commands, string facebookUser = null)
    {
        var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" " + version)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        start.Environment["FACEBOOK_USER"] = facebookUser ?? string.Empty;
        using (Process host = Process.Start(start))
        {
            host.StandardInput.Write(commands);
            host.StandardInput.Close();
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            Assert.DoesNotContain("error:", output);
            Assert.DoesNotContain("not found:", output);
            return output;
        }
    }

    /// <summary>The host in this process, at the menu's Splash: what lived on from an earlier start is cleared.</summary>
    public static StringWriter Boot(string version)
    {
        foreach (FirebaseController old in UnityEngine.Object.FindObjectsOfType<FirebaseController>()) UnityEngine.Object.DestroyImmediate(old.gameObject);
        foreach (FacebookController old in UnityEngine.Object.FindObjectsOfType<FacebookController>()) UnityEngine.Object.DestroyImmediate(old.gameObject);
        Facebook.Unity.FB.LogOut();
        LeanTween.cancelAll();
        PlayerPrefs.DeleteAll();
        Store.SeenPreload = true;
        var output = new StringWriter();
        Console.SetOut(output);
        Host.Boot(version);
        return output;
    }

    public static void Commands(string commands)
    {
        foreach (string line in commands.Split('\n')) Host.Run(line);
    }
}

static class Lines
{
    /// <summary>Each expected line is printed, in this order, others between them allowed.</summary>
    public static void InOrder(string output, params string[] expected)
    {
        string[] lines = output.Split('\n');
        int at = 0;
        foreach (string line in expected)
        {
            while (at < lines.Length && lines[at] != line) at++;
            Assert.True(at < lines.Length, "missing, or out of order: " + line + "\n--- output ---\n" + output);
            at++;
        }
    }
}
