/*
 * Shows and hides a UI panel with a ten-step zoom or fade. SetActive starts a coroutine for the
 * chosen animation, and the hiding coroutines turn the GameObject off when they finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum AnimationType
{
    Zoom,
    Fade
}

public class UiAnimator : MonoBehaviour
{
    public AnimationType animationType;
    public float animationDuration;

    public void SetActive(bool active)
    {
        // A hide still playing would otherwise turn the panel off after it is shown again.
        StopAllCoroutines();
        if (active)
        {
            gameObject.SetActive(true);
            switch (animationType)
            {
                case AnimationType.Zoom:
                    StartCoroutine(Zoom(false));
                    break;
                case AnimationType.Fade:
                    StartCoroutine(Fade(false));
                    break;
            }
        }
        else
        {
            // The object is switched on even for a hide, because Unity cannot start a coroutine on
            // an inactive GameObject; the coroutine turns it off again at the end.
            gameObject.SetActive(true);
            switch (animationType)
            {
                case AnimationType.Zoom:
                    StartCoroutine(Zoom(true));
                    break;
                case AnimationType.Fade:
                    StartCoroutine(Fade(true));
                    break;
            }
        }
    }

    private IEnumerator Zoom(bool zoomOut)
    {
        if(zoomOut)
        {
            // Ten steps of animationDuration / 10 seconds each, so 0.5 seconds gives 0.05 seconds
            // per step; the scale runs 1, 0.9 … 0.1 before the object is hidden.
            for (int i = 0; i < 10; i++)
            {
                transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, i / 10f);
                yield return new WaitForSeconds(animationDuration / 10);
            }
            // The panel is hidden once the animation has played.
            gameObject.SetActive(false);
        }
        else
        {
            for (int i = 0; i < 10; i++)
            {
                transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, i / 10f);
                yield return new WaitForSeconds(animationDuration / 10);
            }
            // The loop stops at 0.9, so the full scale is set here.
            transform.localScale = Vector3.one;
        }
    }

    private IEnumerator Fade(bool fadeOut)
    {
        // Needs a CanvasGroup on the same GameObject, which is looked up on each fade.
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        for (int i = 0; i < 10; i++)
        {
            // The alpha goes from 0 to 0.9, or from 1 to 0.1, in steps of 0.1.
            canvasGroup.alpha = fadeOut ? 1 - i / 10f : i / 10f;
            yield return new WaitForSeconds(animationDuration / 10);
        }
        // The last step leaves alpha at 0.9 or 0.1, so the final value is set here.
        canvasGroup.alpha = fadeOut ? 0 : 1;
        if (fadeOut)
        {
            gameObject.SetActive(false);
        }
    }
}
