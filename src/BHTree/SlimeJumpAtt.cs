using System.Collections.Generic;
using UnityEngine;

namespace BHTree
{
    /// <summary>
    /// Jumps at the nearest enemy (at most jumpDistance away) and, on landing, hits everything
    /// within landRadius through the ability's default callback. Runs until it lands.
    /// </summary>
    public class SlimeJumpAtt : ActionNode
    {
        float jumpTime = 0.6f;
        float jumpHeight = 1.5f;
        float jumpDistance = 6f;
        float landRadius = 2f;

        Ability ability;
        Vector3 startPos;
        Vector3 landPos;
        float timer;

        public override void OnStart()
        {
            ability = _blackBoard.GetData("ability") as Ability;
            startPos = _context.transform.position;
            landPos = startPos;
            Character target = CommonTool.FindCloestEnemy(_context.character, 100f);
            if (target != null)
            {
                landPos = Vector3.MoveTowards(startPos, target.transform.position, jumpDistance);
                Vector2 dir = (target.transform.position - startPos).normalized;
                _context.animator.SetFloat("horizontal", dir.x);
                _context.animator.SetFloat("vertical", dir.y);
            }
            CommonTool.SetOnlyTrigger(_context.animator, ability.AbilityInfo.animName);
            // The agent would pull the body back to its old destination during the jump.
            _context.character.MovementAgent.SetDestination(startPos);
            _context.character.MovementAgent.enabled = false;
            timer = 0;
        }

        public override NodeState OnUpdate()
        {
            timer += Time.deltaTime;
            float t = Mathf.Clamp01(timer / jumpTime);
            // A straight line to the landing point, raised by a parabola that peaks halfway.
            _context.transform.position = startPos + (landPos - startPos) * t + Vector3.up * (4 * jumpHeight * t * (1 - t));
            if (t < 1)
            {
                return NodeState.Running;
            }
            List<Character> hit = new List<Character>();
            foreach (Collider2D collider in Physics2D.OverlapCircleAll(landPos, landRadius))
            {
                Character c = collider.GetComponent<Character>();
                // A character with several colliders is hit once.
                if (c != null && !hit.Contains(c))
                {
                    hit.Add(c);
                    ability.defaultOnHitTargetCallback(collider);
                }
            }
            return NodeState.Success;
        }

        public override void OnStop()
        {
            ReleaseAgent();
        }

        public override void OnAbort()
        {
            ReleaseAgent();
        }

        void ReleaseAgent()
        {
            _context.character.MovementAgent.enabled = true;
            _context.character.MovementAgent.SetDestination(_context.transform.position);
        }
    }
}
