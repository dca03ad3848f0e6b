/*
 * The Swirl reaction removes half a unit of attached element per incoming unit and plays the
 * reaction sound. It deals a fixed 4518 damage with a popup under the same state checks as the
 * other damaging reactions, and returns the leftover incoming amount.
 */
using UnityEngine;

public class SwirlReaction : Reaction
{
    public SwirlReaction() { }

    public override float Execute(Character character)
    {
        var dict = character.ElementContainer.AttachmentDict;

        float multiplier = 0.5f;
        // For example, attached 1 and incoming 1 give a compare value of 0.5, which leaves 0.5
        // attached and returns 0.
        var (attachedRemain, attachingRemain) = CalRemain(dict[attachedType].amount, attachingAmount, multiplier);
        dict[attachedType].amount = attachedRemain;

        Singleton<AudioManager>.Instance.PlaySound(AudioManager.SoundEffects.ReactionHappened);
        if (character.State != CharacterStatus.Death && character.State != CharacterStatus.Stopped && !character.IsInvincible && character.elementEnabled)
        {
            character.CharacterInfo.TakeDamage(4518.0f);
            Singleton<PopupManager>.Instance.CreateDamagePopup(character.transform, 4518.0f, typeof(SwirlReaction));
        }
        return attachingRemain;
    }
}
