using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's state is static, as Unity's is: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each job as a player runs it: typed commands through the example's scenes.</summary>
public class FarmTests
{
    public FarmTests() => Game.Start();

    static string Do(params string[] commands)
    {
        var output = new StringWriter();
        foreach (var c in commands) Game.Command(c, output);
        return output.ToString();
    }

    static string Farm(params string[] commands) => Do(new[] { "button Play", "wait 1" }.Concat(commands).ToArray());

    static T Controller<T>() => GameObject.Find("GameController").GetComponent<T>();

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
        Assert.Contains("buttons: Play, Quit", Do("show"));
        Assert.Contains("Money: £100", Farm("show"));

        var output = new StringWriter();
        Game.Run(new StringReader("button Quit\nshow"), output);
        Assert.Equal("", output.ToString());
    }

    [Fact]
    public void PlayerWalksRunsAndIsPutBackAfterAFall()
    {
        Assert.Contains("player: (0, 0, 4.9)", Farm("hold w 60", "show"));
        Assert.Contains("player: (0, 0, -5.05)", Do("hold s shift 60", "show"));
        Assert.Contains("player: (4.9, 0, -5.05)", Do("stick left 1 0 60", "show"));
        // Off the map's edge at z = -50 and down past -100.
        Do("hold s shift 330");
        Assert.True(GameObject.Find("Player").transform.position.y < -1, "falling");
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
        Assert.True(player.position.y < height + .5f, "no second jump in the air");
        Do("wait 60");
        Assert.Equal(0, player.position.y);
    }

    [Fact]
    public void LookTurnsThePlayerAndPitchesTheCameraUpToStraightUpOrDown()
    {
        Assert.Contains("yaw 30 pitch 10", Farm("look 30 -10 1", "show"));
        Assert.Contains("yaw 50 pitch -10", Do("stick right 1 1 10", "show"));
        Assert.Contains("pitch 90", Do("look 0 -200 1", "show"));
        Assert.Contains("pitch -90", Do("look 0 400 1", "show"));
    }

    [Fact]
    public void MaterialsReadoutStartsAtTheStockAndTabTogglesIt()
    {
        var shown = Farm("press m", "show");
        foreach (var line in new[] { "Money: £100", "Wheat: 0", "Flour: 0", "Water: 0", "Bread: 0" }) Assert.Contains(line, shown);
        Assert.DoesNotContain("Wheat:", Do("press tab", "show"));
        Assert.Contains("Wheat: 0", Do("press tab", "show"));
    }

    [Fact]
    public void BuildingWindowShowsPricesAndOnlyUnlockedBuildingsAndFreesThePointer()
    {
        var shown = Farm("press b", "look 30 0 1", "show");
        Assert.Contains("Wheat farm price: £20", shown);
        Assert.Contains("buttons: Wheat farm\n", shown);
        Assert.Contains("pointer: free", shown);
        Assert.Contains("yaw 0", shown);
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

        Object.Destroy(GameObject.Find("Flour seller"));
        Assert.False(cursor.isTouchingTag("FlourSeller"));
        Assert.Empty(cursor.GetTouchingTag("FlourSeller"));
        Assert.Equal(2, cursor.touching.Count);

        Do("look 180 15 1", "wait 2");
        Assert.Empty(cursor.touching);
    }
}
