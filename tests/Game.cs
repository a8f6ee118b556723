using System;
using System.IO;
using UnityEngine;
using welroRo;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What a game does around the SDK, for the tests: a fresh device and scene, and billboards.
static class Game
{
    // The SDK reaches the servers through the ad-server stand-in, which may be down.
    static Game() => Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:8200");

    public static string NewDevice()
    {
        string data = Directory.CreateTempSubdirectory("torlara-test-").FullName;
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
        Application.LoadLevel(0);
        Application.isPlaying = true;
        return data;
    }

    public static torlaraAdObject Billboard(int slot, bool visible)
    {
        GameObject billboard = new GameObject("billboard " + slot) { tag = "Torlara Ad Object" };
        billboard.AddComponent<Renderer>().isVisible = visible;
        torlaraAdObject ad = billboard.AddComponent<torlaraAdObject>();
        ad.torlaraSerialID = slot;
        return ad;
    }

    // The head of a PNG image of that size.
    public static byte[] Png(byte size) =>
        [0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, size, 0, 0, 0, size];
}
