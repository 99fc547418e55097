/*
 * Checks the game's rules through the Game scene. Each test starts it on cleared saved data
 * through Play.Start, then runs commands or private pickers and reads back positions, status text
 * and saved records.
 */
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on, seen through the Game scene.
public class RuleTests
{
    [Theory]
    [InlineData(1, 5), InlineData(2, 7), InlineData(3, 9), InlineData(46, 50), InlineData(47, 50)]
    [InlineData(100, 50), InlineData(149, 50), InlineData(150, 60), InlineData(350, 100)]
    public void PathCountFollowsTheLevel(int level, int count)
    {
        Play.Start(("Level", level));
        // Level 3 gives 9 pieces, so Path_End sits at 10 x 12.8 = 128; the check holds to two
        // decimal places.
        Assert.Equal((count + 1) * 12.8f, Play.EndY, 2);
    }

    [Theory]
    [InlineData(3, 3), InlineData(10, 4), InlineData(11, 5)]
    public void ContinueIsOfferedOnlyPastTheLevelsShare(int level, int share)
    {
        foreach (var (beyond, offered) in new[] { (-1f, false), (1f, true) })
        {
            Play.Start(("Level", level));
            Game.Do("down 360 640");
            // Places the path one unit short of, then one unit past, the level's share of
            // Path_End's height. For level 3 that share is 128 / 3, about 42.67, so y is -41.67
            // and then -43.67.
            Game.Path.transform.position = new Vector3(0, -(Play.EndY / share + beyond));
            Game.Do("move 600 640");
            Game.Do("wait 0.5");
            Assert.Equal(offered, Game.Status().EndsWith("continue prompt up"));
        }
    }

    static (string, Color) Look() =>
        (Game.Patterns.Pattern_1.GetComponent<SpriteRenderer>().sprite.name, Game.Player.SpriteRenderer.color);

    [Fact]
    public async Task PatternAndColoursAreKeptForALevelAndChangedOnANewOne()
    {
        Play.Start();
        var (pattern, color) = Look();
        Game.Start(Play.Prefs);
        Assert.Equal((pattern, color), Look());
        User.SetLevel(2);
        Game.Start(Play.Prefs);
        var (newPattern, newColor) = Look();
        Assert.NotEqual(pattern, newPattern);
        Assert.NotEqual(color, newColor);
        Assert.Contains("\"level\":2", User.GetData<string>("LevelPattern"));
        Assert.Contains("\"level\":2", User.GetData<string>("PlayerCombination_Level"));

        // With a single choice left, a new level keeps it.
        Game.Patterns.allPatterns.RemoveRange(1, 2);
        Game.Manager.colorCombinations.combinationList.RemoveRange(1, 2);
        // Saving level 1 makes the current level 2 count as new, so the pickers must choose again
        // from the one entry left.
        User.SetData("LevelPattern", "{\"level\":1,\"patternNo\":0}");
        User.SetData("PlayerCombination_Level", "{\"level\":1,\"combinNo\":0}");
        var effects = Object.FindObjectOfType<PlayerEffectController>();
        // The pickers run on a worker task with a two-second limit, so a picker that keeps looking
        // for a different choice fails the test instead of hanging it.
        var picks = Task.Run(() => (Pick(Game.Patterns, "GetPatternNo"), Pick(effects, "GetCombinationNo")));
        Assert.Same(picks, await Task.WhenAny(picks, Task.Delay(2000)));
        Assert.Equal((0, 0), await picks);
    }

    static int Pick(object controller, string method) =>
        (int)controller.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(controller, null);
}
