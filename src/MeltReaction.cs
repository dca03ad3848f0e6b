/*
 * Melt between Pyro and Cryo. It picks a consumption rate by which element arrives, lets CalRemain
 * use up the attached amount, stores what stays attached, plays the reaction sound and returns the
 * attaching amount left over.
 */
using UnityEngine;

public class MeltReaction : Reaction
{
    public MeltReaction() { }

    public override float Execute(Character character)
    {
        var dict = character.ElementContainer.AttachmentDict;

        // Any pair other than the two below keeps this even rate.
        float multiplier = 1.0f;
        // Pyro onto Cryo consumes twice as much, Cryo onto Pyro half as much.
        if (this.attachedType == ElementType.Cryo && this.attachingType == ElementType.Pyro)
        {
            multiplier = 2.0f;
        }
        else if (this.attachedType == ElementType.Pyro && this.attachingType == ElementType.Cryo)
        {
            multiplier = 0.5f;
        }
        var (attachedRemain, attachingRemain) = CalRemain(dict[attachedType].amount, attachingAmount, multiplier);
        dict[attachedType].amount = attachedRemain;

        Singleton<AudioManager>.Instance.PlaySound(AudioManager.SoundEffects.ReactionHappened);
        return attachingRemain;
    }
}
