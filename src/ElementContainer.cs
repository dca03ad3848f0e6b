using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Elements attached to one character. An amount is the seconds that element stays attached: it
/// wears off by one per second of scaled time.
/// </summary>
public class ElementContainer : MonoBehaviour
{
    private Dictionary<ElementType, ElementAttachmentData> attachmentDict;
    public Dictionary<ElementType, ElementAttachmentData> AttachmentDict { get { return attachmentDict; } }
    public UnityEvent<Dictionary<ElementType, ElementAttachmentData>> OnAttachmentDictChanged = new UnityEvent<Dictionary<ElementType, ElementAttachmentData>>();

    private float decayPerSecond = 1f;
    private Character character;

    void Awake()
    {
        character = GetComponent<Character>();
        attachmentDict = new Dictionary<ElementType, ElementAttachmentData>();
        foreach (ElementType type in Enum.GetValues(typeof(ElementType)))
        {
            attachmentDict.Add(type, new ElementAttachmentData());
        }
    }

    void Update()
    {
        foreach (ElementAttachmentData data in attachmentDict.Values)
        {
            if (data.amount > 0f)
            {
                data.amount = Mathf.Max(data.amount - decayPerSecond * Time.deltaTime, 0f);
            }
        }
        // Raised every frame, so a panel newly bound to this character shows its elements at once.
        OnAttachmentDictChanged.Invoke(attachmentDict);

        if (character.State == CharacterStatus.Frozen && attachmentDict[ElementType.Freeze].amount <= 0f)
        {
            character.State = CharacterStatus.Normal;
        }
    }

    /// <summary>
    /// The incoming amount reacts with each attached element in turn, and what a reaction leaves
    /// goes on to the next. It is attached only when no attached element reacts with it.
    /// </summary>
    public List<Reaction> AttachElement(ElementType type, float amount)
    {
        List<Reaction> reactions = new List<Reaction>();
        float remain = amount;
        foreach (ElementType attached in attachmentDict.Keys)
        {
            if (remain <= 0f)
            {
                break;
            }
            if (attachmentDict[attached].amount <= 0f)
            {
                continue;
            }
            Reaction reaction = Reaction.TryCreateReaction(attached, type);
            if (reaction == null)
            {
                continue;
            }
            reaction.Setup(attached, attachmentDict[attached].amount, type, remain);
            remain = reaction.Execute(character);
            reactions.Add(reaction);
        }

        if (reactions.Count == 0)
        {
            Reaction reaction = new AttachReaction();
            reaction.Setup(type, attachmentDict[type].amount, type, amount);
            reaction.Execute(character);
            reactions.Add(reaction);
        }

        foreach (Reaction reaction in reactions)
        {
            Singleton<PopupManager>.Instance.CreateReactionPopup(transform, reaction.GetType());
        }
        OnAttachmentDictChanged.Invoke(attachmentDict);
        return reactions;
    }
}
