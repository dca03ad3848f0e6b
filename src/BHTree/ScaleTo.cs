/*
 * Grows or shrinks the character's local scale toward a target at a fixed rate per second, staying
 * Running until it reaches the target.
 */
using UnityEngine;
namespace BHTree
{
    public class ScaleTo : ActionNode
    {
        Vector3 targetScale;
        float speed;

        public ScaleTo(Vector3 targetScale, float speed)
        {
            this.targetScale = targetScale;
            this.speed = speed;
        }

        public override NodeState OnUpdate()
        {
            if (_context.transform.localScale != targetScale)
            {
                // MoveTowards never overshoots, so the last step lands on the target and the next
                // update succeeds.
                _context.transform.localScale = Vector3.MoveTowards(_context.transform.localScale, targetScale, speed * Time.deltaTime);
                return NodeState.Running;
            }
            else
            {
                return NodeState.Success;
            }
        }
    }
}
