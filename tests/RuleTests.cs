/*
 * Unit tests that pin down game rules. Most start a fresh seeded Play, send host commands such as
 * "click playBtn" and "wait", set fields on the player, bots or GUI directly, and check the
 * result. Two tests build a bare component (the age system, the collision grid) on a new
 * GameObject, run frames against it and destroy it at the end. The timing test reuses one Play
 * across several deaths, so its waits add up.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void AgeSystemReadsShippedLimitsAsIncrements()
    {
        AgeSystem ages = new GameObject("ages", typeof(AgeSystem)).GetComponent<AgeSystem>();
        // The list is emptied first, so the values asserted below must come from the component
        // itself once a frame has run.
        ages.ageLimits = new List<int>();
        FrameLoop.Run(1);
        Assert.Equal(new List<int> { 100, 200, 400, 800, 100000000 }, ages.ageLimits);
        // The limits act as running totals, 100, 300, 700 and so on. Exactly 100 points is still
        // age 0, 100.5 is age 1, and 300.5 has passed 100+200 = 300, so it is age 2.
        Assert.Equal(0, ages.GetAge(100));
        Assert.Equal(1, ages.GetAge(100.5f));
        Assert.Equal(2, ages.GetAge(300.5f));
        Assert.Equal(4, ages.GetAge(1000000));
        // GetNeededPoint(2) sums the first two limits, 100+200 = 300. Age 0 needs nothing.
        Assert.Equal(300, ages.GetNeededPoint(2));
        Assert.Equal(0, ages.GetNeededPoint(0));
        // 200 points is 100 past the first limit, on the way to the next 200-point step: 100/200 =
        // 0.5.
        Assert.Equal(0.5f, ages.GetAgeProgres(200));
        Object.Destroy(ages.gameObject);
    }

    [Fact]
    public void CollisionGridFillsBlocksFreesCellsAndSkipsEdges()
    {
        CollisionSystem grid = new GameObject("grid", typeof(CollisionSystem)).GetComponent<CollisionSystem>();
        // A block of size 3 centred on (10,10) fills the cells 9 to 11 on both axes, and the cells
        // at 8 and 12 stay free.
        grid.FillMap(new Vector2(10, 10), 3);
        for (int x = 9; x <= 11; x++)
        {
            for (int y = 9; y <= 11; y++) Assert.False(grid.CellIsEmpty(new Vector2(x, y)));
        }
        Assert.True(grid.CellIsEmpty(new Vector2(12, 10)));
        Assert.True(grid.CellIsEmpty(new Vector2(8, 10)));

        // Size 1 fills only the centre cell, and MakeCellEmpty frees that one cell again.
        grid.FillMap(new Vector2(20, 20), 1);
        Assert.False(grid.CellIsEmpty(new Vector2(20, 20)));
        Assert.True(grid.CellIsEmpty(new Vector2(21, 20)));
        grid.MakeCellEmpty(new Vector2(20, 20));
        Assert.True(grid.CellIsEmpty(new Vector2(20, 20)));

        // These blocks are centred one cell from the low and high corners. They must not throw,
        // and the cells they cover at and next to the centre are still filled.
        grid.FillMap(new Vector2(1, 1), 3);
        grid.FillMap(new Vector2(99, 99), 3);
        Assert.False(grid.CellIsEmpty(new Vector2(1, 1)));
        Assert.False(grid.CellIsEmpty(new Vector2(2, 2)));
        Assert.False(grid.CellIsEmpty(new Vector2(98, 98)));
        Assert.False(grid.CellIsEmpty(new Vector2(99, 99)));
        Object.Destroy(grid.gameObject);
    }

    [Fact]
    public void EmptyNameTakesRandomNameFromList()
    {
        Play p = new Play();
        // Fresh PlayerPrefs hold no name, so starting play must pick a line from
        // Resources/Names.txt and save it under "playerName".
        p.Do("click playBtn", "wait 0.1");
        string[] names = System.IO.File.ReadAllLines(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources", "Names.txt"));
        Assert.Contains(p.me.name, names);
        Assert.Equal(p.me.name, PlayerPrefs.GetString("playerName"));
    }

    [Theory]
    [InlineData(FarmItemTypes.food, 10, 0, 0)]
    [InlineData(FarmItemTypes.food2, 15, 0, 0)]
    [InlineData(FarmItemTypes.armor, 0, 15, 0)]
    [InlineData(FarmItemTypes.armor2, 0, 0, 25)]
    [InlineData(FarmItemTypes.spikes, 0, 20, 5)]
    [InlineData(FarmItemTypes.spikes2, 0, 30, 10)]
    [InlineData(FarmItemTypes.windmill, 0, 50, 10)]
    [InlineData(FarmItemTypes.windmill2, 0, 60, 20)]
    [InlineData(FarmItemTypes.mine, 0, 20, 100)]
    public void BuildingCostsItsPriceAndNeedsAllOfIt(FarmItemTypes type, int food, int wood, int stone)
    {
        Play p = new Play();
        p.Do("click playBtn", "wait 0.1");
        // The first pass gives one less of each resource the price uses, for example spikes with
        // 19 wood and 4 stone, and building must be refused. The second pass gives the exact price
        // and must succeed, spending everything.
        foreach (int less in new[] { 1, 0 })
        {
            p.me.foodCount = food - (food > 0 ? less : 0);
            p.me.woodCount = wood - (wood > 0 ? less : 0);
            p.me.stoneCount = stone - (stone > 0 ? less : 0);
            p.scene.gui.HoldBuildItem((int)type);
            Assert.Equal(less == 0, p.me.holdingItem != null);
        }
        Assert.Equal(0, p.me.foodCount + p.me.woodCount + p.me.stoneCount);
        // Holding an item to place hides the gun and stops hitting.
        Assert.False(p.me.gun.sprite.enabled);
        Assert.False(p.me.canHit);
    }

    [Theory]
    [InlineData(FarmItemTypes.armor, FarmItemTypes.armor2, 20)]
    [InlineData(FarmItemTypes.spikes, FarmItemTypes.spikes2, 10)]
    [InlineData(FarmItemTypes.windmill, FarmItemTypes.windmill2, 5)]
    [InlineData(FarmItemTypes.mine, FarmItemTypes.mine, 1)]
    public void BothTiersShareOneCap(FarmItemTypes first, FarmItemTypes second, int cap)
    {
        Play p = new Play();
        p.Do("click playBtn", "wait 0.1");
        // This fills the shared cap with both tiers in turn, for example 10 armor and 10 armor2
        // for a cap of 20.
        for (int i = 0; i < cap; i++)
        {
            p.me.myFirmItems.Add(new FarmItem { type = i % 2 == 0 ? first : second });
        }
        foreach (FarmItemTypes type in new[] { first, second })
        {
            // Resources are plentiful, so only the cap can refuse. Wood staying at 1000 shows that
            // nothing was charged.
            p.me.woodCount = p.me.stoneCount = 1000;
            p.scene.gui.HoldBuildItem((int)type);
            Assert.Null(p.me.holdingItem);
            Assert.Equal(1000, p.me.woodCount);
        }
        // Freeing one slot is enough to allow building again.
        p.me.myFirmItems.RemoveAt(0);
        p.scene.gui.HoldBuildItem((int)first);
        Assert.NotNull(p.me.holdingItem);
    }

    [Theory]
    [InlineData(FarmItemTypes.food, 90, 100)]
    [InlineData(FarmItemTypes.food, 50, 70)]
    [InlineData(FarmItemTypes.food2, 50, 90)]
    public void FoodHealsUpToMaximumAndIsNotPlaced(FarmItemTypes type, float health, float healed)
    {
        Play p = new Play();
        p.Do("click playBtn", "wait 0.1");
        // 15 food covers either tier's price.
        p.me.foodCount = 15;
        p.me.health = health;
        p.scene.gui.HoldBuildItem((int)type);
        p.Do("wait 0.1", "click putItemBtn");
        // Food adds 20 and food2 adds 40, capped at 100: 90 gives 100, 50 gives 70 or 90. The food
        // is used up, not placed, and the gun comes back.
        Assert.Equal(healed, p.me.health);
        Assert.Equal(healed / 100, p.scene.gui.healthBar.fillAmount);
        Assert.Empty(p.me.myFirmItems);
        Assert.True(p.me.gun.sprite.enabled);
    }

    [Theory]
    [InlineData(FarmItemTypes.armor, 15, 0)]
    [InlineData(FarmItemTypes.armor2, 0, 25)]
    [InlineData(FarmItemTypes.spikes, 20, 5)]
    [InlineData(FarmItemTypes.spikes2, 30, 10)]
    [InlineData(FarmItemTypes.windmill, 50, 10)]
    [InlineData(FarmItemTypes.windmill2, 60, 20)]
    public void DestroyingOthersItemGivesItsReward(FarmItemTypes type, int wood, int stone)
    {
        Play p = new Play();
        // The player aims upward, and the bot's item goes one unit above the player's spot.
        p.Do("click playBtn", "wait 0.1", "aim 0 1", "wait 0.1");
        Vector2 spot = p.FreeSpot();
        p.Place(spot);
        Player owner = p.Bot(EnemytBehaviour.randomWalking);
        owner.woodCount = owner.stoneCount = 1000;
        owner.BuildFarmItem(type);
        FarmItem item = owner.holdingItem;
        // The stored position is what the grid check below reads, so it is set along with the
        // transform.
        item.transform.position = item.position = spot + new Vector2(0, 1);
        owner.PutTheHoldingItem();
        // One hit point left, so a single hit from the player destroys the item.
        item.health = 1;
        p.Do("wait 0.5");
        Assert.DoesNotContain(item, owner.myFirmItems);
        Assert.True(CollisionSystem.instance.CellIsEmpty(item.position));
        // The reward matches the item's build price in wood and stone, as in the price test above.
        Assert.Equal(wood, p.me.woodCount);
        Assert.Equal(stone, p.me.stoneCount);
    }

    [Fact]
    public void SpikesHurtOthersNearThemButNotTheirOwner()
    {
        Play p = new Play();
        p.Do("click playBtn", "wait 0.1");
        // This relies on the seeded scene giving some bot spikes at start.
        Player owner = p.game.allPlayers.First(e => e.myFirmItems.Any(i => i.type == FarmItemTypes.spikes));
        FarmItem spike = owner.myFirmItems.First(i => i.type == FarmItemTypes.spikes);
        p.Place(spike.position + new Vector2(0.5f, 0));
        owner.headTransform.position = owner.Position = spike.position;
        float ownerHealth = owner.health;
        p.Do("wait 0.1");
        // 100 - 6 * 20 * 0.015 = 98.2, checked to three decimal places.
        Assert.Equal(100 - 6 * 20 * 0.015f, p.me.health, 3);
        Assert.Equal(p.me.health / 100, p.scene.gui.healthBar.fillAmount, 3);
        Assert.Equal(ownerHealth, owner.health);
        // Staying six more seconds by the spikes drains the rest of the player's health.
        p.Do("wait 6");
        Assert.Equal(GameState.GameOver, p.game.gameState);
    }

    [Fact]
    public void KilledPlayerLosesFarmAndLeavesTheGame()
    {
        Play p = new Play();
        p.Do("click playBtn", "wait 0.1");
        p.Place(p.FreeSpot());
        p.me.woodCount = 15;
        p.Do("click armor1Btn", "wait 0.1", "click putItemBtn");
        GameObject armor = p.me.myFirmItems[0].transform.gameObject;
        Vector2 cell = p.me.myFirmItems[0].position;
        // A hit of 5 halves the bar, so a hit of 10 kills from full health.
        p.me.GetHitFromPlayer(5);
        Assert.Equal(0.5f, p.scene.gui.healthBar.fillAmount);
        Assert.NotEmpty(p.me.myFirmItems);
        p.me.GetHitFromPlayer(5);
        // One frame passes before the death clears the farm, frees the grid cells, removes the
        // player and blanks its name.
        p.Do("wait 0.1");
        Assert.Empty(p.me.myFirmItems);
        Assert.False(armor.activeInHierarchy);
        Assert.True(CollisionSystem.instance.CellIsEmpty(cell));
        Assert.DoesNotContain(p.me, p.game.allPlayers);
        Assert.Equal("", p.me.nameTxt.text);
        Assert.Equal(GameState.GameOver, p.game.gameState);
    }

    [Fact]
    public void InterstitialWaitsSixtySecondsFromStartAndTwoMinutesAfterEach()
    {
        // The clock builds up over the calls, each adding its wait plus 1.1 s. Around 1.1 s there
        // is no ad. At about 59 to 60 s the first ad appears, 60 s after start. Around 178 s there
        // is none yet, and the next appears between about 179 and 180 s, two minutes after the
        // first.
        Play p = new Play();
        Assert.DoesNotContain("interstitial", DieAndWait(p, 0));
        Assert.Contains("interstitial", DieAndWait(p, 58));
        Assert.DoesNotContain("interstitial", DieAndWait(p, 0));
        Assert.DoesNotContain("interstitial", DieAndWait(p, 116));
        Assert.Contains("interstitial", DieAndWait(p, 1));
    }

    /// <summary>Waits the given seconds in the menu, plays, dies at once, and returns what is
    /// printed in the next second.</summary>
    static string DieAndWait(Play p, float seconds)
    {
        p.Do("wait " + seconds, "click playBtn");
        // A hit of 10 takes a full-health player straight to death.
        p.me.GetHitFromPlayer(10);
        return JobTests.Console(() => p.Do("wait 1.1"));
    }
}
