using UnityEngine;

public class AttachReaction : Reaction
{
    public AttachReaction() { }

    public override float Execute(Character character)
    {
        var dict = character.ElementContainer.AttachmentDict;
        // The whole incoming amount goes on the character; nothing is left over.
        dict[attachingType].amount += attachingAmount;
        return 0.0f;
    }
}
