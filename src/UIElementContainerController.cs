/*
 * Shows one indicator per element attached to a character. Awake maps four element types to
 * same-named child objects. After BindCharacter, each change to the character's attachment
 * dictionary turns every indicator on or off, until UnBindCharacter removes the listener.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIElementContainerController : MonoBehaviour
{
    Dictionary<ElementType, GameObject> UIAttachments;

    private void Awake()
    {
        UIAttachments = new Dictionary<ElementType, GameObject>();
        // Add throws on a duplicate key, and transform.Find returns null for a missing child, so
        // each of the four children must exist.
        UIAttachments.Add(ElementType.Pyro, transform.Find("Pyro").gameObject);
        UIAttachments.Add(ElementType.Electro, transform.Find("Electro").gameObject);
        UIAttachments.Add(ElementType.Hydro, transform.Find("Hydro").gameObject);
        UIAttachments.Add(ElementType.Cryo, transform.Find("Cryo").gameObject);
    }

    public void BindCharacter(Character character)
    {
        character.ElementContainer.OnAttachmentDictChanged.AddListener(UpdateAttachments);
    }
    
    public void UnBindCharacter(Character character)
    {
        character.ElementContainer.OnAttachmentDictChanged.RemoveListener(UpdateAttachments);
    }

    private void UpdateAttachments(Dictionary<ElementType, ElementAttachmentData> dict)
    {
        // Only the four mapped types are checked; other types in the dictionary have no indicator.
        // Each mapped type must be a key of dict, or the indexer throws KeyNotFoundException.
        foreach (ElementType key in UIAttachments.Keys)
        {
            // An amount of exactly 0 hides the indicator.
            if (dict[key].amount > 0f)
            {
                UIAttachments[key].SetActive(true);
            }
            else
            {
                UIAttachments[key].SetActive(false);
            }
        }
    }
}
