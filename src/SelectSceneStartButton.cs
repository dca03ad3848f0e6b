/*
 * Handles the start button on the character and level select screen. It gathers the chosen
 * characters and level into the cross-scene data singleton, then shows a loading screen and plays
 * a sound. It animates the loading bar while a 1.7-second timer runs, and loads that level's scene
 * from the timer's delegate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelectSceneStartButton : MonoBehaviour
{
    public DataSelectScene dataSelectScene;
    public UILevelSelect uILevelSelect;

    public GameObject LoadingScreen;

    public AudioSource audioSource;

    public GameObject ExitButton;

    public void ButtonClicked()
    {
        List<string> selectedCharacters = new List<string>();
        foreach (DataSelectScene.CharacterSelectedConfig c in dataSelectScene.selectedConfigs)
        {
            // A character counts as chosen when its "selected" marker object is active.
            if (c.selected.activeSelf) selectedCharacters.Add(c.name);
        }
        // Stays Xiangling when no image matches. When several match, the later index wins.
        LevelDirector.Level selectedLevel = LevelDirector.Level.Xiangling;
        for (int i = 0; i < uILevelSelect.image.Length; i++)
        {
            // The chosen level's image is recognised by a red channel of exactly 1. Index 0 maps
            // to Xiangling and index 1 to Zhongli.
            if (uILevelSelect.image[i].color.r == 1 )
            {
                if (i == 0)
                    selectedLevel = LevelDirector.Level.Xiangling;
                if (i == 1 )
                    selectedLevel = LevelDirector.Level.Zhongli;
            }
        }
        // Written before the scene load so the next scene can read the selection from
        // DataCrossScene.
        Singleton<DataCrossScene>.Instance.playerCharacters = selectedCharacters;
        Singleton<DataCrossScene>.Instance.level = selectedLevel;
        ExitButton.SetActive(false);
        LoadingScreen.SetActive(true);
        audioSource.Play();

        Image Bar = LoadingScreen.transform.Find("LoadingBar/Bar").GetComponent<Image>();

        TimerExtensions.AttachTimer(this, 1.7f,
            delegate ()
            {
                if (selectedLevel == LevelDirector.Level.Xiangling)
                {
                    // Levels are loaded by build index: 1 for Xiangling, 2 for Zhongli.
                    SceneManager.LoadScene(1);
                }
                else if (selectedLevel == LevelDirector.Level.Zhongli)
                {
                    SceneManager.LoadScene(2);
                }
            }, delegate (float time)
            {
                // The fill grows as 0.947 × time/1.2, e.g. 0.47 at 0.6 s. Once time/1.2 exceeds
                // 0.947, after about 1.14 s, it is held at 0.947.
                Bar.fillAmount = (time / 1.2f) > 0.947f ? 0.947f : (0.947f * (time / 1.2f));
            }, false, false);
    }
}
