// The start: does the host's part for one level on the engine stand-in. It starts a game as the
// main menu would, builds the scene "Level1" with the game's classes and blank placeholders for art
// and prefabs, then plays it from standard input: "FRAMES KEY..." holds those keys (KeyCode names)
// for that many frames, "click Menu" or "click Restart" presses that pause-screen button. A status
// line follows each input line.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Reads until standard input ends. Each line that is not blank runs its frames, then prints one
/// status line.
/// </summary>
public static class Program {
    public static void Main() {
        Level1.StartGame();
        Console.WriteLine(Level1.Status());
        for (string line; (line = Console.ReadLine()) != null;) {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A blank line runs no frame and prints nothing.
            if (words.Length == 0) {
                continue;
            }
            if (words[0] == "click") {
                // Releasing every key first keeps a key from the previous line from acting during
                // the click's frame. Any second word other than "Menu" restarts the level.
                Host.Hold();
                if (words[1] == "Menu") {
                    PauseFinishManager.instance.Menu();
                } else {
                    PauseFinishManager.instance.RestartLevel();
                }
                // One frame follows the press. Host.Frame carries out a queued scene load before
                // anything else, so a load the button queues is done before the status is printed.
                Host.Frame();
            } else {
                // Key names must match KeyCode members exactly (None, Space, Escape, A, D, S, W),
                // or Enum.Parse throws. Hold replaces the held set, so "20" alone releases
                // everything for 20 frames. "30 D Space" holds D and Space for 30 frames, half a
                // second of game time, and Space counts as newly pressed only in the first of
                // them.
                Host.Hold(words.Skip(1).Select(Enum.Parse<KeyCode>).ToArray());
                Host.Frame(int.Parse(words[0]));
            }
            Console.WriteLine(Level1.Status());
        }
    }
}

/// <summary>
/// The scene of level 1: a floor that a run to the right crosses, from the player at x = 0 past the
/// triggers to the Finish at x = 116; the AltFinish lies behind the start, at x = -6.
/// </summary>
public static class Level1 {
    /// <summary>
    /// These are layer numbers. The player's masks are 1 &lt;&lt; layer, so Ground 8 gives the mask
    /// 256.
    /// </summary>
    public const int Ground = 8, Death = 9, Dasher = 10, Water = 11;
    /// <summary>
    /// Kept so that Status can read the texts and the medal image that Build hands to the timer and
    /// the finish screen.
    /// </summary>
    static TextMeshProUGUI _timerText, _finishTime, _finishDeaths;
    static Image _finishMedal;

    /// <summary>
    /// As the main menu does: game slot 1, level 1, a blank save unless one of this version is there.
    /// </summary>
    public static void StartGame() {
        // LevelLoader reads "level" to choose the save entry and to give no medal on level 0.
        PlayerPrefs.SetString("currentGame", "1");
        PlayerPrefs.SetInt("level", 1);
        new GameObject("SaveLoadSystem").AddComponent<SaveLoadSystem>();
        // A save of another version is replaced by a blank one, and a save of the matching version
        // is kept.
        if (SaveLoadSystem.instance.GetSaveVersion() != Menu.saveVersion) {
            SaveLoadSystem.instance.SaveBlank();
        }
        // Runs on each load of Level1, so every load of it builds the scene anew.
        SceneManager.sceneLoaded += (scene, mode) => {
            if (scene.name == "Level1") {
                Build();
            }
        };
        // LoadScene only queues the load. The frame below carries it out, which fires sceneLoaded
        // and so runs Build.
        SceneManager.LoadScene("Level1");
        Host.Frame();
    }

    public static string Status() {
        string scene = SceneManager.GetActiveScene().name;
        PlayerMovement player = PlayerMovement.Instance;
        // Without a player, only the scene name is reported.
        if (player == null) {
            return scene;
        }
        PauseFinishManager screens = PauseFinishManager.instance;
        // A finished level is reported ahead of pause. The medal is the sprite's placeholder name,
        // such as "gold", or blank when no sprite is set.
        string state = screens.finished ? $"finished: {_finishTime.text}, {_finishDeaths.text}, medal {_finishMedal.sprite?.name}" : screens.paused ? "paused" : "playing";
        // Counts the pickups taken in this run, not the saved slots.
        int collected = LevelLoader.instance.collectables.Count(c => c.GetComponent<Collectable>().collected);
        return $"{scene} | player ({player.transform.position.x:F2}, {player.transform.position.y:F2}) | time {_timerText.text} | deaths {player.deathPositions.Count} | collectables {collected} | {state}";
    }

    public static void Build() {
        new GameObject("SaveLoadSystem").AddComponent<SaveLoadSystem>();
        new GameObject("SettingsManager").AddComponent<SettingsManager>();
        LevelData data = Add<LevelData>("LevelData");
        (data.goldTime, data.silverTime, data.bronzeTime) = (30, 45, 60);
        (data.goldDeaths, data.silverDeaths, data.bronzeDeaths) = (0, 2, 5);

        // The MainCamera tag lets Camera.main, which Environment uses, find this camera.
        GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.transform.position = new Vector3(0, 1, -10);
        cam.AddComponent<Camera>().backgroundColor = new Color(0.4f, 0.6f, 0.9f);
        cam.AddComponent<CameraMovement>();

        // Blank sprites named for their roles. The indices below pick them, so the order matters.
        Sprite[] sprites = "collected uncollected empty bronze silver gold charged uncharged".Split(' ').Select(n => new Sprite { name = n }).ToArray();
        GameObject finishScreen = new GameObject("FinishScreen"), pauseScreen = new GameObject("PauseScreen");
        // Both screens start hidden.
        finishScreen.SetActive(false);
        pauseScreen.SetActive(false);
        Slider slider = Add<Slider>("Slider");
        slider.fillRect = (RectTransform)new GameObject("Fill", typeof(RectTransform), typeof(Image)).transform;
        Button continueButton = Add<Button>("ContinueButton");
        continueButton.gameObject.SetActive(false);
        _finishTime = Add<TextMeshProUGUI>("TimeText");
        _finishDeaths = Add<TextMeshProUGUI>("DeathsText");
        _finishMedal = Add<Image>("FinishScreenMedal");
        // Host.Set finds each field by name through reflection. A name the class lacks makes
        // GetField return null, and the call then throws.
        Host.Set(Add<PauseFinishManager>("PauseFinishManager"), ("finishScreen", finishScreen), ("pauseScreen", pauseScreen),
            ("finishedScreen", new GameObject("FinishedScreen")), ("displayInfoScreen", new GameObject("DisplayInfoScreen")),
            ("collectables", new[] { Add<Image>("Slot1"), Add<Image>("Slot2"), Add<Image>("Slot3") }), ("timeBack", Add<Image>("TimeBack")),
            ("timeText", _finishTime), ("leftMedal", Add<Image>("LeftMedal")), ("rightMedal", Add<Image>("RightMedal")), ("slider", slider),
            ("deathsText", _finishDeaths), ("deathsBack", Add<Image>("DeathsBack")), ("finishScreenMedal", _finishMedal), ("continueButton", continueButton),
            ("collectedCollectable", sprites[0]), ("uncollectedCollectable", sprites[1]), ("empty", sprites[2]), ("bronze", sprites[3]), ("silver", sprites[4]), ("gold", sprites[5]),
            ("cBronze", new Color(0.8f, 0.5f, 0.2f)), ("cSilver", new Color(0.75f, 0.75f, 0.8f)), ("cGold", new Color(1, 0.85f, 0)),
            ("blackScreen", Add<Image>("BlackScreen")), ("sectionImage", Add<Image>("SectionImage")));
        GameObject.Find("SectionImage").SetActive(false);
        _timerText = Add<TextMeshProUGUI>("TimerText");
        Host.Set(Add<Timer>("Timer"), ("timerText", _timerText));

        // The prefab order must follow ParticleType: Death, Dasher, ResetDash.
        Host.Set(Add<Particles>("Particles"), ("particles", new[] { Host.Prefab("DeathParticle"), Host.Prefab("DasherParticle"), Host.Prefab("ResetDashParticle") }));
        Host.Set(Add<DrawDeaths>("DrawDeaths"), ("deathMarker", Host.Prefab("DeathMarker")));
        GameObject flake = Host.Prefab("SnowFlake");
        // No gravity, because Environment sets the flake's whole velocity: wind (0.5, 0) and
        // fallSpeed 2 give (0.5, -2).
        flake.AddComponent<Rigidbody2D>().gravityScale = 0;
        Host.Set(Add<Environment>("Environment"), ("snowFlake", flake));
        GameObject projectile = Host.Prefab("Projectile");
        // A trigger on the death layer with no gravity, so it flies straight at the velocity Boss
        // gives it.
        projectile.layer = Death;
        projectile.AddComponent<Collider2D>().isTrigger = true;
        projectile.AddComponent<Rigidbody2D>().gravityScale = 0;
        GameObject boss = Box("Boss", 70, 8, 2, 2, Death);
        // Hidden until a BossTrigger shows it, and Boss fires only while its sprite is enabled.
        boss.GetComponent<SpriteRenderer>().enabled = boss.GetComponent<Collider2D>().enabled = false;
        Host.Set(boss.AddComponent<Boss>(), ("projectile", projectile));
        Box("BossChase", 40, 12, 1, 1, Death).AddComponent<BossChase>();
        // Four solid blocks at x 86 to 92, y 5, lie between the earthquake's start trigger at 83
        // and its stop trigger at 96.
        Host.Set(Add<Earthquake>("Earthquake"), ("blocks", new[] { 86, 88, 90, 92 }.Select(x => Box("Block" + x, x, 5, 1, 1, Ground, false)).ToArray()));

        // Centred at 55 and 130 wide, the floor runs from x -10 to 120 with its top at y 0.5, so
        // the player at y 1 stands on it.
        Box("Floor", 55, 0, 130, 1, Ground, false);
        // Tagged Player, the tag Collectable checks.
        GameObject player = Box("Player", 0, 1, 1, 1, 0, false, "Player");
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<TrailRenderer>();
        // Two children sit at the box's bottom corners.
        foreach (float x in new[] { -0.4f, 0.4f }) {
            Transform foot = new GameObject("Foot").transform;
            foot.parent = player.transform;
            foot.localPosition = new Vector3(x, -0.5f, 0);
        }
        // Each mask holds the single bit of its layer.
        Host.Set(player.AddComponent<PlayerMovement>(), ("groundLayer", (LayerMask)(1 << Ground)), ("deathLayer", (LayerMask)(1 << Death)),
            ("dasher", (LayerMask)(1 << Dasher)), ("water", (LayerMask)(1 << Water)));

        Trigger<ResetDashTrigger>(10, ("chargedSprite", sprites[6]), ("unchargedSprite", sprites[7]));
        // lockToPlayer is set on the trigger after Host.Set has filled the other fields.
        Trigger<CameraTrigger>(13, ("fov", 7f), ("min_y", 1f), ("changeColor", true), ("color", new Color(0.1f, 0.1f, 0.3f))).lockToPlayer = true;
        Trigger<EnvironmentTrigger>(15, ("windDirection", new Vector2(0.5f, 0)), ("snowing", true), ("snowParticleSpawnRate", 0.2f));
        // Pickups stand at x 18, 21 and 24. The array order is the save's slot order.
        Add<LevelLoader>("LevelLoader").collectables = new[] { 18, 21, 24 }.Select(x => Box("Collectable" + x, x, 1)).ToArray();
        foreach (GameObject collectable in LevelLoader.instance.collectables) {
            collectable.AddComponent<Collectable>();
        }
        Box("Spike", 30, 1, 1, 1, Death);
        // Spans x 36 to 44 and y 0.5 to 4.5.
        Box("Water", 40, 2.5f, 8, 4, Water);
        Box("Dasher", 48, 4, 1, 4, Dasher).AddComponent<Dashers>().speed = 20;
        // Spans x 59 to 61 and y 3 to 7.
        Box("Wall", 60, 5, 2, 4, Ground, false);
        Trigger<BossTrigger>(62, ("enableBoss", true), ("bossPosition", new Vector2(70, 8)), ("fire", true), ("reload", 1.5f));
        Trigger<BossChaseTrigger>(65, ("startChase", true));
        Trigger<BossTrigger>(76, ("bossPosition", new Vector2(70, 20)));
        Trigger<BossChaseTrigger>(79);
        Trigger<EarthquakeTrigger>(83);
        Trigger<EarthquakeTrigger>(96, ("isStopEarthquake", true));
        GameObject target = new GameObject("TeleportTarget");
        target.transform.position = new Vector3(106, 1, 0);
        Trigger<Teleporter>(100, ("teleportTo", target.transform), ("moveX", true));
        Trigger<GenericTriggerBehaviour>(108);
        Trigger<BlackScreenTrigger>(111, ("modifyBlackScreen", true));
        // Both finishes are triggers, told apart by their tags.
        Box("Finish", 116, 2, 1, 3, 0, true, "Finish");
        Box("AltFinish", -6, 2, 1, 3, 0, true, "AltFinish");
    }

    static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    /// <summary>
    /// A placeholder: a box collider and a blank sprite at (x, y).
    /// </summary>
    static GameObject Box(string name, float x, float y, float width = 1, float height = 1, int layer = 0, bool trigger = true, string tag = "Untagged") {
        GameObject box = new GameObject(name) { layer = layer, tag = tag };
        box.transform.position = new Vector3(x, y, 0);
        Collider2D collider = box.AddComponent<Collider2D>();
        collider.size = new Vector2(width, height);
        collider.isTrigger = trigger;
        box.AddComponent<SpriteRenderer>();
        return box;
    }

    /// <summary>
    /// A trigger that the player runs through on the floor at x, its inspector fields set.
    /// </summary>
    static T Trigger<T>(float x, params (string, object)[] fields) where T : MonoBehaviour {
        // Named from the type and x, for example "BossTrigger62". It is 3 high and centred at y 2,
        // so it spans y 0.5 to 3.5 and a player on the floor passes through it.
        T trigger = Box(typeof(T).Name + x, x, 2, 1, 3).AddComponent<T>();
        Host.Set(trigger, fields);
        return trigger;
    }
}
