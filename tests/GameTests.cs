using System;
using System.Linq;
using DoozyUI;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

// One test a job, played through the host program's scene and typed commands.
public class GameTests
{
    /// <summary>
    /// Typed input for the host: OnBall presses at 360,640, OffPath drags the finger sideways to
    /// 600,640, and OnObstacle drags it to 480,640.
    /// </summary>
    const string OnBall = "down 360 640", OffPath = "move 600 640", OnObstacle = "move 480 640";

    /// <summary>
    /// Status fields are split on " | ", and the fourth field lists the shown panels separated by
    /// spaces.
    /// </summary>
    static bool Shown(string panel) => Game.Status().Split(" | ")[3].Split(' ').Contains(panel);

    [Fact]
    public void StartShowsTheSavedLevelScoreMenuAndSoundSetting()
    {
        Play.Start(("Level", 3), ("AudioOnOff", 0));
        Assert.Equal(("3", "4", "0"), (Game.Menu.TextLevelFrom.text, Game.Menu.TextLevelTo.text, Game.Menu.TextScore.text));
        Assert.True(Shown("StartMenu"));
        Assert.True(Game.Menu.SoundOffImage_GameOver.activeSelf && Game.Menu.SoundOffImage_Levelup.activeSelf);
    }

    [Fact]
    public void HoldingSteersTheBallAndScoresTimesTheLevel()
    {
        Play.Start(("Level", 2));
        Game.Do(OnBall);
        Assert.False(Shown("StartMenu"));
        Assert.True(Game.Audio.AudioSourceMusic.isPlaying);
        Game.Do("move 360 740");
        // A 100-pixel drag down from OnBall leaves the ball at height 1.
        Assert.Equal(1f, Game.Player.transform.position.y, 3);
        Game.Do("wait 2");
        // At level 2 the score is the floor of half the distance travelled, times 2. A PathY of
        // -5.3 gives floor(2.65) * 2 = 4.
        Assert.Equal((Mathf.FloorToInt(-Play.PathY / 2) * 2).ToString(), Game.Menu.TextScore.text);
        Game.Do("up");
        // After the finger is lifted, the path must not advance.
        var stopped = Play.PathY;
        Game.Do("wait 1");
        Assert.Equal(stopped, Play.PathY);
    }

    [Fact]
    public void PathPlacesEachPieceOnceAndStopsAtTheEnd()
    {
        Play.Start();
        Game.Do(OnBall);
        Game.Do("wait 4");
        var live = Game.Manager.levels.PathsForLevels.Select(p => p.gameObject).Where(g => g.activeSelf && g.name.StartsWith("Path_") && char.IsDigit(g.name[5])).ToList();
        // Pieces sit 12.8 units apart, so slots 1 to 5 must each hold exactly one live piece.
        Assert.Equal(new[] { 1f, 2, 3, 4, 5 }, live.Select(g => g.transform.localPosition.y / 12.8f).OrderBy(y => y).Select(y => MathF.Round(y)));
        Game.Do("wait 20");
        // Level 1 has 5 pieces, so the path stops at -(5 + 1) * 12.8 = -76.8, with at most 0.1 of
        // overshoot.
        Assert.InRange(Play.PathY, -76.8f - 0.1f, -76.8f);
        Assert.Equal(1, Game.Menu.SliderLevel.value, 2);
    }

    [Fact]
    public void GameOverOffThePathHidesTheBallAndReturnsThePartsLater()
    {
        Play.Start();
        var output = Play.Output(OnBall, OffPath);
        Assert.Contains("[sound] failure", output);
        Assert.False(Game.Player.SpriteRenderer.enabled);
        Assert.True(Game.Player.PlayerCrashFX.activeSelf && Game.Pool.DestroyedPartsPlayer.activeSelf);
        Assert.True(Shown("GameOverMenu"));
        // The broken parts must come back to the pool between 4.9 s and 5.1 s after the crash.
        Game.Do("wait 4.9");
        Assert.True(Game.Pool.DestroyedPartsPlayer.activeSelf);
        Game.Do("wait 0.2");
        Assert.False(Game.Pool.DestroyedPartsPlayer.activeSelf);
        Assert.Equal(0, Game.Audio.AudioSourceMusic.volume);
    }

    [Fact]
    public void GameOverWithAnObstacleUnderTheFinger()
    {
        Play.Start();
        Game.Do(OnBall);
        Game.Do("wait 4");
        Game.Do(OnObstacle);
        Assert.False(Game.Player.SpriteRenderer.enabled);
        Assert.True(Shown("GameOverMenu"));
    }

    [Fact]
    public void GameOverPanelShowsTheShareDoneAndANewRecordOnlyWhenBeaten()
    {
        // A best of 3 is beaten by the run's score, and a best of 1000 is not.
        foreach (var best in new[] { 3, 1000 })
        {
            Play.Start(("BestScore", best));
            Game.Do(OnBall);
            Game.Do("wait 4");
            // The share done is distance over 76.8. A PathY of -30 gives 39.06, shown as "39%
            // Completed".
            var done = -Play.PathY / 76.8f * 100;
            Game.Do(OffPath);
            var score = Game.Manager.Score;
            Assert.Equal(Mathf.FloorToInt(done) + "% Completed", Game.Menu.TextPercentage.text);
            Assert.Equal(best < score ? "New Record\n" + score : score.ToString(), Game.Menu.TextBestScore.text);
            Assert.Equal(Math.Max(best, score), User.GetData<int>("BestScore"));
        }
    }

    [Fact]
    public void EveryFifthFailureShowsAnInterstitial()
    {
        // With 3 saved failures, the fourth failure shows no ad. The restart keeps the saved
        // count, so the fifth failure shows the ad and resets the count to 0.
        Play.Start(("UserFailureCount", 3));
        Assert.DoesNotContain("[ad]", Play.Output(OnBall, OffPath));
        Assert.Equal(4, User.GetUserFailureCount());
        Game.Start(Play.Prefs);
        Assert.Contains("[ad] InterstitialAd shown", Play.Output(OnBall, OffPath));
        Assert.Equal(0, User.GetUserFailureCount());

        // A fresh app, nothing requested at start: the fifth failure comes after a continue.
        UnityEngine.Object.Destroy(AdController.Instance.gameObject);
        Play.Start(("UserFailureCount", 3));
        // Waiting 7 s passes the continue threshold, so the player fails, continues through the
        // rewarded ad and then fails for the fifth time.
        Play.Output(OnBall, "wait 7", OffPath, "up", "wait 0.5", "click WatchToContinue", OnBall);
        Assert.DoesNotContain("Error", Play.Output(OffPath));
        Assert.True(Shown("GameOverMenu"));
        Assert.Equal(0, User.GetUserFailureCount());
    }

    [Fact]
    public void RewardedContinuePutsThePathAtTheFailedPieceOnce()
    {
        Play.Start();
        Game.Do(OnBall);
        Game.Do("wait 7");
        Game.Do(OffPath);
        var failedAt = -Play.PathY;
        Game.Do("up");
        Game.Do("wait 0.5");
        Assert.EndsWith("continue prompt up", Game.Status());
        // After 0.5 s the prompt has just started to run down from full.
        Assert.InRange(Game.Prompt.fillAmount, 0.9f, 0.999f);
        Assert.Contains("[ad] RewardBasedVideoAd shown", Play.Output("click WatchToContinue"));
        // The path goes back to the middle of the piece the player failed on. A failure at 40
        // gives -ceil(3.125) * 12.8 + 6.4 = -44.8.
        Assert.Equal(-MathF.Ceiling(failedAt / 12.8f) * 12.8f + 6.4f, Play.PathY, 3);
        Assert.EndsWith("ball shown at (0.00, 0.00) | continue prompt down", Game.Status());
        Assert.False(Shown("GameOverMenu"));
        // A second failure in the same run must not offer the continue again.
        Game.Do(OnBall);
        Game.Do(OffPath);
        Game.Do("wait 0.5");
        Assert.EndsWith("continue prompt down", Game.Status());
    }

    [Fact]
    public void ReachingPathEndLevelsUpAndBlocksMovement()
    {
        Play.Start();
        var output = Play.Output(OnBall, "wait 20");
        Assert.Contains("[sound] success", output);
        Assert.Equal("Level 1 Completed", Game.Menu.TextLevelCompleted.text);
        Assert.True(Shown("LevelUpMenu"));
        Assert.Equal(2, User.GetLevel());
        Assert.False(Game.Manager.CanPlayerMove);
        var score = Game.Manager.Score;
        // Once the level is up, score changes are ignored.
        Game.Manager.CallPlayerScoreChanged(500);
        Assert.Equal(score, Game.Manager.Score);
        Game.Do("move 360 700");
        Assert.Equal(Vector3.zero, Game.Player.transform.position);
    }

    [Fact]
    public void RetryLoadsTheGameSceneAtTheSavedLevel()
    {
        Play.Start(("Level", 2));
        var menu = Game.Menu;
        // Retry is ignored before play starts. A real reload destroys the old menu, and a
        // destroyed Unity object then converts to false.
        Game.Dispatcher.HandleEvent("Retry");
        Assert.True(menu);
        Game.Do(OnBall);
        Game.Do("click Retry");
        Assert.False(menu);
        Assert.Equal(("2", "3", "0"), (Game.Menu.TextLevelFrom.text, Game.Menu.TextLevelTo.text, Game.Menu.TextScore.text));
        // Level 2 has 7 pieces, so the end lies at (7 + 1) * 12.8.
        Assert.Equal(8 * 12.8f, Play.EndY, 3);
        Assert.True(Shown("StartMenu"));
    }

    [Fact]
    public void SoundToggleSilencesEverythingAndComesBack()
    {
        Play.Start();
        Game.Do("click Sound");
        Assert.Equal(0, User.GetData<int>("AudioOnOff"));
        Assert.True(Game.Audio.AudioSourceMusic.mute && Game.Menu.SoundOffImage_GameOver.activeSelf);
        Assert.Equal(0, UIManager.Soundy.masterVolume);
        Assert.DoesNotContain("[sound]", Play.Output(OnBall, OffPath));
        Game.Do("click Sound");
        Assert.Equal(1, User.GetData<int>("AudioOnOff"));
        Assert.False(Game.Audio.AudioSourceMusic.mute || Game.Menu.SoundOffImage_Levelup.activeSelf);
        Assert.Equal(1, UIManager.Soundy.masterVolume);
    }

    [Fact]
    public void ShareHandsTheScreenshotOnAfterTheFrame()
    {
        Play.Start();
        // The share prints nothing until the frame ends.
        Assert.Empty(Play.Capture(Game.Menu.ShareScreen));
        Assert.Equal("[share] screenshot screenshot.png: Can you beat my score?", Play.Capture(Engine.Frame).Trim());
    }

    [Fact]
    public void LeaderboardShowsTheBestScoreAndLevel()
    {
        Play.Start();
        Game.Do(OnBall);
        Game.Do("wait 6");
        Game.Do(OffPath);
        Assert.Contains("score LEADERBOARD_HIGH_SCORE_ID " + Game.Manager.Score, Play.Output("click Leaderboard"));
        Play.Start(("Level", 2));
        Play.Output(OnBall, "wait 26");
        // Finishing level 2 reports level 3 as the achievement value.
        Assert.Contains("achievement LEVEL_ACHIEVEMENT_ID 3", Play.Output("click Leaderboard"));
    }

    [Fact]
    public void BackgroundTilesAreRecycledAboveTheTop()
    {
        Play.Start();
        var names = new[] { Game.Gradients.Gradient_1, Game.Gradients.Gradient_2, Game.Gradients.Gradient_3 }
            .Select(g => g.GetComponent<SpriteRenderer>().sprite.name).ToList();
        Game.Do(OnBall);
        Game.Do("wait 13");
        // 38.4 is 3 * 12.8, one tile height above the three tiles in use.
        Assert.Equal(38.4f, Game.Patterns.Pattern_1.transform.localPosition.y, 3);
        Assert.Single(new[] { Game.Patterns.Pattern_1, Game.Patterns.Pattern_2, Game.Patterns.Pattern_3 }
            .Select(p => p.GetComponent<SpriteRenderer>().sprite).Distinct());
        Assert.Equal(38.4f, Game.Gradients.Gradient_1.transform.localPosition.y, 3);
        names.Add(Game.Gradients.Gradient_1.GetComponent<SpriteRenderer>().sprite.name);
        // Each new gradient's name starts with the part after the '_' in the previous gradient's
        // name.
        for (int i = 1; i < names.Count; i++) Assert.StartsWith(names[i - 1].Split('_')[1], names[i]);
        var tiles = Play.Field<System.Collections.Generic.List<GameObject>>(Game.Parallax, "parallaxPatterns");
        Assert.Equal(new[] { 1f, 2, 3 }, tiles.Select(t => MathF.Round(t.transform.localPosition.y / 12.8f)));
        // Two spare tiles are left in the pool.
        Assert.Equal(2, Game.Pool.ParallaxPatterns.Count);

        // The pool, with no spare tile, hears of each despawn after the controller.
        Play.Start();
        Game.Pool.ParallaxPatterns.Clear();
        // Toggling enabled registers the pool's handlers again, after the controller's.
        Game.Pool.enabled = false;
        Game.Pool.enabled = true;
        Game.Do(OnBall);
        Assert.DoesNotContain("Error", Play.Output("wait 17"));
        tiles = Play.Field<System.Collections.Generic.List<GameObject>>(Game.Parallax, "parallaxPatterns");
        // With no spare tile left, only two tiles stay in use.
        Assert.Equal(new[] { 2f, 3 }, tiles.Select(t => MathF.Round(t.transform.localPosition.y / 12.8f)));
    }

    [Fact]
    public void EchoesAreTintedDroppedWhileMovingAndReturned()
    {
        Play.Start();
        Assert.Equal(Game.Manager.selectedCombination.playerColor, Game.Player.SpriteRenderer.color);
        var echoes = Game.Pool.PlayerEchos.ToList();
        Game.Do(OnBall);
        Game.Do("wait 0.2");
        var dropped = echoes.Where(e => e.activeSelf).ToList();
        Assert.InRange(dropped.Count, 2, 3);
        Assert.All(dropped, e => Assert.Same(Game.Path.transform, e.transform.parent));
        Assert.True(dropped[0].GetComponent<SpriteRenderer>().color.a < 1);
        Game.Do("up");
        Game.Do("wait 1");
        // All 10 echoes are back in the pool.
        Assert.Equal(10, Game.Pool.PlayerEchos.Count);
        Assert.All(echoes, e => Assert.False(e.activeSelf));
    }

    [Fact]
    public void PoolHandsOutAndTakesBackByType()
    {
        Play.Start();
        var oldest = Game.Pool.PlayerEchos[0];
        var echo = Game.Pool.InstantiateObject(ObjectPool.ObjectType.PlayerEcho, Vector3.up, null);
        // The pool hands out from the front and takes back at the end.
        Assert.Same(oldest, echo);
        Game.Pool.DestroyObject(echo, ObjectPool.ObjectType.PlayerEcho);
        Assert.Same(echo, Game.Pool.PlayerEchos.Last());
        Assert.NotNull(Game.Pool.InstantiateObject(ObjectPool.ObjectType.ParallaxGradient, Vector3.up, null));
        Assert.NotNull(Game.Pool.InstantiateObject(ObjectPool.ObjectType.ParallaxGradient, Vector3.up, null));
        // Only two gradients are pooled, so the third request gets null.
        Assert.Null(Game.Pool.InstantiateObject(ObjectPool.ObjectType.ParallaxGradient, Vector3.up, null));
    }

    [Fact]
    public void ObjectsTwentyUnitsBelowTheCameraGoBackToThePool()
    {
        Play.Start();
        var start = Game.Path.PathStartPrefab;
        Game.Do(OnBall);
        // The start piece goes back to the pool between 4.9 s and 5.1 s.
        Game.Do("wait 4.9");
        Assert.True(start.activeSelf);
        Game.Do("wait 0.2");
        Assert.False(start.activeSelf);
        Assert.Contains(start, Game.Pool.Paths);
    }

    [Fact]
    public void AdControllerLoadsShowsAndRaisesEveryAdEvent()
    {
        Play.Start();
        var ads = AdController.Instance;
        var events = new System.Collections.Generic.List<string>();
        // Every event is hooked by reflection, so the check at the end fails if any event never
        // fired.
        foreach (var e in typeof(AdController).GetEvents())
            e.AddEventHandler(ads, (AdController.HandleAd)(() => events.Add(e.Name)));
        ads.RequestInterstitial();
        Assert.True(ads.ShowInterstitial());
        // An interstitial can be shown only once for each load.
        Assert.False(ads.ShowInterstitial());
        ads.RequestRewardedAd();
        Assert.True(ads.ShowRewarded());
        Assert.False(ads.isRewardedLoaded());
        ads.RequestBannerAd(AdPosition.Bottom);
        Play.Field<BannerView>(ads, "bannerAd").Show();
        Play.Field<BannerView>(ads, "bannerAd").Click();
        Play.Field<InterstitialAd>(ads, "intAd").Click();
        RewardBasedVideoAd.Instance.Click();
        // Requests made offline raise the failed-load events.
        MobileAds.Offline = true;
        ads.RequestInterstitial();
        ads.RequestRewardedAd();
        ads.RequestBannerAd(AdPosition.Top);
        MobileAds.Offline = false;
        ads.DestroyBannerAd();
        Assert.False(ads.isInterstitialLoaded());
        // The platform is switched to iPhone to check the iOS unit ids, then set back afterwards.
        Application.platform = RuntimePlatform.IPhonePlayer;
        ads.RequestInterstitial();
        ads.RequestRewardedAd();
        var shown = Play.Capture(() => { ads.ShowInterstitial(); ads.ShowRewarded(); });
        Application.platform = RuntimePlatform.LinuxPlayer;
        Assert.Contains("YOUR_IOS_INTERSTITIAL_AD_UNIT_ID", shown);
        Assert.Contains("YOUR_IOS_REWARDED_AD_UNIT_ID", shown);
        Assert.Equal(typeof(AdController).GetEvents().Select(e => e.Name).OrderBy(n => n), events.Distinct().OrderBy(n => n));
    }

    [Fact]
    public void MusicPitchFollowsSpeedWithinAQuarterAndOne()
    {
        Play.Start();
        var source = Game.Audio.AudioSource;
        // Pitch is 5 / 10 = 0.5. At 1 / 10 it is raised to 0.25, and at 12 / 10 it is capped at 1.
        Game.Audio.ChangePitch(source, 10, 5);
        Assert.Equal(0.5f, source.pitch);
        Game.Audio.ChangePitch(source, 10, 1);
        Assert.Equal(0.25f, source.pitch);
        Game.Audio.ChangePitch(source, 10, 12);
        Assert.Equal(1f, source.pitch);
    }

    [Fact]
    public void LensFlareTextureHasTheImagesSize()
    {
        var texture = DynamicLight2D.Resources2DDL.getTexture2D(3);
        Assert.Equal((64, 64), (texture.width, texture.height));
    }
}
