using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class Scratch
{
    readonly ITestOutputHelper o;
    public Scratch(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Explore()
    {
        Play p = new Play();
        p.Do("click playBtn", "wait 0.1");
        o.WriteLine("me " + p.me.Position);
        foreach (var b in p.game.itemBases.OrderBy(b => (b.position - p.me.Position).magnitude).Take(3)) o.WriteLine(b.type + " " + b.position + " " + b.scale);
        foreach (var e in p.game.allPlayers.Take(8)) o.WriteLine(e.enemyType + " " + e.Position + " items " + e.myFirmItems.Count + " gun " + e.gun.damage + " " + e.name);
        o.WriteLine(string.Join(",", p.game.allPlayers.Select(e => e.myFirmItems.Count)));
    }
}
