/*
 * Handles the same element arriving again. It raises the attached amount to at least 80% of the
 * incoming amount and returns zero.
 */
using UnityEngine;


public class RefreshReaction : Reaction
{

    public RefreshReaction() { }


    public override float Execute(Character character)
    {
        var dict = character.ElementContainer.AttachmentDict;
        dict[attachedType].amount = Mathf.Max(dict[attachedType].amount, attachingAmount * 0.8f);
        return 0.0f;
    }
}
