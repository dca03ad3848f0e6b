/*
 * Fires one projectile for the ability stored on the blackboard. The direction points at the
 * cloestEnemy target if one is set, otherwise follows raw input, and falls back to the animator's
 * facing parameters when there is no input. Before spawning it applies recoil, creates a shoot
 * effect and plays a random shoot sound when the ability defines them, then picks a random prefab
 * from the projectile list, taken from the pool or instantiated.
 */
using System;
using UnityEngine;
namespace BHTree
{
    public class ShootProjectile : ActionNode
    {
        Ability ability;
        bool usingPool;

        public ShootProjectile(bool usingPool = false)
        {
            this.usingPool = usingPool;
        }

        public override void OnStart()
        {
            ability = _blackBoard.GetData("ability") as Ability;
        }

        public override void OnStop()
        {
        }

        public override NodeState OnUpdate()
        {
            Character c = _blackBoard.GetData("cloestEnemy") as Character;


            Vector2 dir = new Vector2();

            if (c != null)
            {
                dir = (c.transform.position - _context.transform.position).normalized;
            }
            else
            {
                // Raw axes are not normalized, so holding right and up gives (1, 1).
                dir.x = Input.GetAxisRaw("Horizontal");
                dir.y = Input.GetAxisRaw("Vertical");
                if (dir.sqrMagnitude == 0)
                {
                    dir.x = _context.animator.GetFloat("horizontal");
                    dir.y = _context.animator.GetFloat("vertical");
                }
            }

            if (ability.AbilityInfo.shootRecoil > 0)
            {
                // Recoil pushes the rigidbody opposite to the shot as an instant impulse scaled by
                // shootRecoil.
                _context.rb.AddForce(-dir * ability.AbilityInfo.shootRecoil, ForceMode2D.Impulse);
            }



            if (ability.AbilityInfo.pfShootEffect != null)
            {
                GameObject.Instantiate(ability.AbilityInfo.pfShootEffect, _context.transform);
            }



            if (ability.AbilityInfo.acShoots != null && ability.AbilityInfo.acShoots.Length >= 1)
            {
                int i = UnityEngine.Random.Range(0, ability.AbilityInfo.acShoots.Length);
                AudioManager.Instance.PlaySound(ability.AbilityInfo.acShoots[i], 1f);
            }

            var pos = _context.transform.position;
            // Projectiles spawn 0.3 above the character's pivot, using the prefab's own rotation.
            pos.y += 0.3f;

            if (ability.AbilityInfo.pfProjectileList.Length >= 1)
            {
                var i = UnityEngine.Random.Range(0, ability.AbilityInfo.pfProjectileList.Length);

                var p = ability.AbilityInfo.pfProjectileList[i];
                if (usingPool)
                {
                    // Pooled projectiles receive only the ability and direction; the non-pooled
                    // branch also sets shooter and target.
                    PoolProjectile projectile = PoolManager.SpawnObject(p, pos, p.transform.rotation).GetComponent<PoolProjectile>();
                    if (projectile == null)
                    {
                        Debug.LogWarning("是不是弄错了 usingPool");
                        return NodeState.Failure;
                    }
                    projectile.Setup(ability);
                    projectile.Direction = dir;
                }
                else
                {
                    Projectile projectile = GameObject.Instantiate(p, pos, p.transform.rotation).GetComponent<Projectile>();
                    // A prefab without the component matching the usingPool choice logs a warning
                    // and fails the node.
                    if (projectile == null)
                    {
                        Debug.LogWarning("是不是弄错了 usingPool");
                        return NodeState.Failure;
                    }
                    projectile.Direction = dir;
                    projectile.Ability = ability;
                    projectile.Shooter = _context.character;
                    projectile.Target = c;
                }

                return NodeState.Success;
            }
            else
            {
                Debug.LogWarning("ability.AbilityInfo.pfProjectileList.Length <= 0");
                return NodeState.Failure;
            }
        }
    }

}
