/*
 * Runs the pause menu, the end-of-level results screen, and the black-screen and section-image
 * transitions, all reached through a static instance. Escape toggles pause, which stops scaled
 * time and freezes the player. Finish frees the camera and, unless the stored level index is 0,
 * starts FinishCount. FinishCount reveals collectables, then time, then deaths, and feeds points
 * to AddToSlider. Those coroutines share sliderValue, whose running total moves the medal slider
 * between bands at 60, 150 and 300. Start copies its limits from LevelData, so that instance must
 * exist by then.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseFinishManager : MonoBehaviour {
    public static PauseFinishManager instance;

    [SerializeField]
    GameObject finishScreen;
    [SerializeField]
    GameObject pauseScreen;

    [Space(5), Header("Times")]
    float[] passTimesSeconds;
    int[] passDeaths;

    [Header("Finish Screen")]
    [SerializeField]
    GameObject finishedScreen;
    [SerializeField]
    GameObject displayInfoScreen;
    [SerializeField]
    Image[] collectables;
    [SerializeField]
    Image timeBack;
    [SerializeField]
    TextMeshProUGUI timeText;
    [SerializeField]
    Image leftMedal;
    [SerializeField]
    Image rightMedal;
    [SerializeField]
    Slider slider;
    [SerializeField]
    TextMeshProUGUI deathsText;
    [SerializeField]
    Image deathsBack;
    [SerializeField]
    Image finishScreenMedal;
    [SerializeField]
    Button continueButton;
    /// <summary>
    /// These are the point totals at which the slider reaches bronze, silver and gold, and
    /// AddToSlider compares its running total against them.
    /// </summary>
    readonly float bronzeValue = 60;
    readonly float silverValue = 150;
    readonly float goldValue = 300;
    /// <summary>
    /// These are the points for the first, second and third collectable found, counted by order
    /// found rather than by slot, so picking slots 0 and 2 gives 20 then 30.
    /// </summary>
    readonly float[] increment = { 20, 30, 50 };

    [Space(5), SerializeField]
    Sprite collectedCollectable;
    [SerializeField]
    Sprite uncollectedCollectable;
    [SerializeField]
    Sprite empty;
    [SerializeField]
    Sprite bronze;
    [SerializeField]
    Sprite silver;
    [SerializeField]
    Sprite gold;
    [SerializeField]
    Color cBronze;
    /// <summary>
    /// Holds the running total of points from every AddToSlider call; unlike slider.value it is
    /// never clamped, so it decides which medal band the slider shows.
    /// </summary>
    float sliderValue = 0;
    [SerializeField]
    Color cSilver;
    [SerializeField]
    Color cGold;

    [Header("Black Screen"), SerializeField]
    Image blackScreen;
    [SerializeField]
    Image sectionImage;
    [HideInInspector]
    public bool paused;
    [HideInInspector]
    public bool finished;

    void Awake() {
        instance = this;
    }

    void Start() {
        if (PlayerPrefs.GetInt("level") == 0) {
            return;
        }
        passTimesSeconds = new float[] { LevelData.instance.bronzeTime, LevelData.instance.silverTime, LevelData.instance.goldTime };
        passDeaths = new int[] { LevelData.instance.bronzeDeaths, LevelData.instance.silverDeaths, LevelData.instance.goldDeaths };
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // Once the level is finished, Escape only brings the finish screen back and can no
            // longer pause.
            if (finished) {
                finishScreen.SetActive(true);
            }
            else {
                if (paused) {
                    Unpause();
                } else {
                    Pause();
                }
            }
        }
    }

    public void Pause() {
        paused = true;
        pauseScreen.SetActive(true);
        PlayerMovement.Instance.freezeMovement = true;
        // With the scale at 0, coroutines waiting on scaled WaitForSeconds stall until Unpause
        // restores it.
        Time.timeScale = 0;
    }

    public void Unpause() {
        paused = false;
        pauseScreen.SetActive(false);
        PlayerMovement.Instance.freezeMovement = false;
        // Clearing freezeMovement alone leaves the rigidbody unsimulated, because
        // PlayerMovement.Update switched simulation off while frozen.
        PlayerMovement.Instance.EnableMovement();
        Time.timeScale = 1;
    }

    public void Finish() {
        finished = true;
        DrawDeaths.instance.Draw();
        finishScreen.SetActive(true);
        PlayerMovement.Instance.freezeMovement = true;
        Camera cam = Camera.main;
        Destroy(cam.GetComponent<CameraMovement>());
        cam.gameObject.AddComponent(typeof(CameraWASD));
        // Level index 0 has no limits loaded, so it only shows the plain finished screen and skips
        // the tally.
        if (PlayerPrefs.GetInt("level") == 0) {
            finishedScreen.SetActive(true);
            displayInfoScreen.SetActive(false);
            return;
        }
        StartCoroutine(FinishCount());
    } 

    public void Menu() {
        // Progress is saved only when leaving from the pause menu; leaving from the finish screen
        // keeps the save written when the finish trigger was reached.
        if (paused) {
            int level = PlayerPrefs.GetInt("level");
            Level save = LevelLoader.instance.SaveLevel(false, true);
            SaveLoadSystem.instance.Save(level, save);
        }
        SceneManager.LoadSceneAsync("Map");
    }

    public void RestartLevel() {
        LevelLoader.instance.ResetLevel();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    IEnumerator FinishCount() {
        Medals medal = LevelLoader.instance.CalculateMedal();
        switch (medal) {
            case Medals.None:
                finishScreenMedal.sprite = empty;
                break;
            case Medals.Bronze:
                finishScreenMedal.sprite = bronze;
                break;
            case Medals.Silver:
                finishScreenMedal.sprite = silver;
                break;
            case Medals.Gold:
                finishScreenMedal.sprite = gold;
                break;
        }
        // The scale is set back to 1 so the scaled WaitForSeconds calls here and in AddToSlider
        // advance.
        Time.timeScale = 1;
        finishedScreen.SetActive(false);
        displayInfoScreen.SetActive(true);
        foreach (Image img in collectables) {
            img.sprite = uncollectedCollectable;
        }
        timeBack.color = Color.white;
        timeText.text = "00:00:00.00";
        leftMedal.sprite = empty;
        rightMedal.sprite = bronze;
        slider.value = 0;
        slider.minValue = 0;
        slider.maxValue = bronzeValue;
        deathsText.text = "0 deaths";
        deathsBack.color = Color.white;
        yield return new WaitForSecondsRealtime(1);
        bool[] collected = new bool[3];
        for (int i = 0; i < 3; i++) {
            // This assumes LevelLoader holds at least three collectables, each with a Collectable
            // component.
            collected[i] = LevelLoader.instance.collectables[i].GetComponent<Collectable>().collected;
        }
        int incremented = 0;
        for (int i = 0; i < 3; i++) {
            if (collected[i]) {
                collectables[i].sprite = collectedCollectable;
                StartCoroutine(AddToSlider(increment[incremented]));
                incremented++;
                // Each collectable's points start counting half a second after the previous one's,
                // without waiting for that count to finish.
                yield return new WaitForSeconds(0.5f);
            }
        }
        float time = Timer.instance.time;
        float countTime = 0;
        float addValue = 0;
        // Counts the shown time up in 30 steps of time/30; the bracket reached by the last step
        // sets addValue, 0 when it reaches none.
        for (int i = 0; i < 30; i++) {
            countTime += time / 30;
            timeText.text = Timer.instance.FormatTime(countTime);
            // The comparisons are strict, so a time equal to a limit drops to the band below. With
            // limits of 100, 80 and 60 and a final time of 90, the last step lands in bronze and
            // adds 20.
            if (passTimesSeconds[2] > countTime) {
                timeBack.color = cGold;
                addValue = 100;
            } else if (passTimesSeconds[1] > countTime) {
                timeBack.color = cSilver;
                addValue = 50;
            } else if (passTimesSeconds[0] > countTime) {
                timeBack.color = cBronze;
                addValue = 20;
            } else {
                timeBack.color = Color.white;
                addValue = 0;
            }
            yield return new WaitForSecondsRealtime(0.1f);
        }
        // This call is not awaited, so the death count below runs while these points are still
        // being added.
        StartCoroutine(AddToSlider(addValue));

        int deaths = PlayerMovement.Instance.deathPositions.Count;
        // Starting at -1 shows 0 first, so 2 deaths show 0, 1 and 2. The band uses the final total
        // on every step, and its limits are inclusive, unlike the strict time limits.
        for (int i = -1; i < deaths; i++) {
            deathsText.text = string.Format("{0} deaths", i + 1);
            if (deaths <= passDeaths[2]) {
                deathsBack.color = cGold;
                addValue = 100;
            } else if (deaths <= passDeaths[1]) {
                deathsBack.color = cSilver;
                addValue = 50;
            } else if (deaths <= passDeaths[0]) {
                deathsBack.color = cBronze;
                addValue = 20;
            } else {
                deathsBack.color = Color.white;
                addValue = 0;
            }
            yield return new WaitForSecondsRealtime(0.1f);
        }
        StartCoroutine(AddToSlider(addValue));

        yield return new WaitForSeconds(5);
        continueButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Adds value points one at a time, 0.05 s apart. Each point raises slider.value, then after
    /// the wait raises the shared sliderValue, which picks the band: from 60 the range becomes 60
    /// to 150, from 150 it becomes 150 to 300, and at 300 or more the slider is pinned to the gold
    /// end. For example, 20 points added at a total of 50 cross into bronze on the tenth step and
    /// end at 70.
    /// </summary>
    IEnumerator AddToSlider(float value) {
        for (int i = 0; i < value; i++) {
            slider.value++;
            yield return new WaitForSeconds(0.05f);
            sliderValue++;
            if (sliderValue >= bronzeValue && sliderValue < silverValue) {
                leftMedal.sprite = bronze;
                rightMedal.sprite = silver;
                slider.maxValue = silverValue;
                slider.minValue = bronzeValue;
                slider.fillRect.GetComponent<Image>().color = cBronze;
            }
            else if (sliderValue >= silverValue && sliderValue < goldValue) {
                leftMedal.sprite = silver;
                rightMedal.sprite = gold;
                slider.maxValue = goldValue;
                slider.minValue = silverValue;
                slider.fillRect.GetComponent<Image>().color = cSilver;
            }
            else if (sliderValue >= goldValue) {
                slider.fillRect.GetComponent<Image>().color = cGold;
                slider.value = goldValue;
            } else {
                leftMedal.sprite = empty;
                rightMedal.sprite = bronze;
                slider.maxValue = bronzeValue;
                slider.minValue = 0;
                slider.fillRect.GetComponent<Image>().color = Color.blue;
            }
        }
    }

    /// <summary>
    /// Fades over speed seconds of scaled time in 100 steps; fadeIn true darkens the screen from
    /// clear to black, and false clears it.
    /// </summary>
    public void FadeBlackScreen(bool fadeIn = true, float speed = 2) {
        StartCoroutine(FadeBlackScreenCoroutine(fadeIn, speed));
    }

    IEnumerator FadeBlackScreenCoroutine(bool fadeIn = true, float speed = 2) {
        if (!fadeIn) {
            blackScreen.color = new Color(0, 0, 0, 1);
            for (int i = 0; i < 100; i++) {
                blackScreen.color = new Color(0, 0, 0, 1 - i / 100f);
                yield return new WaitForSeconds(speed / 100);
            }
            // The loop stops at alpha 0.01, so the end value is set explicitly; the same holds for
            // 0.99 in the other branch.
            blackScreen.color = new Color(0, 0, 0, 0);
        } else {
            blackScreen.color = new Color(0, 0, 0, 0);
            for (int i = 0; i < 100; i++) {
                blackScreen.color = new Color(0, 0, 0, i / 100f);
                yield return new WaitForSeconds(speed / 100);
            }
            blackScreen.color = new Color(0, 0, 0, 1);
        }
    }

    public void ShowSectionImage(bool show = true) {
        StartCoroutine(ShowSectionImageCoroutine(show));
    }

    IEnumerator ShowSectionImageCoroutine(bool show = true) {
        if (show) {
            sectionImage.gameObject.SetActive(true);
            // The black screen fades out while the section image scales from 1 up toward 1.5 over
            // 200 steps of 0.02 s.
            FadeBlackScreen(false, 2);
            for (int i = 0; i < 200; i++) {
                sectionImage.transform.localScale = new Vector3(1 + (i / 400f), 1 + (i / 400f), 1);
                yield return new WaitForSeconds(0.02f);
            }
        } else {
            // Hiding darkens the screen over 2 s while the image shrinks from scale 2 toward 1.01
            // in 100 steps of 0.02 s, then turns the image off.
            FadeBlackScreen();
            for (int i = 0; i < 100; i++) {
                sectionImage.transform.localScale = new Vector3(2 - (i / 100f), 2 - (i / 100f), 1);
                yield return new WaitForSeconds(0.02f);
            }
            sectionImage.gameObject.SetActive(false);
        }        
    }
}
