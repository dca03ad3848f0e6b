/*
 * Sets both the capsule and the box collider of the character, whichever exist, to the value given
 * at construction, then succeeds.
 */
using UnityEngine;
namespace BHTree
{
    public class SetCollider : ActionNode
    {
        bool value;
        public SetCollider(bool b)
        {
            value = b;
        }

        public override NodeState OnUpdate()
        {
            if (_context.capsuleCollider != null)
            {
                _context.capsuleCollider.enabled = value;
            }
            if (_context.boxCollider != null)
            {
                _context.boxCollider.enabled = value;
            }
            return NodeState.Success;
        }
    }
}
