/*
 * A field-wide burst. It raises the global damage factor, mutes the music, detonates every healing
 * slime and kills each speaker enemy within 100 units. After 16.5 seconds it restores the factor
 * and fades the music back in.
 */
using UnityEngine;

public class DendroSlimeQAO : AbilityObject
{
    private float originVolume;
    private void Start()
    {
        // This is a static value, so the 1.15 boost applies to every ability until Finish sets it
        // back to 1.
        Ability.GlobalDamageFactor = 1.15f;
        
        Collider2D[] allObj = Physics2D.OverlapCircleAll(transform.position, 100f);
        originVolume = Singleton<AudioManager>.Instance.bgmSource.volume;
        Singleton<AudioManager>.Instance.bgmSource.volume = 0;
        foreach (Collider2D collider in allObj)
        {
            if (collider.gameObject.CompareTag("DendroSlimeEAO"))
            {
                collider.GetComponent<DendroSlimeEAO>().Explode();
            }
            else if(collider.gameObject.CompareTag("Enemy"))
            {
                ZhongliSpeakerCharacter tempCharacter = collider.GetComponent<ZhongliSpeakerCharacter>();
                if (tempCharacter != null)
                {
                    // Damage of maxHP + 1 is more than the target's maximum health.
                    tempCharacter.character.CharacterInfo.TakeDamage(tempCharacter.character.CharacterInfo.maxHP + 1f);
                }
            }
        }
        this.AttachTimer(16.5f, Finish);
    }
    private void Finish()
    {
        Ability.GlobalDamageFactor = 1f;
        var tempBGM = Singleton<AudioManager>.Instance.bgmSource;
        this.AttachTimer(0.5f, null,(nowTime) =>
        {
            // Volume ramps from 0 to the saved level over 0.5 seconds; a saved 0.8 gives 0.4 at
            // 0.25 seconds. The destroy at 1 second comes after the ramp.
            tempBGM.volume = originVolume * (nowTime/0.5f);
        });
        Destroy(gameObject, 1f);
    }
}
