/*
 * Each test builds a Play, feeds it the text commands a player would type (clicks, waits, stick
 * moves and aims, show), and checks the printed screen together with the game's players, bases and
 * items. Some tests set resource counts, score, health or position directly to reach a state
 * quickly.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test for each job of the game, played through the example's scene and host.</summary>
public class JobTests
{
    [Fact]
    public void LaunchShowsMenuAndSpawnsBasesBotsAndFarms()
    {
        // Prefs are cleared and a best score is stored before a Play built with fresh: false, so
        // the menu is expected to show that 42.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("bestScore", 42);
        Play p = new Play(fresh: false);
        string screen = p.Do("show");
        Assert.Contains("text bestScoreTxt: 42", screen);
        Assert.Contains("buttons: playBtn", screen);
        foreach (BaseTypes type in new[] { BaseTypes.food, BaseTypes.wood, BaseTypes.stone })
        {
            Assert.Equal(15, p.game.itemBases.Count(b => b.type == type));
        }
        foreach (ItemBase a in p.game.itemBases)
        {
            // A sqrMagnitude of at least 9 means every two bases stand at least 3 units apart.
            Assert.All(p.game.itemBases.Where(b => b != a), b => Assert.True((a.position - b.position).sqrMagnitude >= 9));
        }
        Assert.Equal(40, p.game.allPlayers.Count);
        Player[] builders = p.game.allPlayers.Where(e => e.enemyType == EnemytBehaviour.buildingItsFarm).ToArray();
        // With integer arithmetic and 10 builders, 10 * 3 / 4 is 7, so at least 8 must already own
        // a farm item.
        Assert.True(builders.Count(e => e.myFirmItems.Count > 0) > builders.Length * 3 / 4);
        Assert.All(builders.SelectMany(e => e.myFirmItems), item => Assert.False(CollisionSystem.instance.CellIsEmpty(item.position)));
    }

    [Fact]
    public void FirstPlayOpensTutorialAndCloseStartsNamedPlayer()
    {
        Play p = new Play(tutorialSeen: false);
        p.Do("name Ann", "click playBtn");
        Assert.True(p.game.tutoPanel.activeSelf);
        // With the tutorial unseen, play only opens the panel; no player exists until the panel is
        // closed.
        Assert.Null(p.me);
        p.Do("click closeBtn");
        string screen = p.Do("wait 0.1", "show");
        Assert.False(p.game.tutoPanel.activeSelf);
        Assert.Equal("Ann", p.me.name);
        Assert.Contains("label Ann at", screen);
        Assert.Contains("gun1 at", screen);
        Assert.Contains("text scoreTxt: 0", screen);
        Assert.Contains("text ageTxt: Age 1", screen);
        Assert.Contains("bar healthBar: 1.00", screen);

        p.me.GetHitFromPlayer(10);
        // The same hit ends the game in the death test, so this second play checks that the
        // tutorial is not opened again.
        p.Do("wait 0.1", "click playBtn");
        Assert.Equal(GameState.InGame, p.game.gameState);
        Assert.False(p.game.tutoPanel.activeSelf);
    }

    [Fact]
    public void MoveStickMovesPlayerInsideMap()
    {
        Play p = new Play();
        p.Do("click playBtn", "wait 0.1");
        Vector2 start = p.me.Position;
        p.Do("move 1 0", "wait 0.5");
        // Half a second of full right stick should carry the player 1.5 to 3 units, about 3 to 6
        // units a second, with no drift in y.
        Assert.InRange(p.me.Position.x - start.x, 1.5f, 3f);
        Assert.InRange(p.me.Position.y - start.y, -0.01f, 0.01f);
        p.Place(new Vector2(1, 50));
        p.Do("move -1 0", "wait 1", "stop");
        // From x = 1, a second of moving left is expected to end at exactly 0.5, where the player
        // is held inside the map.
        Assert.Equal(0.5f, p.me.Position.x);
    }

    [Fact]
    public void FireStickAimsAndSwingsGun()
    {
        Play p = new Play();
        p.Do("click playBtn", "wait 0.1", "aim 1 0", "wait 0.1");
        Assert.True(p.me.gun.animator.GetBool("play"));
        Assert.True(p.me.canHit);
        // The gun's collider should sit about one unit ahead of the player along the aimed +x
        // direction.
        Vector2 ahead = (Vector2)p.me.gun.collider.position - p.me.Position;
        Assert.InRange(ahead.x, 0.8f, 1.1f);
        Assert.InRange(ahead.y, -0.05f, 0.05f);
        p.Do("release");
        Assert.False(p.me.gun.animator.GetBool("play"));
        Assert.False(p.me.canHit);
    }

    [Fact]
    public void HittingBasesGathersTheirResource()
    {
        Play p = new Play();
        p.Do("click playBtn", "wait 0.1", "aim 0 1");
        foreach (BaseTypes type in new[] { BaseTypes.food, BaseTypes.wood, BaseTypes.stone })
        {
            ItemBase target = p.game.itemBases.First(b => b.type == type);
            // Aiming up, the player is put below each base by half its scale plus 0.5, and one
            // second there should gather 3 of that resource.
            p.Place(target.position - new Vector2(0, target.scale / 2 + 0.5f));
            p.Do("wait 1");
        }
        string screen = p.Do("show");
        Assert.Contains("text foodTxt: 3", screen);
        Assert.Contains("text woodTxt: 3", screen);
        Assert.Contains("text stoneTxt: 3", screen);
    }

    [Fact]
    public void AgingUpFillsBarAndOffersChoices()
    {
        Play p = new Play();
        p.Do("click playBtn", "wait 0.1", "aim 0 1");
        ItemBase food = p.game.itemBases.First(b => b.type == BaseTypes.food);
        p.Place(food.position - new Vector2(0, 1.5f));
        // 99 leaves the total one item short of the next age; the short wait beside the food is
        // expected to add that item, reach Age 2 and restart the age bar at 0.
        p.me.totalItemCount = 99;
        string screen = p.Do("wait 0.1", "show");
        Assert.Contains("text ageTxt: Age 2", screen);
        Assert.Contains("bar ageBar: 0.00", screen);
        Assert.Contains("food2ChoiceBtn armor2ChoiceBtn", screen);
        Assert.Contains("food2Btn", p.Do("click food2ChoiceBtn", "show"));

        // 299 and later 699 work the same way for the next two ages; the second of them is checked
        // as Age 4.
        p.me.totalItemCount = 299;
        Assert.Contains("gun2ChoiceBtn gun3ChoiceBtn", p.Do("wait 0.5", "show"));
        p.Do("click gun3ChoiceBtn");
        Assert.Equal(2, p.me.gun.damage);
        Assert.Equal("gun3", p.me.gun.sprite.sprite.name);

        p.me.totalItemCount = 699;
        p.Do("wait 0.5", "click windmill2ChoiceBtn");
        screen = p.Do("show");
        Assert.Contains("text ageTxt: Age 4", screen);
        Assert.Contains("wind2Btn", screen);
        Assert.DoesNotContain("wind1Btn", screen);
    }

    [Fact]
    public void BuildingPlacesItemOnFreeCellAndCounts()
    {
        Play p = new Play();
        p.Do("click playBtn", "wait 0.1");
        p.Place(p.FreeSpot());
        // 40 wood falling to the 25 checked below means armor1 costs 15; 1/20 counts the single
        // armor placed.
        p.me.woodCount = 40;
        Assert.Contains("buttons: putItemBtn", p.Do("click armor1Btn", "wait 0.1", "show"));
        Vector2 cell = p.game.buildTarget.position;
        string screen = p.Do("click putItemBtn", "show");
        Assert.Contains("text woodTxt: 25", screen);
        Assert.Contains("text armor1CountTxt: 1/20", screen);
        Assert.Equal(cell, p.me.myFirmItems[0].position);
        Assert.False(CollisionSystem.instance.CellIsEmpty(cell));

        // 10 wood is below that price of 15, so choosing armor1 again should give no item in hand
        // and no put button.
        p.me.woodCount = 10;
        screen = p.Do("click armor1Btn", "show");
        Assert.DoesNotContain("putItemBtn", screen);
        Assert.Null(p.me.holdingItem);
    }

    [Fact]
    public void WindmillsAddScoreAndOwnMineGivesStone()
    {
        Play p = new Play();
        p.Do("click playBtn", "wait 0.1", "aim 0 1", "wait 0.1", "release");
        p.Place(p.FreeSpot());
        p.me.woodCount = 70;
        p.me.stoneCount = 110;
        p.Do("click wind1Btn", "wait 0.1", "click putItemBtn");
        p.Do("wait 1");
        Assert.InRange(p.me.score, 1.1f, 1.3f);

        // The windmill fills the cell ahead, so the player turns to a free one for the mine.
        p.Do("aim 1 0", "wait 0.1", "release", "click mineBtn", "wait 0.1", "click putItemBtn", "aim 1 0", "wait 1");
        Assert.Equal(3, p.me.stoneCount);
        // Hitting one's own mine gives stone but leaves the mine's health at 100.
        Assert.Equal(100, p.me.myFirmItems.Find(i => i.type == FarmItemTypes.mine).health);
    }

    [Fact]
    public void HittingBotHurtsItAndDeadBotComesBackRenamed()
    {
        Play p = new Play();
        p.Do("click playBtn", "wait 0.1", "aim 0 1", "wait 0.1");
        p.Place(p.FreeSpot());
        Player bot = p.Bot(EnemytBehaviour.randomWalking);
        // The body and head are both moved onto the gun's collider, so one 0.02 s step should land
        // a single hit, leaving 85 health.
        bot.headTransform.position = bot.Position = p.me.gun.collider.position;
        p.Do("wait 0.02");
        Assert.Equal(85, bot.health);

        string oldName = bot.name;
        // A bot left with 10 health should die from the next hit and come back at once at full
        // health, under a new name shown on its label and more than 3 units from the player.
        p.Do("wait 0.5");
        bot.health = 10;
        bot.headTransform.position = bot.Position = p.me.gun.collider.position;
        p.Do("wait 0.02");
        Assert.False(bot.isDead);
        Assert.Equal(bot.maxHealth, bot.health);
        Assert.NotEqual(oldName, bot.name);
        Assert.Equal(bot.name, bot.nameTxt.text);
        Assert.True((bot.Position - p.me.Position).magnitude > 3);
    }

    [Fact]
    public void BotsChaseFleeWorkFarmAndRaid()
    {
        Play p = new Play();
        p.Do("click playBtn", "wait 0.1");
        p.Place(p.FreeSpot());
        p.me.woodCount = 15;
        p.Do("click armor1Btn", "wait 0.1", "click putItemBtn");
        FarmItem armor = p.me.myFirmItems[0];

        Player walker = p.Bot(EnemytBehaviour.randomWalking);
        walker.headTransform.position = walker.Position = p.me.Position + new Vector2(2, 0);
        p.Do("wait 0.5");
        Assert.True((walker.Position - p.me.Position).magnitude > 2.5f);

        Player builder = p.Bot(EnemytBehaviour.buildingItsFarm);
        Player raider = p.Bot(EnemytBehaviour.attackToPlayerAsset);
        p.Do("wait 10");
        raider.headTransform.position = raider.Position = armor.position + new Vector2(3, 0);
        Player chaser = p.Bot(EnemytBehaviour.attackToPlayer);
        // Held level with the player for 5 s, the chaser decides along the x axis and faces
        // right (270) or, when it backs off, left (90).
        for (int i = 0; i < 250; i++)
        {
            chaser.headTransform.position = chaser.Position = p.me.Position + new Vector2(-5, 0);
            p.Do("wait 0.02");
        }
        // Modulo 180 maps both headings to 90: (270 + 360) % 180 = 90 and (90 + 360) % 180 = 90.
        // The 3 is the number of decimal places compared.
        Assert.Equal(90, (chaser.TargetForward + 360) % 180, 3);
        p.Do("wait 9");
        // After 9 more seconds, the chaser should have hurt the player, the raider placed 3 units
        // from the armor should have damaged it, and the builder should have gathered something.
        Assert.True(p.me.health < 100);
        Assert.True(armor.health < 15);
        Assert.True(builder.totalItemCount > 0);
    }

    [Fact]
    public void LeaderboardShowsTopFiveWithPlayerColoured()
    {
        Play p = new Play();
        p.Do("name Ann", "click playBtn", "wait 0.1");
        p.me.score = 100000;
        string board = p.Do("wait 1", "show").Split('\n').First(l => l.StartsWith("text leaderList: "));
        // The board is one line of rows joined by " | "; the first row holds the player, wrapped
        // in a colour tag, because 100000 outscores every bot.
        string[] rows = board.Substring("text leaderList: ".Length).Trim().Split(" | ");
        Assert.Equal(5, rows.Length);
        Assert.Equal("<color=#DE4D4EFF>Ann</color>", rows[0]);
        // Each other row ends in its score; these must fall in descending order, and the top one
        // must be at least the best bot score cut to an int.
        int[] scores = rows.Skip(1).Select(r => int.Parse(r.Split(' ').Last())).ToArray();
        Assert.Equal(scores.OrderByDescending(s => s), scores);
        Assert.True(scores[0] >= p.game.allPlayers.Where(e => !e.IsPlayer()).Max(e => (int)e.score));
    }

    [Fact]
    public void DeathShowsEndMenuKeepsBestScoreAndInterstitial()
    {
        Play p = new Play();
        p.Do("wait 60", "click playBtn", "wait 0.1");
        p.me.score = 77;
        p.me.GetHitFromPlayer(10);
        string screen = null;
        // No interstitial is printed within the first 0.1 s after death, but one is within the
        // next second.
        Assert.DoesNotContain("interstitial shown", Console(() => screen = p.Do("wait 0.1", "show")));
        Assert.Contains("text bestScoreTxt: 77", screen);
        Assert.Contains("buttons: playBtn", screen);
        Assert.Equal(GameState.GameOver, p.game.gameState);
        Assert.Contains("interstitial shown", Console(() => p.Do("wait 1")));
        // A new Play with fresh: false still reads 77 as the best score, so the score was stored.
        Assert.Contains("text bestScoreTxt: 77", new Play(fresh: false).Do("show"));
    }

    [Fact]
    public void WatchingRewardedVideoRestartsGame()
    {
        Play p = new Play();
        Assert.Contains("videoBtn", p.Do("show"));
        p.Do("click playBtn", "wait 0.1");
        Player first = p.me;
        first.GetHitFromPlayer(10);
        p.Do("wait 0.1");
        // Clicking the video button after death prints the rewarded-video line and starts a new
        // game with a new player object.
        Assert.Contains("rewarded video shown", Console(() => p.Do("click videoBtn")));
        Assert.Equal(GameState.InGame, p.game.gameState);
        Assert.NotSame(first, p.me);
        Assert.Contains(p.me, p.game.allPlayers);
    }

    /// <summary>What the action printed to the console, where the ad SDK stand-in prints.</summary>
    public static string Console(System.Action action)
    {
        TextWriter old = System.Console.Out;
        StringWriter captured = new StringWriter();
        System.Console.SetOut(captured);
        // The finally restores the previous writer even when the action throws, so later output
        // does not stay in the capture.
        try { action(); } finally { System.Console.SetOut(old); }
        return captured.ToString();
    }
}
