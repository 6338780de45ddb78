using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A full-screen image that fades in to cover the screen and out again, and the interstitial shown
/// on alternate level finishes.
/// </summary>
public class ScreenFader : MonoBehaviour
{
    public Image FadeImage;
    public float FadeSpeed = 2.0f;
    public bool FadingInDone;

    private float TargetAlpha;

    public void StartFadeIn()
    {
        FadingInDone = false;
        TargetAlpha = 1;
    }

    public void StartFadeOut()
    {
        TargetAlpha = 0;
    }

    void Update()
    {
        Color C = FadeImage.color;
        C.a = Mathf.MoveTowards(C.a, TargetAlpha, FadeSpeed * Time.deltaTime);
        FadeImage.color = C;

        if (TargetAlpha == 1 && C.a >= 1)
        {
            FadingInDone = true;
        }
    }

    /// <summary>
    /// GameManager.LevelFinished cycles the showads counter 1, 0; the interstitial shows at 0.
    /// </summary>
    public void ShowAdvertisement()
    {
        if (PlayerPrefs.GetInt("showads") == 0)
        {
            vg_interstitial Interstitial = FindObjectOfType<vg_interstitial>();
            Interstitial.StartCoroutine(Interstitial.loadbanner(0));
        }
    }
}
