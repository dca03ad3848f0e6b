/*
 * A pooled falling rock: on each enable it picks a random sprite and drops the rock sprite from
 * fallDistance above its position down to it over warningTime. At impact it plays the effect,
 * calls HitPause, enables clawJitter and passes every collider within radius 2 to the ability's
 * hit callback; at liveTime, 1.5 seconds, it returns to the pool.
 */
using UnityEngine;
public class RockFall : AbilityObject
{
    public SpriteRenderer rockSpriteRenderer;
    public ParticleSystem warningAreaParticle;
    public ParticleSystem effect;
    public float fallDistance = 20;
    public float warningTime = 0.6f;

    public Sprite[] Sprites;

    public ClawJitter clawJitter;

    private float liveTime = 1.5f;
    private float fallSpeed;

    private void OnEnable()
    {
        if (Sprites.Length >= 1)
        {
            int spriteIndex = Random.Range(0, Sprites.Length);
            rockSpriteRenderer.sprite = Sprites[spriteIndex];
        }
        
        clawJitter.enabled = false;
        this.fallSpeed = fallDistance / this.warningTime;
        rockSpriteRenderer.transform.position = transform.position + new Vector3(0, fallDistance, 0);
        this.AttachTimer(warningTime, () => RockHit(), (nowTime) =>
        {
            // resTime goes from 1 to 0, so with the defaults the sprite starts 20 units up, is 10
            // up at 0.3 s and lands at 0.6 s.
            float resTime = 1 - (nowTime / warningTime);
            rockSpriteRenderer.transform.position = transform.position + new Vector3(0, fallDistance * resTime, 0);
        });
        this.AttachTimer(liveTime, () => Finish());

        // Hidden again on each reuse; RockHit reactivates it when the rock lands.
        effect.gameObject.SetActive(false);
    }

    void RockHit()
    {
        effect.gameObject.SetActive(true);
        effect.Play();
        HitPause.Instance.ExecuteHitPause(3);
        clawJitter.enabled = true;
        DealDamage();
    }

    void DealDamage()
    {
        Collider2D[] coliders = Physics2D.OverlapCircleAll(transform.position, 2f);
        foreach (var collider in coliders)
        {
            ability.defaultOnHitTargetCallback(collider, null);
        }
    }

    private void Finish()
    {
        PoolManager.ReleaseObject(gameObject);
    }
}
