// The start: does the engine's part for one level of a game that uses the SDK, then prints the recorded sessions.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using welroRo;

if (args.Length != 1)
{
    Console.WriteLine("usage: dotnet run --project examples -- <game id>");
    return 1;
}
string gameId = args[0];
Console.WriteLine("InitializeTorlara: " + torlara.InitializeTorlara(gameId, true));
string[] booked = Directory.GetFiles(Application.persistentDataPath + "/" + gameId + "/torlara/hermes/");
Console.WriteLine("booked ads: " + string.Join(", ", booked.Select(Path.GetFileName)));

for (int slot = 1; slot <= 2; slot++)
{
    GameObject billboard = new GameObject("billboard " + slot) { tag = "Torlara Ad Object" };
    billboard.AddComponent<Renderer>().isVisible = slot == 1;
    billboard.AddComponent<torlaraAdObject>().torlaraSerialID = slot;
}
PROPHET prophet = new GameObject("prophet").AddComponent<PROPHET>();
prophet.LevelNumber = 1;

PlayerLoop.Run(3f);
prophet.ProphetRequest(true, -1);
while (Application.isPlaying)
{
    PlayerLoop.Frame();
}
Console.Write(File.ReadAllText(Application.persistentDataPath + "/" + gameId + "/torlara/prophet/" + gameId + ".txt"));
return 0;
