/*
 * Shows the assigned UI object when the button's click handler runs.
 */
using UnityEngine;

public class UIEnableGOButton : MonoBehaviour
{
    public GameObject UIGO;
    
    public void ButtonClicked()
    {
        UIGO.SetActive(true);
    }
}
