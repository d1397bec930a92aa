/*
 * Responds to the player entering this 2D trigger by driving the PauseFinishManager singleton:
 * either it runs a timed section-image sequence that ends with Finish, or it fades the black
 * screen and toggles the section image according to the Inspector flags.
 */
using UnityEngine;

public class BlackScreenTrigger : MonoBehaviour
{
    [Header("Black Screen")]
    [SerializeField] private bool modifyBlackScreen;
    [SerializeField] private bool enableBlackScreen;
    [SerializeField] private float blackScreenSpeed = 2f;

    [Space(5)]
    [Header("Section Image")]
    [SerializeField] private bool modifySectionImage;

    [SerializeField] private bool enableSectionImage;
    [SerializeField] private float sectionImageSpeed = 2f;

    [Space(5)]
    [Header("Presets")]
    [SerializeField] private bool showAndHideSectionImage;
    

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            // The preset takes precedence, so the black screen and section image flags have no
            // effect while it is set.
            if (showAndHideSectionImage)
            {
                StartCoroutine(ShowAndHideSectionImage());
            }
            else
            {
                if (modifyBlackScreen)
                {
                    PauseFinishManager.instance.FadeBlackScreen(enableBlackScreen, blackScreenSpeed);
                }
                
                if (modifySectionImage)
                {
                    PauseFinishManager.instance.ShowSectionImage(enableSectionImage);
                }
            }
        }
    }

    /// <summary>
    /// Stops the timer, shows the image for 8 seconds, hides it, then calls Finish 3 seconds later,
    /// 11 seconds after entry; the coroutine runs on this component, so deactivating its GameObject
    /// first ends the sequence early.
    /// </summary>
    private System.Collections.IEnumerator ShowAndHideSectionImage()
    {
        Timer.instance.StopTimer();
        PauseFinishManager.instance.ShowSectionImage(true);
        yield return new WaitForSeconds(8);
        PauseFinishManager.instance.ShowSectionImage(false);
        yield return new WaitForSeconds(3);
        PauseFinishManager.instance.Finish();
    }
}
