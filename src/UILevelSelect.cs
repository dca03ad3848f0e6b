/*
 * Highlights the chosen level: LevelClicked plays the selection clip, tints the clicked image
 * white and tints every other image grey. Start restores a highlight from a DataCrossScene object,
 * but only when one exists and holds at least one player character.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevelSelect : MonoBehaviour
{
    public Image[] image;
    public AudioSource audioSource;
    public AudioClip acSelected;

    public void LevelClicked(int index)
    {
        audioSource.clip = acSelected;
        audioSource.Play();
        // index is matched by array position only, so an index outside the array greys out every
        // image.
        for (int i = 0; i < image.Length; i++)
        {
            if (i == index)
            {
                image[i].color = new Color32(255, 255, 255, 255);
            }
            else
            {
                image[i].color = new Color32(128, 128, 128, 255);
            }
        }       
    }

    void Start()
    {
        DataCrossScene dataCrossScene = FindObjectOfType<DataCrossScene>();
        if (dataCrossScene && dataCrossScene.playerCharacters.Count >= 1)
        {
            // Assumes image[0] is the Xiangling level and image[1] is the Zhongli level.
            if (dataCrossScene.level == LevelDirector.Level.Zhongli)
            {
                image[0].color = new Color32(128, 128, 128, 255);
                image[1].color = new Color32(255, 255, 255, 255);
            }
            else if (dataCrossScene.level == LevelDirector.Level.Xiangling)
            {
                image[1].color = new Color32(128, 128, 128, 255);
                image[0].color = new Color32(255, 255, 255, 255);
            }
        }
    }
}
