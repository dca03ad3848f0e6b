/*
 * A reaction that uses up the attached element one to one through CalRemain. It stores the rest,
 * plays the reaction sound, may deal a fixed damage with a popup, and returns the attaching amount
 * left over.
 */
using UnityEngine;

public class ElectroChargedReaction : Reaction
{
    public ElectroChargedReaction() { }

    public override float Execute(Character character)
    {
        var dict = character.ElementContainer.AttachmentDict;

        float multiplier = 1.0f;
        var (attachedRemain, attachingRemain) = CalRemain(dict[attachedType].amount, attachingAmount, multiplier);
        dict[attachedType].amount = attachedRemain;

        Singleton<AudioManager>.Instance.PlaySound(AudioManager.SoundEffects.ReactionHappened);
        // Damage lands only on a target that is alive, not stopped, not invincible and has
        // elements enabled; the amounts change either way.
        if (character.State != CharacterStatus.Death && character.State != CharacterStatus.Stopped && !character.IsInvincible && character.elementEnabled)
        {
            character.CharacterInfo.TakeDamage(3673.0f);
            Singleton<PopupManager>.Instance.CreateDamagePopup(character.transform, 3673.0f, typeof(ElectroChargedReaction));
        }
        return attachingRemain;
    }
}
