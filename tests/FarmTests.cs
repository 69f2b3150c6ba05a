/*
 * Tests the farm game the way a player plays it: each test sends text commands through
 * Game.Command and checks the text that "show" prints. Do runs a batch of commands against the
 * current game and returns only that batch's output, and game state carries over from one call to
 * the next. Farm starts a game from the menu before its commands. Some tests also read or set
 * controller state directly, such as the materials dictionary or a private field, to set up a case
 * without playing through it.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's state is static, as Unity's is: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each job as a player runs it: typed commands through the example's scenes.</summary>
public class FarmTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from Game.Start's fresh
    /// state; the static state is still shared, which is why tests run one at a time.
    /// </summary>
    public FarmTests() => Game.Start();

    /// <summary>
    /// Each call gets its own StringWriter, so the returned text holds only what these commands
    /// printed.
    /// </summary>
    static string Do(params string[] commands)
    {
        var output = new StringWriter();
        foreach (var c in commands) Game.Command(c, output);
        return output.ToString();
    }

    /// <summary>
    /// Every farm test begins the same way: Play on the menu, one wait, then the given commands.
    /// </summary>
    static string Farm(params string[] commands) => Do(new[] { "button Play", "wait 1" }.Concat(commands).ToArray());

    /// <summary>
    /// Only substrings are checked, in any order; a line ending in "\n" also pins what ends the
    /// line, so "buttons: Wheat farm\n" fails if another button follows.
    /// </summary>
    static void Shows(string shown, params string[] lines)
    {
        foreach (var line in lines) Assert.Contains(line, shown);
    }

    /// <summary>
    /// The object is looked up by name on each call, so this still works after a scene has been
    /// loaded again.
    /// </summary>
    static T Controller<T>() => GameObject.Find("GameController").GetComponent<T>();

    /// <summary>
    /// The controller's dictionary itself is returned, so tests write into it to set stock
    /// directly.
    /// </summary>
    static System.Collections.Generic.Dictionary<string, int> Materials() => Controller<MaterialsController>().materials;

    /// <summary>Opens the building window, picks the building, clicks once and leaves build mode.</summary>
    static string Place(string button) => Do("press b", "button " + button, "press mouse", "press escape");

    /// <summary>Pays for the upgrades at the farm upgrader, 6 to the left, and turns back.</summary>
    static void UpgradeTo(int level)
    {
        Do("look -90 0 1");
        Materials()["Wheat"] += 10;
        Do("press mouse");
        if (level == 2)
        {
            Materials()["Money"] += 50;
            Materials()["Flour"] += 100;
            Do("press mouse");
        }
        Do("look 90 0 1");
    }

    [Fact]
    public void MenuPlaysTheFarmAndQuitEnds()
    {
        // Once Quit is pressed, the later show prints nothing.
        Assert.Contains("buttons: Play, Quit", Do("show"));
        Assert.Contains("Money: £100", Farm("show"));

        var output = new StringWriter();
        Game.Run(new StringReader("button Quit\nshow"), output);
        Assert.Equal("", output.ToString());
    }

    [Fact]
    public void PlayerWalksRunsAndIsPutBackAfterAFall()
    {
        // Walking for 60 steps moves 4.9. Running back with shift over the same 60 steps goes from
        // 4.9 to -5.05, which is 9.95.
        Assert.Contains("player: (0, 0, 4.9)", Farm("hold w 60", "show"));
        Assert.Contains("player: (0, 0, -5.05)", Do("hold s shift 60", "show"));
        Assert.Contains("player: (4.9, 0, -5.05)", Do("stick left 1 0 60", "show"));
        // Off the map's edge at z = -50 and down past -100.
        Do("hold s shift 330");
        Assert.True(GameObject.Find("Player").transform.position.y < -1, "falling");
        // After the fall, waiting puts the player back at the origin.
        Assert.Contains("player: (0, 0, 0)", Do("wait 200", "show"));
    }

    [Fact]
    public void JumpRisesAndGravityBringsThePlayerDown()
    {
        Farm("press space", "wait 8");
        var player = GameObject.Find("Player").transform;
        float height = player.position.y;
        Assert.True(height > .5f, $"height {height}");
        Do("press space", "wait 4");
        // A second space in the air must not lift the player another half unit.
        Assert.True(player.position.y < height + .5f, "no second jump in the air");
        Do("wait 60");
        Assert.Equal(0, player.position.y);
    }

    [Fact]
    public void LookTurnsThePlayerAndPitchesTheCameraUpToStraightUpOrDown()
    {
        // The second value moves pitch the other way: -10 gives pitch 10.
        Assert.Contains("yaw 30 pitch 10", Farm("look 30 -10 1", "show"));
        Assert.Contains("yaw 50 pitch -10", Do("stick right 1 1 10", "show"));
        // From pitch -10, a change of 200 would reach 190, so pitch is clamped at 90; then 400 the
        // other way stops at -90.
        Assert.Contains("pitch 90", Do("look 0 -200 1", "show"));
        Assert.Contains("pitch -90", Do("look 0 400 1", "show"));
    }

    [Fact]
    public void MaterialsReadoutStartsAtTheStockAndTabTogglesIt()
    {
        Shows(Farm("press m", "show"), "Money: £100", "Wheat: 0", "Flour: 0", "Water: 0", "Bread: 0");
        Assert.DoesNotContain("Wheat:", Do("press tab", "show"));
        Assert.Contains("Wheat: 0", Do("press tab", "show"));
    }

    [Fact]
    public void BuildingWindowShowsPricesAndOnlyUnlockedBuildingsAndFreesThePointer()
    {
        // Looking while the window is open leaves yaw at 0 because the pointer is free. At level 0
        // only Wheat farm is offered, but the hidden buttons already carry their prices.
        var shown = Farm("press b", "look 30 0 1", "show");
        Shows(shown, "Wheat farm price: £20", "buttons: Wheat farm\n", "pointer: free", "yaw 0");
        Assert.Equal(new[] { "£50", "£300", "£500" }, new[] { "Flour mill", "Well", "Baker" }
            .Select(b => Scenes.Buttons[b].button.GetComponentInChildren<TMPro.TMP_Text>().text));
        shown = Do("press b", "show");
        Assert.Contains("pointer: locked", shown);
        Assert.DoesNotContain("price", shown);
    }

    [Fact]
    public void BuildCursorListsWhatItTouchesByTag()
    {
        // Looking down 20° from the start puts a wheat farm's cursor over all three sellers.
        Farm("look 0 -20 1", "press b", "button Wheat farm", "wait 2");
        var cursor = GameObject.Find("Building cursor(Clone)").GetComponent<CollisionHandler>();
        Assert.True(cursor.isTouchingTag("FlourSeller"));
        Assert.False(cursor.isTouchingTag("Grid"));
        Assert.Equal(new[] { GameObject.Find("Bread seller") }, cursor.GetTouchingTag("BreadSeller"));

        // Destroying a touched seller drops it from the cursor's list with no Exit message,
        // leaving the other two.
        Object.Destroy(GameObject.Find("Flour seller"));
        Assert.False(cursor.isTouchingTag("FlourSeller"));
        Assert.Empty(cursor.GetTouchingTag("FlourSeller"));
        Assert.Equal(2, cursor.touching.Count);

        Do("look 180 15 1", "wait 2");
        Assert.Empty(cursor.touching);
    }

    [Fact]
    public void BuildModeSnapsThePaidBuildingToTheMapAndRefusesOverlapsAndShortMoney()
    {
        // Picking a building closes the window, so no prices are shown, and a cursor with nothing
        // under it reads noClip.
        var shown = Farm("look 180 -5 1", "press b", "button Wheat farm", "wait 2", "show");
        Assert.Contains("cursor: (0, 0.01, -20) noClip", shown);
        Assert.DoesNotContain("price", shown);
        // 45.8 away, kept 15 inside the map's edge at -50.
        Assert.Contains("cursor: (0, 0.01, -35) noClip", Do("look 0 3 1", "wait 2", "show"));

        // Placing costs £20 (100 → 80). The cursor now overlaps the new farm, so it reads clip.
        shown = Do("look 0 -3 1", "press mouse", "wait 2", "show");
        Shows(shown, "building: WheatFarm (0, 0.01, -20)", "Money: £80", "clip\n");
        // A second click on the same spot is refused: there is still one building and the money is
        // unchanged.
        shown = Do("press mouse", "show");
        Assert.Single(shown.Split("building:").Skip(1));
        Assert.Contains("Money: £80", shown);
        // With checkForClipping cleared in the Inspector, overlaps are not checked.
        var checkForClipping = typeof(BuildingManager).GetField("checkForClipping", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        checkForClipping.SetValue(Controller<BuildingManager>(), false);
        shown = Do("press mouse", "show");
        Assert.Equal(2, shown.Split("building:").Length - 1);
        Assert.Contains("Money: £60", shown);
        // The flag is set back so the rest of this test checks overlaps again.
        checkForClipping.SetValue(Controller<BuildingManager>(), true);

        Assert.Contains("cursor: (30, 0.01, 30) noClip", Do("look -135 3 1", "wait 2", "show"));
        // £10 is less than the £20 price, so the click places nothing, and escape then leaves
        // build mode.
        Materials()["Money"] = 10;
        shown = Do("press mouse", "press escape", "show");
        Assert.Equal(2, shown.Split("building:").Length - 1);
        Assert.Contains("Money: £10", shown);
        Assert.DoesNotContain("cursor:", shown);

        // Looking at the sky, a building button only closes the window.
        shown = Do("look 0 10 1", "press b", "button Wheat farm", "wait 2", "show");
        Assert.DoesNotContain("cursor:", shown);
        Assert.DoesNotContain("price", shown);
        Assert.False(Controller<BuildingManager>().inBuildMode);
    }

    [Fact]
    public void ProducersMakeGoodsEachCycleOnlyFromEnoughIngredients()
    {
        // The level 2 upgrade unlocks Well and Baker. £10000 covers every price, and flour is set
        // to 0 so that only the mill makes flour.
        Farm();
        UpgradeTo(2);
        var m = Materials();
        m["Money"] = 10000;
        m["Flour"] = 0;
        Do("look 180 -5 1");
        Place("Flour mill");
        m["Wheat"] = 5;
        var shown = Do("wait 130", "show");
        Shows(shown, "Wheat: 0", "Flour: 5");
        // With no wheat left, a second cycle makes no flour.
        Assert.Contains("Flour: 5", Do("wait 130", "show"));

        Do("look -45 3 1");
        Place("Baker");
        m["Water"] = 5;
        shown = Do("wait 130", "show");
        Shows(shown, "Flour: 0", "Water: 0", "Bread: 5");

        Do("look 90 0 1");
        Place("Well");
        shown = Do("wait 130", "show");
        // The well's 5 water stay unused because the baker has no flour.
        Shows(shown, "Water: 5", "Bread: 5");

        // The farm's wheat goes through the mill and the baker at once.
        Do("look 180 0 1");
        Place("Wheat farm");
        shown = Do("wait 130", "show");
        // Within one cycle, the farm's 5 wheat go through the mill and the baker, giving 10 bread.
        Assert.Equal(4, shown.Split("building:").Length - 1);
        Shows(shown, "Wheat: 0", "Bread: 10");
    }

    [Fact]
    public void SellersTradeABatchWithinReachForItsPrice()
    {
        // With no flour or bread, a click trades nothing and plays no particles.
        var shown = Farm("press mouse", "show");
        Shows(shown, "Flour seller sign: 10 flour -> £50", "Bread seller sign: 10 bread -> £200", "Money: £100");
        Assert.DoesNotContain("particles:", shown);

        Materials()["Flour"] = 15;
        shown = Do("press mouse", "show");
        // One batch takes 10 of the 15 flour and pays £50.
        Shows(shown, "Flour: 5", "Money: £150", "particles: Flour seller");

        var interaction = GameObject.Find("Player").GetComponent<InteractionMaster>();
        // A click still trades after the component is turned off and on again.
        interaction.enabled = false;
        interaction.enabled = true;
        Materials()["Flour"] = 20;
        Shows(Do("press mouse", "show"), "Flour: 10", "Money: £200");

        Materials()["Bread"] = 10;
        shown = Do("look 90 0 1", "press mouse", "show");
        Shows(shown, "Bread: 0", "Money: £400", "particles: Bread seller");

        Materials()["Bread"] = 10;
        // After walking back for 120 steps, the seller is out of reach, so the bread is kept.
        Assert.Contains("Bread: 10", Do("hold s 120", "press mouse", "show"));
    }

    [Fact]
    public void FarmUpgraderTakesEachLevelsCostAndGrowsTheMap()
    {
        // With no wheat, the click neither upgrades nor plays particles.
        var shown = Farm("look -90 0 1", "press mouse", "show");
        Assert.Contains("grid: Level 0, 20 x 20 squares", shown);
        Assert.DoesNotContain("particles:", shown);

        Materials()["Wheat"] = 10;
        shown = Do("press mouse", "press b", "show");
        Shows(shown, "grid: Level 1, 30 x 30 squares", "Wheat: 0", "particles: Farm upgrader", "buttons: Wheat farm, Flour mill\n");

        Materials()["Flour"] = 100;
        shown = Do("press b", "press mouse", "press b", "show");
        // Level 2 takes £50 of the £100 and all 100 flour, and unlocks all four buttons.
        Shows(shown, "grid: Level 2, 40 x 40 squares", "Money: £50", "Flour: 0", "buttons: Wheat farm, Flour mill, Well, Baker\n");

        Materials()["Wheat"] = 100;
        Materials()["Flour"] = 100;
        shown = Do("press b", "press mouse", "show");
        // At level 2 a further click takes nothing, so the 100 wheat stay.
        Shows(shown, "grid: Level 2", "Wheat: 100");
        // The build bounds follow: 17 squares from the centre instead of 7.
        Assert.Contains("cursor: (0, 0.01, -85)", Do("look -90 -1 1", "press b", "button Wheat farm", "wait 2", "show"));
    }

    [Fact]
    public void EscapeEndsBuildModeThenClosesTheWindowThenPausesTime()
    {
        Farm("look 180 -5 1", "press tab");
        // Place ends by pressing escape, so no cursor is left.
        Assert.DoesNotContain("cursor:", Place("Wheat farm") + Do("show"));
        Assert.Contains("pointer: locked", Do("press b", "press escape", "show"));

        // While paused, 300 waits pass and the materials readout is hidden.
        var shown = Do("press escape", "wait 300", "show");
        Shows(shown, "Paused: Game paused", "buttons: Resume, Main menu, Quit\n", "pointer: free");
        Assert.DoesNotContain("Money:", shown);

        shown = Do("press escape", "show");
        Assert.DoesNotContain("Paused", shown);
        Assert.Contains("Money: £80", shown);
        // The readout that tab hid before the pause stays hidden after it, and tab then shows 0
        // wheat, so nothing grew during the pause.
        Assert.DoesNotContain("Wheat:", shown);
        Assert.Contains("Wheat: 0", Do("press tab", "show"));

        Assert.Contains("Wheat: 5", Do("press escape", "button Resume", "wait 130", "show"));
        Assert.Contains("buttons: Play, Quit", Do("press escape", "button Main menu", "wait 1", "show"));
        // Going to the main menu from the pause leaves time running at normal speed.
        Assert.Equal(1, Time.timeScale);
        Do("button Play", "wait 1", "press escape", "button Quit");
        Assert.True(Engine.Quit);
    }

    [Fact]
    public void GTogglesTheGrid()
    {
        Assert.DoesNotContain("grid:", Farm("press g", "show"));
        Assert.Contains("grid: Level 0", Do("press g", "show"));
    }

    [Fact]
    public void FlourMillSailsTurn()
    {
        Farm();
        UpgradeTo(1);
        Do("look 180 -5 1");
        Place("Flour mill");
        var sails = GameObject.Find("Sails").transform;
        float angle = sails.localEulerAngles.z;
        Do("wait 10");
        // The sails turn 20 degrees over 10 waits, 2 per wait, and the angles are compared
        // exactly.
        Assert.Equal(angle + 20, sails.localEulerAngles.z);
    }
}
