/*
 * A reaction that uses up the attached element at half rate through CalRemain. It stores what
 * stays attached, plays the reaction sound and returns the attaching amount left over.
 */
using UnityEngine;

public class CrystallizeReaction : Reaction
{
    public CrystallizeReaction() { }

    public override float Execute(Character character)
    {
        var dict = character.ElementContainer.AttachmentDict;

        // Like Swirl, each attaching unit removes half a unit of attached.
        float multiplier = 0.5f;
        var (attachedRemain, attachingRemain) = CalRemain(dict[attachedType].amount, attachingAmount, multiplier);
        dict[attachedType].amount = attachedRemain;

        Singleton<AudioManager>.Instance.PlaySound(AudioManager.SoundEffects.ReactionHappened);
        return attachingRemain;
    }
}
