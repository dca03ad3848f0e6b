/*
 * Puts the character into an ability state: it halts movement, disables the movement agent,
 * capsule collider and forced movement, and clears its tag, then sets a blackboard flag that
 * OnAbort reads to undo this.
 */
using BHTree;
using UnityEngine;

namespace BHTree
{
    public class ComplexAbilityStart : ActionNode
    {
        public override NodeState OnUpdate()
        {
            _context.character.MovementAgent.SetDestination(_context.transform.position);
            _context.character.MovementAgent.enabled = false;
            _context.capsuleCollider.enabled = false;
            _context.character.MovementAgent.UsingForce = false;
            _context.gameObject.tag = "Untagged";
            _blackBoard.SetData("ComplexAbilityNotEnd", true);

            return NodeState.Success;
        }

        public override void OnAbort()
        {
            // Restoration runs only while the flag is still true, and it sets the tag back to
            // Player.
            var notEnd = (bool)_blackBoard.GetData("ComplexAbilityNotEnd");
            if (notEnd)
            {
                _context.capsuleCollider.enabled = true;
                _context.character.MovementAgent.UsingForce = true;
                _context.character.MovementAgent.enabled = true;
                _context.gameObject.tag = "Player";
            }
        }
    }
}
