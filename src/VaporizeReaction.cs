/*
 * The Vaporize reaction deals no damage. It only uses up element, with a ratio that depends on
 * which element was attached, and plays the reaction sound.
 */
using UnityEngine;

public class VaporizeReaction : Reaction
{
    public VaporizeReaction() { }

    public override float Execute(Character character)
    {
        var dict = character.ElementContainer.AttachmentDict;

        float multiplier = 1.0f;
        // For example, Pyro 1 attached and Hydro 1 incoming give a compare value of 2, which
        // leaves 0 Pyro and returns 0.5 Hydro. Any other pair keeps a multiplier of 1.
        if (this.attachedType == ElementType.Pyro && this.attachingType == ElementType.Hydro)
        {
            multiplier = 2.0f;
        }
        else if (this.attachedType == ElementType.Hydro && this.attachingType == ElementType.Pyro)
        {
            multiplier = 0.5f;
        }
        var (attachedRemain, attachingRemain) = CalRemain(dict[attachedType].amount, attachingAmount, multiplier);
        dict[attachedType].amount = attachedRemain;
        
        Singleton<AudioManager>.Instance.PlaySound(AudioManager.SoundEffects.ReactionHappened);
        return attachingRemain;
    }
}
