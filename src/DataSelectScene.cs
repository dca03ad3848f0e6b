/*
 * Shows the selection markers for characters already chosen and lets Escape quit. On Start, if a
 * DataCrossScene exists with at least one name, all markers are hidden and each known name turns
 * on a fixed slot, PyroSlime at 0 through DendroSlime at 5, then the name count is stored in the
 * static totalCharacterSelected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class DataSelectScene : MonoBehaviour
{
    [System.Serializable]
    public class CharacterSelectedConfig
    {
        public GameObject selected;
        public string name;
    }

    /// <summary>
    /// Static, so the count survives scene loads; it stays 4 until a saved selection replaces it.
    /// </summary>
    public static int totalCharacterSelected = 4;

    /// <summary>
    /// Needs at least six entries, in the order matched in Start.
    /// </summary>
    public CharacterSelectedConfig[] selectedConfigs;
    // Start is called before the first frame update
    void Start()
    {
        DataCrossScene dataCrossScene = GameObject.FindObjectOfType<DataCrossScene>();
        // Without a saved selection the markers keep their scene defaults.
        if (dataCrossScene && dataCrossScene.playerCharacters.Count >= 1)
        {
            foreach (CharacterSelectedConfig config in selectedConfigs)
            {
                config.selected.SetActive(false);
            }

            foreach (string characterName in dataCrossScene.playerCharacters)
            {
                if (characterName == "PyroSlime")
                {
                    selectedConfigs[0].selected.SetActive(true);
                }
                if (characterName == "CryoSlime")
                {
                    selectedConfigs[1].selected.SetActive(true);
                }
                if (characterName == "HydroSlime")
                {
                    selectedConfigs[2].selected.SetActive(true);
                }
                if (characterName == "AnemoSlime")
                {
                    selectedConfigs[3].selected.SetActive(true);
                }
                if (characterName == "ElectroSlime")
                {
                    selectedConfigs[4].selected.SetActive(true);
                }
                if (characterName == "DendroSlime")
                {
                    selectedConfigs[5].selected.SetActive(true);
                }
            }
            totalCharacterSelected = dataCrossScene.playerCharacters.Count;
        }
    }

    void Update()
    {
        // GetKey is true on every frame while the key is held.
        if (Input.GetKey("escape"))
        {
            QuitGame();
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
