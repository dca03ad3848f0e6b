/*
 * The Superconduct reaction uses up attached and incoming element one to one and plays the
 * reaction sound. It deals a fixed 2682 damage with a popup to a character that is not dead,
 * stopped or invincible and has elements enabled. It returns the leftover incoming amount.
 */
using UnityEngine;

public class SuperconductReaction : Reaction
{
    public SuperconductReaction() { }

    public override float Execute(Character character)
    {
        var dict = character.ElementContainer.AttachmentDict;

        float multiplier = 1.0f;
        var (attachedRemain, attachingRemain) = CalRemain(dict[attachedType].amount, attachingAmount, multiplier);
        // The attached amount can drop to 0 here.
        dict[attachedType].amount = attachedRemain;
        Singleton<AudioManager>.Instance.PlaySound(AudioManager.SoundEffects.ReactionHappened);
        if(character.State != CharacterStatus.Death && character.State != CharacterStatus.Stopped && !character.IsInvincible && character.elementEnabled)
        {
            character.CharacterInfo.TakeDamage(2682.0f);
            Singleton<PopupManager>.Instance.CreateDamagePopup(character.transform, 2682.0f, typeof(SuperconductReaction));
        }
        return attachingRemain;
    }
}
