/*
 * Behaviour-tree action that runs an ability's own subtree. OnStart looks the ability up by ID and
 * checks its cooldown. OnUpdate ticks the ability's root node. OnAbort aborts that subtree and
 * turns off the ability's hitbox.
 */
using UnityEngine;

namespace BHTree
{
    public class CastAbility : ActionNode
    {

        int abilityID;
        Ability ability;
        AbilityInfo abilityInfo;
        CompositeNode abilityRoot;
        /// <summary>
        /// Set in OnStart and read in OnUpdate. While true, the node fails without ticking the
        /// ability tree.
        /// </summary>
        bool isCoolingDown;
        public CastAbility(int abilityID)
        {
            this.abilityID = abilityID;
        }

        public override void OnStart()
        {

            ability = _context.abilityManager.GetAbilityByID(abilityID);
            if (ability != null)
            {
                if (ability.IsCoolingDown == true)
                {
                    isCoolingDown = true;
                    return;
                }
                else
                {
                    isCoolingDown = false;
                }
                // Reached only when the ability is not cooling down, so the cast time is recorded
                // once per start of a usable ability.
                ability?.RecordCastTime();
            }

        }

        public override void OnStop() { }

        public override NodeState OnUpdate()
        {
            if (ability == null)
            {
                Debug.LogError($"CastAbility OnUpdate ability==null");
                return NodeState.Failure;
            }
            if (isCoolingDown == true)
            {
                Debug.Log($"CastAbility {ability.AbilityInfo.abilityID} isCoolingDown==true");
                return NodeState.Failure;
            }
            // The ability subtree's result is passed through unchanged as this node's state.
            return ability.AbilityTreeRoot.Tick();

        }
        public override void OnAbort()
        {
            Debug.Log($"CastAbility OnAbort");
            if (ability == null)
            {
                Debug.LogError($"CastAbility OnAbort ability==null");
                return;
            }
            ability.AbilityTreeRoot.Abort();
            if (ability.HitBox != null)
            {
                ability.HitBox.disableHitbox();
            }
        }

    }

}
