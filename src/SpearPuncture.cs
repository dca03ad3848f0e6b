/*
 * Single ground spike: when enabled from the pool it hides the spear and effect. After warningTime
 * it reveals them, plays the puncture and hits colliders within radius 2. After liveTime it
 * returns to the pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpearPuncture : AbilityObject
{
    public float warningTime = 0.6f;
    private float liveTime = 1.5f;
    public Animator spearAnimator;

    public ParticleSystem warningAreaParticle;
    public ParticleSystem effect;
    private void OnEnable()
    {
        this.AttachTimer(warningTime, SpearAttack);
        this.AttachTimer(liveTime, Finish);
        effect.gameObject.SetActive(false);
        spearAnimator.gameObject.SetActive(false);
    }

    private void SpearAttack()
    {
        effect.gameObject.SetActive(true);
        spearAnimator.gameObject.SetActive(true);
        spearAnimator.Play("Puncture");
        effect.Play();
        DealDamage();
    }

    private void DealDamage()
    {
        // The hit is one overlap test at this instant; anything entering the circle later is not
        // hit, and no filtering happens before the callback.
        Collider2D[] other = Physics2D.OverlapCircleAll(transform.position, 2f);
        foreach (var c in other)
        {
            ability.defaultOnHitTargetCallback(c);
        }
    }

    void Finish()
    {
        PoolManager.ReleaseObject(gameObject);
    }
}
