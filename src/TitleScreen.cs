/*
 * Title screen that pulses the canvas alpha with a timer and, on the start button, swaps the logo
 * for a loading bar. It then loads scene 1 when a 1.7-second timer fires.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TitleScreen : MonoBehaviour
{


    public CanvasGroup canvasGroup;
    public Button startButton;


    public float fadeRatio = 0.3f;
    public float fadeTime = 3f;


    public AudioClip audioClip;
    public AudioSource audioSource;


    public GameObject LogoGO;
    public GameObject FadeInOutGO;
    public GameObject LoadingBarGO;


    void Start()
    {
        // Passes no completion delegate, only FadeInOut as the per-tick callback with the elapsed
        // time.
        TimerExtensions.AttachTimer(this, fadeTime, null, FadeInOut, true, false);

        startButton.onClick.AddListener(StartGame);
    }

    private void FadeInOut(float nowTimerTime)
    {
        // With fadeTime 3 and fadeRatio 0.3, alpha ramps up over the first 0.9 s and stays 1 in
        // the middle. It ramps down over the last 0.9 s, e.g. 0.7 at 0.45 s and about 0.53 at 2.7
        // s. The added 0.2 means the ramps never reach 0.
        float ratio = nowTimerTime / fadeTime;
        if (ratio < fadeRatio)
        {
            canvasGroup.alpha = (ratio / fadeRatio) + 0.2f;
        }
        else if (ratio > 1 - fadeRatio)
        {
            canvasGroup.alpha = ((1 - ratio) / fadeRatio) + 0.2f;
        }
        else
        {
            canvasGroup.alpha = 1f;
        }
    }

    private void StartGame()
    {
        audioSource.PlayOneShot(audioClip);

        LogoGO.SetActive(false);
        FadeInOutGO.SetActive(false);
        LoadingBarGO.SetActive(true);
        Image Bar = LoadingBarGO.transform.Find("Bar").GetComponent<Image>();

        TimerExtensions.AttachTimer(this, 1.7f,
            delegate ()
            {
                SceneManager.LoadScene(1);
            }, delegate (float time)
            {
                // Same curve as the select screen, capped at 0.95: 0.475 at 0.6 s, then held at
                // 0.95 after about 1.14 s.
                Bar.fillAmount = (time / 1.2f) > 0.95f ? 0.95f : (0.95f * (time / 1.2f));
            }, false, false);
    }
}
