/*
 * Moves the character by a fixed displacement measured from where it stands when the node starts,
 * either by stepping the transform itself each frame or, with usingForce, by handing the target to
 * the movement agent at a temporary speed. The node stays Running until within 0.1 of the target;
 * stopping or aborting restores the agent's speed and sets its destination to the current
 * position.
 */
using UnityEngine;
namespace BHTree
{
    public class MoveTo : ActionNode
    {
        Vector3 displacement;
        Vector3 targetPos;
        float moveSpeed;
        bool usingForce;
        float previousSpeed;

        public MoveTo(Vector3 displacement, float moveSpeed, bool usingForce = false)
        {
            this.displacement = displacement;
            this.moveSpeed = moveSpeed;
            this.usingForce = usingForce;
        }
        public override void OnStart()
        {
            // The target is fixed at start, so a displacement of (2,0,0) from (1,1,0) gives
            // (3,1,0) even if the character later moves.
            targetPos = _context.transform.position + displacement;
            if (usingForce)
            {
                _context.character.MovementAgent.SetDestination(targetPos);
                // The agent's speed is saved here so OnStop and OnAbort can put it back.
                previousSpeed = _context.character.MovementAgent.moveSpeed;
                _context.character.MovementAgent.moveSpeed = moveSpeed;
            }
        }

        public override NodeState OnUpdate()
        {
            if ((_context.transform.position - targetPos).magnitude > 0.1f)
            {
                if (!usingForce)
                {
                    _context.transform.position = Vector3.MoveTowards(_context.transform.position, targetPos, moveSpeed * Time.deltaTime);
                }
                return NodeState.Running;
            }
            else
            {
                return NodeState.Success;
            }
        }

        public override void OnAbort()
        {
            if (usingForce)
            {
                _context.character.MovementAgent.moveSpeed = previousSpeed;
            }
            _context.character.MovementAgent.SetDestination(_context.transform.position);
        }

        public override void OnStop()
        {
            if (usingForce)
            {
                _context.character.MovementAgent.moveSpeed = previousSpeed;
            }

           
            _context.character.MovementAgent.SetDestination(_context.transform.position);
        }
     
    }
}
