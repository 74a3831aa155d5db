// Starts the game as the Unity player would: builds the scene, runs its first frame, then plays
// the commands typed on standard input until it ends, and saves PlayerPrefs as Unity does at quit.
// An optional number seeds Random, so that a run can repeat.
using System;
using UnityEngine;

if (args.Length > 0) UnityEngine.Random.InitState(int.Parse(args[0]));
Scene scene = Scene.Build();
Host host = new Host(scene, Console.Out);
FrameLoop.Run(1);
string line;
while ((line = Console.ReadLine()) != null)
{
    host.Do(line);
}
PlayerPrefs.Save();
