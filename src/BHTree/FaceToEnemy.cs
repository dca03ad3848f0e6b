/*
 * Turns the character toward the target stored under cloestEnemy by writing the normalized
 * direction into the animator's horizontal and vertical parameters, which EnableHitbox and
 * ShootProjectile read as facing.
 */
using UnityEngine;

namespace BHTree
{
    public class FaceToEnemy : ActionNode
    {
        public FaceToEnemy()
        {
        }

        public override void OnStart()
        {
        }

        public override void OnStop()
        {
        }

        public override NodeState OnUpdate()
        {
            Character c = _blackBoard.GetData("cloestEnemy") as Character;
            // A missing target only logs a warning and still succeeds, leaving the facing
            // unchanged.
            if (c == null)
            {
                Debug.LogWarning("FaceToEnemy target==null");
                return NodeState.Success;
            }


            Vector2 desiredV2 = (c.transform.position - _context.transform.position).normalized;
            _context.animator.SetFloat("horizontal", desiredV2.x);
            _context.animator.SetFloat("vertical", desiredV2.y);
            return NodeState.Success;
        }

        public override void OnAbort()
        {
        }
    }
}
