/*
 * Checks User's saved values on a cleared prefs file: the default level, best-score updates, the
 * summed failure count, and values read back after the file is reloaded.
 */
using UnityEngine;
using Xunit;

public class UserTests
{
    [Fact]
    public void LevelIsOneUntilOneIsSaved()
    {
        Play.Fresh();
        Assert.Equal(1, User.GetLevel());
        User.SetLevel(4);
        Assert.Equal(4, User.GetLevel());
    }

    [Fact]
    public void BestScoreIsKeptOnlyWhenBeaten()
    {
        Play.Fresh();
        Assert.True(User.SetBestScore(10));
        // A score is saved only when it is strictly higher, so 10 again and then 4 both return
        // false and leave 10 stored.
        Assert.False(User.SetBestScore(10));
        Assert.False(User.SetBestScore(4));
        Assert.Equal(10, User.GetData<int>("BestScore"));
        Assert.True(User.SetBestScore(11));
        Assert.Equal(11, User.GetData<int>("BestScore"));
    }

    [Fact]
    public void FailureCountIsAddedAndReset()
    {
        Play.Fresh();
        User.AddData(1, "UserFailureCount");
        User.AddData(2, "UserFailureCount");
        Assert.Equal(3, User.GetUserFailureCount());
        User.ResetUserFailureCount();
        Assert.Equal(0, User.GetUserFailureCount());
    }

    [Fact]
    public void SavedDataSurvivesAReloadOfTheFile()
    {
        Play.Fresh();
        User.SetLevel(7);
        User.SetData("LevelPattern", "{\"level\":7}");
        // Assigning the path again is the reload this test relies on, so the values below are read
        // from the file.
        PlayerPrefs.FilePath = Play.Prefs;
        Assert.Equal(7, User.GetLevel());
        Assert.Equal("{\"level\":7}", User.GetData<string>("LevelPattern"));
        // A key that was never saved reads as null.
        Assert.Null(User.GetData<string>("Missing"));
    }
}
