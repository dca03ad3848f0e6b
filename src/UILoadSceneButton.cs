/*
 * Button handler that cancels registered timers, destroys ability objects, restores a time scale
 * of 1 and loads the scene at sceneIndex.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UILoadSceneButton : MonoBehaviour
{
    public int sceneIndex;

    public void ButtonClicked()
    {
        // 清空Instance
        Timer.CancelAllRegisteredTimers();
        GameManager.Instance.DestroyAllAO();
        Time.timeScale = 1;
        SceneManager.LoadScene(sceneIndex);
    }
}
