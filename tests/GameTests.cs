using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The jobs that need no whole level (timer, save slot, settings, UI animator), and the medal rule.
/// </summary>
public class GameTests : EngineTest {
    [Fact]
    public void TimerFormatsTheTimeAndCountsOnlyWhileMoving() {
        StartAt(0);
        Timer timer = Timer.instance;
        Assert.Equal("00:01:15.50", timer.FormatTime(75.5f));
        Assert.Equal("01:02:03.25", timer.FormatTime(3723.25f));
        Assert.Equal("00:01:00.00", timer.FormatTime(60));
        // Hundredths that round up must carry: 9.996 s shows as 10.00, and 59.996 s becomes a
        // whole minute.
        Assert.Equal("00:00:10.00", timer.FormatTime(9.996f));
        Assert.Equal("00:01:00.00", timer.FormatTime(59.996f));
        Run(60);
        // Sixty idle frames leave the timer at 0, so it counts only while the player moves.
        Assert.Equal(0, timer.time);
        Run(60, KeyCode.D);
        Assert.InRange(timer.time, 0.95f, 1);
        // One frame of Escape pauses, and the time must then stay frozen. The second Escape
        // resumes, and after StopTimer even moving with D adds nothing.
        Run(1, KeyCode.Escape);
        float paused = timer.time;
        Run(60);
        Assert.Equal(paused, timer.time);
        Run(1, KeyCode.Escape);
        timer.StopTimer();
        Run(60, KeyCode.D);
        Assert.Equal(paused, timer.time);
    }

    [Fact]
    public void SaveSlotKeepsThirtyLevelsItsVersionAndEasyMode() {
        PlayerPrefs.SetString("currentGame", "2");
        // currentGame "2" selects the slot whose prefs key, save-2, is overwritten at the end of
        // the test.
        SaveLoadSystem saves = new GameObject().AddComponent<SaveLoadSystem>();
        Assert.Equal("no_save_version", saves.GetSaveVersion());
        saves.SaveBlank();
        Assert.Equal(Menu.saveVersion, saves.GetSaveVersion());
        Assert.All(saves.LoadAll(), level => Assert.Equal(new int[2], level.checkpoint));
        Assert.Equal(30, saves.LoadAll().Length);

        // The checkpoint is stored as whole numbers: 3.6 gives 4 and -1.4 gives -1.
        saves.Save(3, true, Medals.Gold, new Vector2(3.6f, -1.4f), true);
        Level third = saves.Load(3);
        Assert.True(third.completed && third.hiddenCompleted);
        Assert.Equal(Medals.Gold, third.medal);
        Assert.Equal(new[] { 4, -1 }, third.checkpoint);
        // This overload stores a whole Level, so the collectables and the time must come back
        // unchanged.
        saves.Save(4, new Level(true, Medals.Silver, new int[2], false, new[] { true, false, true }, 12.5f));
        Assert.Equal(new[] { true, false, true }, saves.Load(4).collectedCollectables);
        Assert.Equal(12.5f, saves.Load(4).time);

        saves.SetEasyMode(true);
        Assert.True(saves.IsEasyMode());
        // Turning easy mode on leaves an already stored medal as it was.
        Assert.Equal(Medals.Silver, saves.Load(4).medal);

        PlayerPrefs.SetString("save-2", JsonUtility.ToJson(new Save(false, new Level[0], Menu.saveVersion)));
        // A stored save with no levels must still load as thirty.
        Assert.Equal(30, saves.LoadAll().Length);
    }

    [Fact]
    public void SettingsStartAtTheDefaultsAndChangeFromText() {
        SettingsManager manager = new GameObject().AddComponent<SettingsManager>();
        Settings settings = manager.GetSettings();
        Assert.True(settings.showParticles && settings.showTrails && settings.showInstructions);
        Assert.False(settings.forceFps);
        Assert.Equal(60, settings.fps);

        manager.ChangeSetting(Setting.Fps, "144");
        manager.ChangeSetting(Setting.ShowTrails, "false");
        // Text that does not parse throws FormatException for both the int and the bool setting.
        // The checks after this show that the earlier valid changes were kept.
        Assert.Throws<FormatException>(() => manager.ChangeSetting(Setting.Fps, "fast"));
        Assert.Throws<FormatException>(() => manager.ChangeSetting(Setting.ForceFps, "yes"));
        settings = manager.GetSettings();
        Assert.Equal(144, settings.fps);
        Assert.False(settings.showTrails || settings.forceFps);

        // The defaults are written on the first run only.
        Host.Reset();
        // Host.Reset clears the scene but not the prefs file, so the fps of 144 written above must
        // be read back instead of the default.
        new GameObject().AddComponent<SettingsManager>();
        Assert.Equal(144, SettingsManager.instance.GetSettings().fps);
    }

    [Fact]
    public void UiAnimatorZoomsAndFadesAPanelInAndHidesIt() {
        UiAnimator zoom = Panel(AnimationType.Zoom), fade = Panel(AnimationType.Fade);
        zoom.SetActive(true);
        fade.SetActive(true);
        // Showing starts from scale 0 for zoom and alpha 0 for fade. With a duration of 0.5 s,
        // seven frames leave both partway, and thirty more finish them.
        Assert.Equal(0, zoom.transform.localScale.x);
        Assert.Equal(0, fade.GetComponent<CanvasGroup>().alpha);
        Run(7);
        Assert.InRange(zoom.transform.localScale.x, 0.1f, 0.5f);
        Assert.InRange(fade.GetComponent<CanvasGroup>().alpha, 0.1f, 0.5f);
        Run(30);
        Assert.Equal(Vector3.one, zoom.transform.localScale);
        Assert.Equal(1, fade.GetComponent<CanvasGroup>().alpha);
        zoom.SetActive(false);
        fade.SetActive(false);
        Run(7);
        Assert.InRange(zoom.transform.localScale.x, 0.5f, 0.9f);
        Assert.InRange(fade.GetComponent<CanvasGroup>().alpha, 0.5f, 0.9f);
        Run(30);
        // Hiding runs the same animation backwards and then deactivates the object.
        Assert.False(zoom.gameObject.activeSelf || fade.gameObject.activeSelf);
    }

    static UiAnimator Panel(AnimationType type) {
        // The CanvasGroup gives the fade an alpha to drive. The object starts inactive so that
        // showing begins from hidden.
        UiAnimator animator = new GameObject("Panel", typeof(CanvasGroup)).AddComponent<UiAnimator>();
        animator.gameObject.SetActive(false);
        animator.animationType = type;
        animator.animationDuration = 0.5f;
        return animator;
    }

    /// <summary>
    /// The slider's band after the count-up: its left medal, and gold once it is pinned at 300.
    /// The level's thresholds are times 30/45/60 s and deaths 0/2/5.
    /// </summary>
    [Theory]
    [InlineData(3, 15, 0, Medals.Gold)]
    [InlineData(3, 30, 0, Medals.Silver)]
    [InlineData(2, 30, 2, Medals.Silver)]
    [InlineData(1, 45, 5, Medals.Bronze)]
    [InlineData(1, 60, 5, Medals.None)]
    public void CalculateMedalAgreesWithTheFinishScreensCount(int collected, float time, int deaths, Medals medal) {
        StartAt(0);
        // Collectables are marked through SetCollected, deaths are counted as entries in
        // deathPositions, and the time is set directly, so no play is needed.
        for (int i = 0; i < collected; i++) {
            LevelLoader.instance.collectables[i].GetComponent<Collectable>().SetCollected(true);
        }
        for (int i = 0; i < deaths; i++) {
            Player.deathPositions.Add(Vector2.zero);
        }
        Timer.instance.time = time;
        Assert.Equal(medal, LevelLoader.instance.CalculateMedal());

        PauseFinishManager.instance.Finish();
        // The 700 frames let the finish screen's count-up end before the band is read.
        Run(700);
        string left = GameObject.Find("LeftMedal").GetComponent<Image>().sprite.name;
        // A left sprite named "empty" means no medal. Otherwise the sprite name is parsed without
        // regard to case, so "silver" gives Medals.Silver.
        Medals shown = left == "empty" ? Medals.None : GameObject.Find("Slider").GetComponent<Slider>().value >= 300 ? Medals.Gold : Enum.Parse<Medals>(left, true);
        Assert.Equal(medal, shown);
    }
}
