/*
 * Toggles a character's selection highlight on click, keeping the count shared by all instances in
 * the static DataSelectScene.totalCharacterSelected between 1 and 4. A refused toggle plays the
 * error clip and leaves everything unchanged.
 */
using UnityEngine;

public class UICharacterSelect : MonoBehaviour
{
    public GameObject selected;
    public AudioSource audioSource;
    public AudioClip acSelected;
    public AudioClip acDeSelected;
    public AudioClip acError;

    public void CharacterClicked()
    {
        if (!selected.activeSelf)
        {
            // A fifth selection is refused.
            if (DataSelectScene.totalCharacterSelected >= 4)
            {
                audioSource.clip = acError;
                audioSource.Play();
                return;
            }

            selected.SetActive(true);
            DataSelectScene.totalCharacterSelected++;
            audioSource.clip = acSelected;
            audioSource.Play();
        }
        else
        {
            // Deselecting the last selected character is refused, so at least one always stays
            // selected.
            if (DataSelectScene.totalCharacterSelected <= 1)
            {
                audioSource.clip = acError;
                audioSource.Play();
                return;
            }

            selected.SetActive(false);
            DataSelectScene.totalCharacterSelected--;
            audioSource.clip = acDeSelected;
            audioSource.Play();
        }
    }
}
