/*
 * Holds one character's ability: its data, level, cooldown clock and charge, plus the default hit
 * handler that turns a collider hit into damage, elemental reactions, popups, effects, knockback
 * and imprisonment. AbilityInfo must be set before cooldown or hit queries, since they read
 * abilityInfo directly and the setter also primes the cooldown clock. RecordCastTime restarts the
 * cooldown, and IsCoolingDown and CoolDownRemain derive from Time.time minus the last cast.
 * GlobalDamageFactor is static, so one value scales hits on enemy-tagged targets for every
 * ability.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ability
{
    public delegate void StartCoolDownHandler();
    public event StartCoolDownHandler OnCoolDownStarted;

    public static float GlobalDamageFactor = 1;
    protected AbilityInfo abilityInfo;
    protected Character owner;
    protected int level;
    protected float lastCastTime;
    protected float energyChargedNow;
    protected HitBox hitBox;
    protected BHTree.CompositeNode abilityTreeRoot;

    public AbilityInfo AbilityInfo
    {
        get => abilityInfo;
        set
        {
            abilityInfo = value;
            // Backdates the last cast by one full cooldown so the ability starts ready: with
            // coolDown 3 and the setter run at time 0, lastCastTime is -3 and CoolDownRemain is 3
            // - (t + 3), clamped to 0.
            lastCastTime = -abilityInfo.coolDown;
        }
    }

    public Character Owner
    {
        get => owner;
        set => owner = value;
    }

    public int Level
    {
        get => level;
        set => level = value;
    }

    public void RecordCastTime()
    {
        // Listeners run before lastCastTime is updated, so during the event the previous cast time
        // is still in effect.
        if (OnCoolDownStarted != null)
        {
            OnCoolDownStarted();
        }
        lastCastTime = Time.time;
    }

    public bool IsCoolingDown
    {
        get
        {
            if (Time.time - lastCastTime > abilityInfo.coolDown)
            {
                return false;
            }
            return true;
        }
    }

    public float CoolDownRemain
    {
        get
        {
            // Example: coolDown 5, cast at 10, queried at 12 gives 3; queried at 16 gives -1,
            // clamped to 0.
            float remain = abilityInfo.coolDown - (Time.time - lastCastTime);
            return remain < 0 ? 0 : remain;
        }
    }

    public float EnergyChargedNow
    {
        get => energyChargedNow;
        set => energyChargedNow = value;
    }

    public HitBox HitBox { get => hitBox; set => hitBox = value; }
    public BHTree.CompositeNode AbilityTreeRoot { get => abilityTreeRoot; set => abilityTreeRoot = value; }

    /// <summary>
    /// Called when an ability's collider or projectile touches target. It filters by camp and
    /// death, consumes the projectile, then either hits a shield or applies reactions, damage,
    /// feedback and knockback to the character. A target without a Character component is ignored.
    /// </summary>
    public void defaultOnHitTargetCallback(Collider2D target, GameObject projectile = null)
    {
        Character targetCharacter = target.GetComponent<Character>();
        if (targetCharacter == null)
        {
            return;
        }

        bool shouldAttack = false;

        // Only Player-camp owners hitting "Enemy" tags and Enemy-camp owners hitting "Player" tags
        // attack; any other camp never does.
        switch (owner.CharacterInfo.camp)
        {
            case Character.Camp.Player:
                if (target.CompareTag("Enemy"))
                {
                    shouldAttack = true;
                }
                break;
            case Character.Camp.Enemy:
                if (target.CompareTag("Player"))
                {
                    shouldAttack = true;
                }
                break;
        }

        if (targetCharacter.State == CharacterStatus.Death)
        {
            shouldAttack = false;
        }

        if (!shouldAttack)
        {
            return;
        }

        // The projectile is consumed before the invincibility check, so a destroy-on-hit
        // projectile is spent even on an invincible target. Pooled projectiles are returned
        // through Finish instead of destroyed.
        if ((projectile != null ) && abilityInfo.projectileDestroyOnHit)
        {
            PoolProjectile pp = projectile.GetComponent<PoolProjectile>();
            if (pp != null)
            {
                pp.Finish();
            }
            else
            {
                GameObject.Destroy(projectile);
            }
        }

        if (targetCharacter.IsInvincible)
        {
            return;
        }

        // With a shield present, damage goes to the shield and only hit pause and knockback
        // follow; no elements, popup, flash, hit effect or imprisonment, because the method
        // returns here.
        if (targetCharacter.AnemoSlimeEAOShield != null)
        {
            // The level must index into the damage array; a level past the end skips damage but
            // not the rest.
            if (abilityInfo.damage.Length >= level + 1)
            {
                var damageNumber = abilityInfo.damage[level];
                targetCharacter.AnemoSlimeEAOShield.TakeDamage(damageNumber);
            }

            if (abilityInfo.hitPause)
            {
                Singleton<HitPause>.Instance.ExecuteHitPause(3);
            }

            if (abilityInfo.forceLevel >= 0)
            {
                Vector2 direction;
                if (projectile != null)
                {
                    PoolProjectile pp = projectile.GetComponent<PoolProjectile>();
                    if (pp != null)
                    {
                        direction = pp.Direction;
                    }
                    else
                    {
                        direction = projectile.GetComponent<Projectile>().Direction;
                    }
                }
                else
                {
                    Vector2 ownerPosition = owner.transform.position;
                    Vector2 targetposition = targetCharacter.transform.position;
                    direction = (targetposition - ownerPosition).normalized;
                }

                targetCharacter.Rb.AddForce(direction * abilityInfo.forceLevel, ForceMode2D.Impulse);
            }

            return;
        }

        float reactionAmplifies = 1;

        System.Type reactedType = null;

        if (abilityInfo.elementAmount > 0 && targetCharacter.elementEnabled)
        {
            List<Reaction> reactions = targetCharacter.ElementContainer.AttachElement(abilityInfo.elementType, abilityInfo.elementAmount);
            // Only the largest multiplier is kept, whatever the order: Vaporize with Pyro
            // attaching gives 1.5, with Hydro 2; Melt with Pyro gives 2, with Cryo 1.5. Other
            // reactions leave it at 1.
            foreach (Reaction r in reactions)
            {
                if (r.GetType() == typeof(VaporizeReaction))
                {
                    if (r.AttachingType == ElementType.Pyro)
                    {
                        reactionAmplifies = reactionAmplifies < 1.5f ? 1.5f : reactionAmplifies;
                    }
                    else if (r.AttachingType == ElementType.Hydro)
                    {
                        reactionAmplifies = reactionAmplifies < 2f ? 2f : reactionAmplifies;
                    }
                }
                if (r.GetType() == typeof(MeltReaction))
                {
                    if (r.AttachingType == ElementType.Pyro)
                    {
                        reactionAmplifies = reactionAmplifies < 2f ? 2f : reactionAmplifies;
                    }
                    else if (r.AttachingType == ElementType.Cryo)
                    {
                        reactionAmplifies = reactionAmplifies < 1.5f ? 1.5f : reactionAmplifies;
                    }
                }
            }

            // The last reaction returned decides the popup's style.
            if (reactions.Count >= 1)
            {
                reactedType = reactions[reactions.Count - 1].GetType();
            }
        }

        // Without a damage entry for this level there is no damage and no popup, but flash, pause,
        // effect, knockback and imprisonment still happen.
        if (abilityInfo.damage.Length >= level + 1)
        {
            float damageNumber = abilityInfo.damage[level] * reactionAmplifies;
            // Example: base 10, amplifier 2 and GlobalDamageFactor 1.5 on an "Enemy" target gives
            // 30; a "Player" target would take 20.
            if (target.gameObject.tag == "Enemy")
            {
                damageNumber *= GlobalDamageFactor;
            }
            targetCharacter.CharacterInfo.TakeDamage(damageNumber);
            // When the hit only attached or refreshed an element, the popup type is picked from
            // the ability's own element instead; Freeze, Anemo and unlisted elements keep the
            // attach or refresh type.
            if (reactedType == typeof(AttachReaction) || reactedType == typeof(RefreshReaction))
            {
                switch (abilityInfo.elementType)
                {
                    case ElementType.Freeze:
                        break;
                    case ElementType.Anemo:
                        break;
                    case ElementType.Pyro:
                        reactedType = typeof(MeltReaction);
                        break;
                    case ElementType.Hydro:
                        reactedType = typeof(AttachReaction);
                        break;
                    case ElementType.Cryo:
                        reactedType = typeof(FrozenReaction);
                        break;
                    case ElementType.Electro:
                        reactedType = typeof(ElectroChargedReaction);
                        break;
                }
            }
            Singleton<PopupManager>.Instance.CreateDamagePopup(target.transform, damageNumber, reactedType);
        }

        if (abilityInfo.hitFlash)
        {
            targetCharacter.HurtFlash(0.1f);
        }

        if (abilityInfo.hitPause)
        {
            Singleton<HitPause>.Instance.ExecuteHitPause(3);
        }

        // The effect spawns on the target collider at the point closest to the projectile, or to
        // the owner for melee hits, using the prefab's own rotation.
        if (abilityInfo.pfHitEffect != null)
        {
            Vector2 hitPointImpact;
            if (projectile != null)
            {
                hitPointImpact = target.GetComponent<Collider2D>().ClosestPoint(projectile.transform.position);
            }
            else
            {
                hitPointImpact = target.GetComponent<Collider2D>().ClosestPoint(owner.transform.position);
            }
            GameObject.Instantiate(abilityInfo.pfHitEffect, hitPointImpact, abilityInfo.pfHitEffect.transform.rotation);
        }

        // A forceLevel of 0 still runs and adds a zero impulse; only a negative value skips
        // knockback. The push follows the projectile's travel direction, or points from owner to
        // target when there is no projectile.
        if (abilityInfo.forceLevel >= 0)
        {
            Vector2 direction;
            if (projectile != null)
            {
                PoolProjectile pp = projectile.GetComponent<PoolProjectile>();
                if (pp != null)
                {
                    direction = pp.Direction;
                }
                else
                {
                    direction = projectile.GetComponent<Projectile>().Direction;
                }  
            }
            else
            {
                Vector2 ownerPosition = owner.transform.position;
                Vector2 targetposition = targetCharacter.transform.position;
                direction = (targetposition - ownerPosition).normalized;
            }

            targetCharacter.Rb.AddForce(direction * abilityInfo.forceLevel, ForceMode2D.Impulse);
        }

        // Imprisonment comes last, after knockback, and only for targets with state changes
        // enabled that this hit did not kill.
        if (abilityInfo.imprisonedHit && targetCharacter.stateEnabled && targetCharacter.State != CharacterStatus.Death)
        {
            targetCharacter.State = CharacterStatus.Imprisoned;
        }
    }
}
