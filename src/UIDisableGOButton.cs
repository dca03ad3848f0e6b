/*
 * Hides the assigned UI object when the button's click handler runs.
 */
using UnityEngine;

public class UIDisableGOButton : MonoBehaviour
{
    public GameObject UIGO;
    
    public void ButtonClicked()
    {
        UIGO.SetActive(false);
    }
}
