/*
 * Looks up a target with CommonTool.FindCloestEnemy, passing 100, for characters in the Player or
 * Enemy camp and stores the result on the blackboard under cloestEnemy, where FaceToEnemy and
 * ShootProjectile read it.
 */
using UnityEngine;
using Camp = Character.Camp;

namespace BHTree
{
    public class LocateCloestEnemy : ActionNode
    {
        public LocateCloestEnemy()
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
            Character targetCharacter;
            if (_context.character.CharacterInfo.camp == Camp.Player)
            {
                targetCharacter = CommonTool.FindCloestEnemy(_context.character, 100f);
            }
            else if (_context.character.CharacterInfo.camp == Camp.Enemy)
            {
                targetCharacter = CommonTool.FindCloestEnemy(_context.character, 100f);
            }
            else
            {
                // Any other camp logs an error and fails, leaving the blackboard entry untouched.
                Debug.LogError("_context.character.CharacterInfo.camp not set camp");
                return NodeState.Failure;
            }
            // Whatever the lookup returns, null included, replaces the earlier entry.
            _blackBoard.SetData("cloestEnemy", targetCharacter);
            return NodeState.Success;
        }

        public override void OnAbort()
        {
        }
    }
}
