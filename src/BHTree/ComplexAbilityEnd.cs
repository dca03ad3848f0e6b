/*
 * Action that restores the character after a complex ability. It re-enables the collider and
 * movement agent, resets the tag, and clears the blackboard's ComplexAbilityNotEnd flag.
 */
using UnityEngine;

namespace BHTree
{
    public class ComplexAbilityEnd : ActionNode
    {
        public override NodeState OnUpdate()
        {
            _context.capsuleCollider.enabled = true;
            _context.character.MovementAgent.UsingForce = true;
            _context.character.MovementAgent.enabled = true;
            _context.gameObject.tag = "Player";
            _blackBoard.SetData("ComplexAbilityNotEnd", false);
            return NodeState.Success;
        }
    }

}
