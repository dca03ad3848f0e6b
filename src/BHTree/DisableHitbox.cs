/*
 * Turns off the hitbox of the blackboard's current ability, which is fetched once and cached; the
 * node fails when the ability or its hitbox is missing.
 */
using UnityEngine;
namespace BHTree
{
    public class DisableHitbox : ActionNode
    {
        Ability ab;

        public override void OnStart()
        {
            if (ab == null)
            {
                ab = _blackBoard.GetData("ability") as Ability;
            }
        }

        public override NodeState OnUpdate()
        {
            if (ab == null || ab.HitBox == null)
            {
                return NodeState.Failure;
            }
            ab.HitBox.disableHitbox();
            return NodeState.Success;
        }
    }
}
