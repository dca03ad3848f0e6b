/*
 * Attaches to the nearest enemy of the ability's owner within 100 units and follows it. It runs
 * the ability's default on-hit callback against that enemy's capsule collider once per second, and
 * destroys itself after 3.5 seconds.
 */
using UnityEngine;

public class HydroSlimeEAO : AbilityObject
{
    /// <summary>
    /// Starts at zero, so the first hit happens on the first Update.
    /// </summary>
    private float damageTimer = 0.0f;
    private float damageInterval = 1.0f;
    private float liveTime = 3.5f;
    private Collider2D targetColider;
    private void Start()
    {
        Character target = CommonTool.FindCloestEnemy(ability.Owner, 100f);
        if (target == null)
        {
            Destroy(gameObject);
            // Disabling keeps Update from running before the deferred Destroy completes.
            enabled = false;
            return;
        }
        transform.SetParent(target.transform);
        targetColider = target.GetComponent<CapsuleCollider2D>();
        Destroy(gameObject, liveTime);
    }
    private void Update()
    {
        damageTimer -= Time.deltaTime;
        if (damageTimer <= 0.0f)
        {
            damageTimer = damageInterval;
            ApplyDamage(); 
        }
    }
    private void ApplyDamage()
    {
        ability.defaultOnHitTargetCallback(targetColider, null);
    }
}
