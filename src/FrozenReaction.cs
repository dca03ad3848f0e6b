using UnityEngine;

public class FrozenReaction : Reaction
{
    public FrozenReaction() { }

    public override float Execute(Character character)
    {
        var dict = character.ElementContainer.AttachmentDict;

        float multiplier = 1.0f;
        float attached = dict[attachedType].amount;
        var (attachedRemain, attachingRemain) = CalRemain(attached, attachingAmount, multiplier);
        dict[attachedType].amount = attachedRemain;
        // The consumed Hydro and Cryo become a Freeze aura; the container returns the character
        // to Normal once the aura has worn off.
        dict[ElementType.Freeze].amount += attached - attachedRemain;

        Singleton<AudioManager>.Instance.PlaySound(AudioManager.SoundEffects.ReactionHappened);
        if (character.State != CharacterStatus.Death && character.State != CharacterStatus.Stopped && !character.IsInvincible && character.elementEnabled && character.stateEnabled)
        {
            character.State = CharacterStatus.Frozen;
        }
        return attachingRemain;
    }
}
