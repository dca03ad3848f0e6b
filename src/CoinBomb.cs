/*
 * A pooled coin that flies to a random point near its target, then hides the coin, plays the
 * explosion and its sound, and passes every collider within radius 2 to the ability's hit
 * callback. It returns itself to the pool 0.7 seconds after exploding.
 */
using UnityEngine;
using UnityEngine.Assertions;
public class CoinBomb : AbilityObject
{
    public GameObject coin;
    public float explodeTime = 1.6f;

    public float arrivalTime = 0.9f;

    public ParticleSystem bomb;
    public AudioSource audioSource;
    public AudioClip acexplode;
    public Character target;

    /// <summary>
    /// Runs on each spawn from the pool, so the coin and explosion visuals are reset here for
    /// reuse.
    /// </summary>
    private void OnEnable()
    {
        coin.SetActive(true);
        bomb.gameObject.SetActive(false);
        // Integer Random.Range excludes its top value, so the offset is -0.45 to 0.44; with
        // explodeTime 1.6 the blast comes 1.15 to 2.04 s in, after the default 0.9 s flight.
        float rRange = Random.Range(-45, 45) / 100f;
        this.AttachTimer(explodeTime + rRange, () => Explode());
        this.AttachTimer(explodeTime + rRange + 0.7f, () => Finish());
    }

    public void StartMove()
    {
        if (target != null)
        {
            float r = Random.Range(-60, 60) / 10;
            Vector2 aimPos = (Vector2)target.transform.position + Random.insideUnitCircle * r;
            Vector2 nowPos = transform.position;
            Vector2 displace = aimPos - nowPos;
            // Moves linearly from the start point to the aim point, arriving when nowTime reaches
            // arrivalTime.
            this.AttachTimer(arrivalTime, null, (nowTime) =>
            {
                this.transform.position = nowPos + displace * (nowTime / arrivalTime);
            });
        }
    }

    private void Explode()
    {
        coin.gameObject.SetActive(false);
        bomb.gameObject.SetActive(true);
        bomb.Play();
        audioSource.PlayOneShot(acexplode);
        DealDamage();
    }

    private void DealDamage()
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
