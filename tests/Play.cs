using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh scene from example/, played through its host with a seeded Random.</summary>
public class Play
{
    public readonly Scene scene;
    readonly Host host;
    readonly StringWriter output = new StringWriter();

    /// <summary>A fresh play starts from empty PlayerPrefs; otherwise they are kept, as across runs.</summary>
    public Play(int seed = 1, bool tutorialSeen = true, bool fresh = true)
    {
        if (fresh) PlayerPrefs.DeleteAll();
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

public static class PlayExtensions
{
    /// <summary>Puts the player's body at the point, as if it had walked there.</summary>
    public static void Place(this Play p, Vector2 at)
    {
        p.me.headTransform.position = p.me.Position = at;
    }

    /// <summary>A whole-numbered point whose cells around are free, at least 10 units from every bot.</summary>
    public static Vector2 FreeSpot(this Play p)
    {
        for (int x = 10; x < 90; x++)
        {
            for (int y = 10; y < 90; y++)
            {
                Vector2 at = new Vector2(x, y);
                bool free = p.game.allPlayers.TrueForAll(e => e.IsPlayer() || (e.Position - at).magnitude > 10)
                    && p.game.itemBases.TrueForAll(b => (b.position - at).magnitude > 4);
                for (int i = -2; i <= 2 && free; i++)
                {
                    for (int j = -2; j <= 2 && free; j++) free = CollisionSystem.instance.CellIsEmpty(at + new Vector2(i, j));
                }
                if (free) return at;
            }
        }
        throw new System.Exception("no free spot");
    }

    public static Player Bot(this Play p, EnemytBehaviour behaviour)
    {
        return p.game.allPlayers.Find(e => !e.IsPlayer() && e.enemyType == behaviour);
    }
}
