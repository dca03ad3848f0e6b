/*
 * A single pooled beam. Each time it is enabled it shows a warning and a growing charge ball,
 * makes one overlap hit after chargeTime, and returns itself to the pool after ReleaseTime.
 */
using UnityEngine;

public class BeamDanmakuSingleAO : AbilityObject
{
    public GameObject warningZone;
    public GameObject beamLine;
    public GameObject beamCharge;
    public float chargeTime;
    public float ReleaseTime;

    /// <summary>
    /// Because the buffer is fixed, one firing reports at most five overlapping colliders.
    /// </summary>
    private Collider2D[] colliderRst = new Collider2D[5];
    private BoxCollider2D collision2D;
    private ContactFilter2D contactFilter;

    /// <summary>
    /// Awake runs before OnEnable, so the collider is cached before the first spawn uses it.
    /// </summary>
    private void Awake()
    {
        collision2D = GetComponent<BoxCollider2D>();
    }
    void OnEnable()
    {

        warningZone.SetActive(true);
        beamLine.SetActive(false);
        beamCharge.SetActive(true);
        collision2D.enabled = false;
        beamCharge.transform.localScale = Vector3.zero;
        // Both timers start together, so ReleaseTime is counted from enable, not from firing. The
        // charge scale grows linearly: 1.1698 at half of chargeTime, and 2.3396 when Attack runs.
        this.AttachTimer(chargeTime, ()=>
        {
            Attack();
        }, (nowTime)=>
        {
            float temp = 2.3396f * (nowTime / chargeTime);
            beamCharge.transform.localScale = new Vector3(temp,temp,temp);
        });
        this.AttachTimer(ReleaseTime, ()=>
        {
            Finish();
        });
    }

    private void Finish()
    {
        warningZone.SetActive(false);
        beamLine.SetActive(false);
        beamCharge.SetActive(false);
        collision2D.enabled = false;
        // Each later spawn from the pool runs OnEnable again, which restores the warning and
        // charge visuals.
        PoolManager.ReleaseObject(gameObject);
    }

    void Attack()
    {
        warningZone.SetActive(false);
        beamLine.SetActive(true);
        beamCharge.SetActive(true);
        collision2D.enabled = true;
        DealDamage();
    }

    void DealDamage()
    {
        int count = collision2D.OverlapCollider(contactFilter, colliderRst);

        for (int i = 0; i < count; i++)
        {
            ability.defaultOnHitTargetCallback(colliderRst[i],null);
        }
    }
}
