/*
 * The Overloaded reaction uses up attached and incoming element one to one and plays the reaction
 * sound. It deals a fixed 5051 damage with a popup only to a character that is not dead, stopped
 * or invincible and has elements enabled. It returns the leftover incoming amount.
 */
using UnityEngine;

public class OverloadedReaction : Reaction
{
    public OverloadedReaction() { }

    public override float Execute(Character character)
    {
        var dict = character.ElementContainer.AttachmentDict;

        float multiplier = 1.0f;
        // For example, attached 2 and incoming 1.5 leave 0.5 attached and return 0.
        var (attachedRemain, attachingRemain) = CalRemain(dict[attachedType].amount, attachingAmount, multiplier);
        dict[attachedType].amount = attachedRemain;
        
        Singleton<AudioManager>.Instance.PlaySound(AudioManager.SoundEffects.ReactionHappened);
        if(character.State != CharacterStatus.Death && character.State != CharacterStatus.Stopped && !character.IsInvincible && character.elementEnabled)
        {
            character.CharacterInfo.TakeDamage(5051.0f);
            Singleton<PopupManager>.Instance.CreateDamagePopup(character.transform, 5051.0f, typeof(OverloadedReaction));
        }
        return attachingRemain;
    }
}
