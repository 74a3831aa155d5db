using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh scene from example/, played through its host with a seeded Random.</summary>
public class Play
{
    public readonly Scene scene;
    readonly Host host;
    readonly StringWriter output = new StringWriter();

    public Play(int seed = 1, bool tutorialSeen = true)
    {
        PlayerPrefs.DeleteAll();
        if (tutorialSeen) PlayerPrefs.SetInt("isTuto", 1);
        MoveJoystick.direction = FireJoystick.direction = Vector2.zero;
        UnityEngine.Random.InitState(seed);
        scene = Scene.Build();
        host = new Host(scene, output);
        FrameLoop.Run(1);
    }

    /// <summary>Carries out the commands and returns what the host printed.</summary>
    public string Do(params string[] lines)
    {
        output.GetStringBuilder().Clear();
        foreach (string line in lines) host.Do(line);
        return output.ToString();
    }

    public GameManager game { get { return scene.gameManager; } }
    public Player me { get { return game.myPlayer; } }
}
