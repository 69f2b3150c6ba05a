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
