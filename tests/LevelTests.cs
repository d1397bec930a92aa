/*
 * Drives the Level1 scene end to end through the EngineTest base. Each test places the player with
 * StartAt and advances the game with Run, holding the given keys. It then checks positions,
 * rigidbody values, singleton state and scene objects found by name. Start points and teleports
 * are picked against the trigger x positions, so moving a trigger in Level1.Build changes what a
 * test reaches. Progress checks read slot 1 back through SaveLoadSystem.Load.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The level's jobs, played through the example's scene by holding keys. The floor runs along y = 0.5;
/// the triggers stand at the x that Level1.Build gives them.
/// </summary>
public class LevelTests : EngineTest {
    [Fact]
    public void HoldingDRunsRightWJumpsAndSpaceDashes() {
        StartAt(0);
        Run(30, KeyCode.D);
        // Thirty steps of D from x 0 should end between 3 and 4.5, grounded at y 1, the standing
        // height these tests use whenever the player is on the floor.
        Assert.InRange(At.x, 3, 4.5f);
        Assert.Equal(1, At.y, 2);
        // W is held for one step only; the ten steps after it show the jump alone lifts the player
        // above 2.5.
        Run(1, KeyCode.D, KeyCode.W);
        Run(10, KeyCode.D);
        Assert.True(At.y > 2.5f);
        Run(60, KeyCode.D);
        // Space together with D must push horizontal velocity past 20.
        Run(1, KeyCode.D, KeyCode.Space);
        Assert.True(Player._rigidbody2D.velocity.x > 20);
    }

    [Fact]
    public void CoyoteTimeGivesAJumpAfterLeavingTheGroundThenTheDoubleJumpIsTheLast() {
        // Starting in the air at y 20, the first W is taken without ground contact, and a jump is
        // expected to set vertical velocity to exactly 30.
        StartAt(0, 20);
        Run(1, KeyCode.W);
        Assert.Equal(30, Player._rigidbody2D.velocity.y);
        Run(5);
        // Five steps later the second W is the double jump and gives 30 again; the third leaves
        // velocity below 30, so nothing more was granted.
        Run(1, KeyCode.W);
        Assert.Equal(30, Player._rigidbody2D.velocity.y);
        Run(5);
        Run(1, KeyCode.W);
        Assert.True(Player._rigidbody2D.velocity.y < 30);

        // After 200 steps to land, the player is dropped from y 20 again and falls for 40 steps; a
        // W then must not lift it, so velocity stays negative.
        Run(200);
        Player.transform.position = new Vector3(0, 20, 0);
        Run(40);
        Run(1, KeyCode.W);
        Assert.True(Player._rigidbody2D.velocity.y < 0);

        // From the ground: the jump and the double jump, and no third.
        Run(200);
        // From the ground, with one idle step between presses, the second W still gives 30 and the
        // third gives less.
        Run(1, KeyCode.W);
        Run(1);
        Run(1, KeyCode.W);
        Assert.Equal(30, Player._rigidbody2D.velocity.y);
        Run(1);
        Run(1, KeyCode.W);
        Assert.True(Player._rigidbody2D.velocity.y < 30);
    }

    [Fact]
    public void InWaterThePlayerSwimsUpWithoutGravity() {
        // At (40, 2) the player is in water: holding W zeroes gravityScale and gives an upward
        // speed between 0.1 and 8, far below the jump's 30.
        StartAt(40, 2);
        Run(30, KeyCode.W);
        Assert.Equal(0, Player._rigidbody2D.gravityScale);
        Assert.InRange(Player._rigidbody2D.velocity.y, 0.1f, 8);
    }

    [Fact]
    public void DashingIntoADasherCarriesThePlayerAtItsSpeed() {
        StartAt(46.5f, 4);
        Run(3, KeyCode.D);
        Run(1, KeyCode.D, KeyCode.Space);
        // Waits at most ten steps for the dasher's particle clone, the sign of contact; two more
        // steps let the carry take hold before speed 20 and zero gravity are checked.
        for (int i = 0; i < 10 && GameObject.Find("DasherParticle(Clone)") == null; i++) {
            Run(1);
        }
        Run(2);
        Assert.Equal(20, Player._rigidbody2D.velocity.magnitude, 2);
        Assert.Equal(0, Player._rigidbody2D.gravityScale);
    }

    [Fact]
    public void DyingCountsTheDeathUndoesNewCollectablesAndRespawnsAtTheCheckpoint() {
        StartAt(20);
        Run(20, KeyCode.D);
        // Collectable index 1 is the one reached within 20 steps of D from x 20.
        Collectable taken = LevelLoader.instance.collectables[1].GetComponent<Collectable>();
        Assert.True(taken.collected);
        // Running on for 60 steps ends in one death, which must undo the collectable taken since
        // the checkpoint, both its flag and its sprite.
        Run(60, KeyCode.D);
        Assert.Single(Player.deathPositions);
        Assert.False(taken.collected);
        Assert.True(taken.GetComponent<SpriteRenderer>().enabled);
        // After 90 idle steps the respawn puts the player at the checkpoint between x 0 and 1 on
        // the floor.
        Run(90);
        Assert.InRange(At.x, 0, 1);
        Assert.Equal(1, At.y, 2);

        // A y of -101 must count as a death within a single step.
        Player.transform.position = new Vector3(0, -101, 0);
        Run(1);
        Assert.Equal(2, Player.deathPositions.Count);
    }

    [Fact]
    public void RunningOverTheCollectablesTakesEachOnce() {
        // Running right 80 steps from x 16, then left 60, passes every collectable twice;
        // collectedAfterCheck must equal LevelLoader's list in order, so a second take of the same
        // one would add a duplicate and fail.
        StartAt(16);
        Run(80, KeyCode.D);
        Run(60, KeyCode.A);
        Assert.All(LevelLoader.instance.collectables, c => Assert.False(c.GetComponent<SpriteRenderer>().enabled));
        Assert.Equal(LevelLoader.instance.collectables.Select(c => c.GetComponent<Collectable>()), Player.collectedAfterCheck);
    }

    /// <summary>
    /// x 113 moving right reaches the normal finish; x 0 moving left reaches the alternate one,
    /// which must also set hiddenCompleted.
    /// </summary>
    [Theory]
    [InlineData(113, KeyCode.D, false)]
    [InlineData(0, KeyCode.A, true)]
    public void ReachingAFinishSavesTheLevelWithItsMedalAndCountsUpTheFinishScreen(float x, KeyCode key, bool alternate) {
        StartAt(x);
        // A death at (5, 1) is added by hand so the finish screen has one marker to place and
        // shows "1 deaths".
        Player.deathPositions.Add(new Vector2(5, 1));
        Run(60, key);
        Level saved = SaveLoadSystem.instance.Load(1);
        Assert.True(saved.completed);
        Assert.Equal(alternate, saved.hiddenCompleted);
        Assert.Equal(LevelLoader.instance.CalculateMedal(), saved.medal);
        // On finishing, CameraMovement is swapped for CameraWASD.
        Assert.NotNull(Camera.main.GetComponent<CameraWASD>());
        Assert.Null(Camera.main.GetComponent<CameraMovement>());
        Assert.Equal(new Vector3(5, 1, 0), GameObject.Find("DeathMarker(Clone)").transform.position);
        // 700 steps let the finish screen count up to the final time, deaths and medal sprite.
        Run(700);
        Assert.Equal(Timer.instance.FormatTime(Timer.instance.time), GameObject.Find("TimeText").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("1 deaths", GameObject.Find("DeathsText").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(saved.medal.ToString().ToLower(), GameObject.Find("FinishScreenMedal").GetComponent<Image>().sprite.name);
        Assert.NotNull(GameObject.Find("ContinueButton"));
        // With the finish screen up, D now moves the camera, by 10 units over 60 steps.
        float cameraX = Camera.main.transform.position.x;
        Run(60, KeyCode.D);
        Assert.Equal(cameraX + 10, Camera.main.transform.position.x, 1);
    }

    [Fact]
    public void FinishingLevelZeroShowsThePlainFinishedScreen() {
        StartAt(113);
        // Setting "level" to 0 after StartAt but before the finish makes the finish treat this as
        // level 0: plain FinishedScreen, no info screen, medal None.
        PlayerPrefs.SetInt("level", 0);
        Run(60, KeyCode.D);
        Assert.NotNull(GameObject.Find("FinishedScreen"));
        Assert.Null(GameObject.Find("DisplayInfoScreen"));
        Assert.Equal(Medals.None, SaveLoadSystem.instance.Load(0).medal);
    }

    [Fact]
    public void EscapePausesAndUnpausesMenuSavesTheProgressAndRestartResetsIt() {
        StartAt(16);
        Run(45, KeyCode.D);
        // While paused, 30 steps of D must leave the player exactly in place, and unpausing
        // restores timeScale 1.
        Run(1, KeyCode.Escape);
        Assert.True(PauseFinishManager.instance.paused);
        Assert.NotNull(GameObject.Find("PauseScreen"));
        Vector3 at = At;
        Run(30, KeyCode.D);
        Assert.Equal(at, At);
        Run(1, KeyCode.Escape);
        Assert.False(PauseFinishManager.instance.paused);
        Assert.Equal(1, Time.timeScale);

        Run(1);
        // Pausing again before Menu stops the timer, so the time read here must match the one
        // saved.
        Run(1, KeyCode.Escape);
        float time = Timer.instance.time;
        PauseFinishManager.instance.Menu();
        Run(1);
        // Menu loads Map after one step and saves progress: checkpoint [0, 1], two of three
        // collectables, not completed.
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
        Level saved = SaveLoadSystem.instance.Load(1);
        Assert.Equal(time, saved.time);
        Assert.Equal(new[] { 0, 1 }, saved.checkpoint);
        Assert.Equal(new[] { true, true, false }, saved.collectedCollectables);
        Assert.False(saved.completed);

        // Reloading Level1 restores the saved time; RestartLevel then zeroes time and checkpoint
        // but keeps the collected collectables.
        SceneManager.LoadScene("Level1");
        Run(1);
        Assert.Equal(time, Timer.instance.time);
        PauseFinishManager.instance.RestartLevel();
        Run(1);
        Assert.Equal(0, Timer.instance.time);
        Assert.Equal(new int[2], SaveLoadSystem.instance.Load(1).checkpoint);
        Assert.Equal(new[] { true, true, false }, SaveLoadSystem.instance.Load(1).collectedCollectables);
    }

    [Fact]
    public void CameraTriggerZoomsRecoloursAndTheCameraFollowsThePlayer() {
        StartAt(11);
        Run(60, KeyCode.D);
        Camera camera = Camera.main;
        Assert.Equal(7, CameraMovement.instance.fov);
        // Size must lie between 5.5 and 6.99, so it is checked while still easing toward the fov
        // of 7.
        Assert.InRange(camera.orthographicSize, 5.5f, 6.99f);
        Assert.NotEqual(CameraMovement.instance.defaultColor, CameraMovement.instance.targetColor);
        Assert.NotEqual(CameraMovement.instance.defaultColor, camera.backgroundColor);
        // The camera follows the player's x exactly, held at y 1 and z -10.
        Assert.Equal(new Vector3(At.x, 1, -10), camera.transform.position);
    }

    [Fact]
    public void CameraTriggerWithAutoscrollMovesTheCameraAtItsOwnSpeed() {
        StartAt(11);
        // Host.Set overwrites the trigger's autoScroll, speed and target before the player reaches
        // it; the expected 3 units at speed 3 means 60 steps cover one second of game time.
        Host.Set(GameObject.Find("CameraTrigger13").GetComponent<CameraTrigger>(), ("autoScroll", true), ("speed", new Vector2(3, 0)), ("target", new Vector2(100, 1)));
        Run(20, KeyCode.D);
        float x = Camera.main.transform.position.x;
        Run(60);
        Assert.Equal(x + 3, Camera.main.transform.position.x, 2);
    }

    [Fact]
    public void BlackScreenTriggerFadesTheBlackScreenOut() {
        StartAt(109);
        Run(20, KeyCode.D);
        Image black = GameObject.Find("BlackScreen").GetComponent<Image>();
        // Twenty steps in, the fade is partway, alpha between 0.5 and 0.99; 200 more steps take it
        // to 0.
        Assert.InRange(black.color.a, 0.5f, 0.99f);
        Run(200);
        Assert.Equal(0, black.color.a);
    }

    [Fact]
    public void BlackScreenPresetShowsAndHidesTheSectionImageThenFinishes() {
        StartAt(109);
        Host.Set(GameObject.Find("BlackScreenTrigger111").GetComponent<BlackScreenTrigger>(), ("showAndHideSectionImage", true));
        Run(20, KeyCode.D);
        Transform image = GameObject.Find("SectionImage").transform;
        // The time is captured here because the timer must not advance while the section image
        // plays.
        float time = Timer.instance.time;
        Run(60);
        Assert.InRange(image.localScale.x, 1.05f, 1.5f);
        // finished stays false through 600 steps and is true by 700, with SectionImage destroyed.
        Run(540);
        Assert.False(PauseFinishManager.instance.finished);
        Run(100);
        Assert.True(PauseFinishManager.instance.finished);
        Assert.Null(GameObject.Find("SectionImage"));
        Assert.Equal(time, Timer.instance.time);
    }

    [Fact]
    public void BossTriggersShowTheBossFiringAndHideIt() {
        StartAt(60);
        Run(30, KeyCode.D);
        Boss boss = Boss.instance;
        Assert.True(boss.GetComponent<SpriteRenderer>().enabled && boss.GetComponent<Collider2D>().enabled && boss.fire);
        Assert.Equal(1.5f, boss.reload);
        Assert.NotNull(GameObject.Find("Projectile(Clone)"));

        // Moving to x 74 reaches the trigger that hides the boss and stops its fire; after 60 more
        // steps it has risen past y 10.
        Player.transform.position = new Vector3(74, 1, 0);
        Run(30, KeyCode.D);
        Assert.False(boss.GetComponent<SpriteRenderer>().enabled || boss.GetComponent<Collider2D>().enabled || boss.fire);
        Run(60);
        Assert.True(boss.transform.position.y > 10);
    }

    [Fact]
    public void BossChaseMovesTowardThePlayerUntilStopped() {
        StartAt(63);
        Vector3 start = BossChase.instance.transform.position;
        Run(30, KeyCode.D);
        Vector3 chasing = BossChase.instance.transform.position;
        // While chasing, the boss moves right and down toward the player.
        Assert.True(chasing.x > start.x && chasing.y < start.y);

        // x 77 reaches the stop trigger; 30 further steps must leave the boss exactly where it
        // stopped.
        Player.transform.position = new Vector3(77, 1, 0);
        Run(30, KeyCode.D);
        Vector3 stopped = BossChase.instance.transform.position;
        Run(30);
        Assert.Equal(stopped, BossChase.instance.transform.position);
    }

    [Fact]
    public void EarthquakeKnocksOutBlocksUntilTheStopTrigger() {
        StartAt(81);
        Run(20, KeyCode.D);
        Run(130);
        // 150 steps after entering at x 81, three of the four blocks stand.
        Assert.Equal(3, StandingBlocks());

        // After the stop trigger at x 94 all four stand, and 150 more steps knock none out.
        Player.transform.position = new Vector3(94, 1, 0);
        Run(30, KeyCode.D);
        Assert.Equal(4, StandingBlocks());
        Run(150);
        Assert.Equal(4, StandingBlocks());
    }

    /// <summary>
    /// GameObject.Find only returns active objects, so a block counts as knocked out once it is
    /// destroyed or deactivated.
    /// </summary>
    static int StandingBlocks() => new[] { 86, 88, 90, 92 }.Count(x => GameObject.Find("Block" + x) != null);

    [Fact]
    public void EnvironmentTriggerBlowsTheWindAndStartsTheSnow() {
        StartAt(13);
        Run(30, KeyCode.D);
        // Wind (0.5, 0) must carry the idle player more than 2 units right in 120 steps, and
        // snowflakes spawn.
        Assert.Equal(new Vector2(0.5f, 0), Environment.instance.windDirection);
        float x = At.x;
        Run(120);
        Assert.True(At.x > x + 2);
        Assert.NotNull(GameObject.Find("SnowFlake(Clone)"));
    }

    [Fact]
    public void ResetDashTriggerRefreshesTheDashOncePerCooldown() {
        StartAt(6);
        // Seventy idle steps give the trigger time to show its charged sprite.
        Run(70);
        SpriteRenderer sprite = GameObject.Find("ResetDashTrigger10").GetComponent<SpriteRenderer>();
        Assert.Equal("charged", sprite.sprite.name);
        Run(5, KeyCode.D);
        // This dash passes the trigger, which turns uncharged and refreshes the dash, so the
        // second Space dashes again past 20.
        Run(1, KeyCode.D, KeyCode.Space);
        Run(17, KeyCode.D);
        Assert.Equal("uncharged", sprite.sprite.name);
        Run(1, KeyCode.D, KeyCode.Space);
        Assert.True(Player._rigidbody2D.velocity.x > 20);
    }

    [Fact]
    public void TeleporterMovesThePlayerOnXToItsTarget() {
        StartAt(98);
        Run(20, KeyCode.D);
        // The teleport lands between x 106 and 108 and keeps the player on the floor.
        Assert.InRange(At.x, 106, 108);
        Assert.Equal(1, At.y, 2);
    }

    [Fact]
    public void GenericTriggerRunsEnterAndExitForThePlayer() {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        // Console output is captured while the trigger runs and restored before reading, so the
        // split uses the normal newline and expects only the enter and exit lines.
        Console.SetOut(log);
        StartAt(106);
        Run(40, KeyCode.D);
        Console.SetOut(console);
        Assert.Equal(new[] { "RunEnter() not implemented", "RunExit() not implemented" }, log.ToString().Split(Console.Out.NewLine, StringSplitOptions.RemoveEmptyEntries));
    }
}
