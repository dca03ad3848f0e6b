/*
 * A leaf that calls its condition with the node's context and blackboard and succeeds or fails at
 * once, never returning Running.
 */
using System;

namespace BHTree
{
    public class CheckCondition : ActionNode
    {
        Func<Context, BlackBoard, bool> condition;

        public CheckCondition(Func<Context, BlackBoard, bool> condition)
        {
            this.condition = condition;
        }

        public override NodeState OnUpdate()
        {
            return condition(_context, _blackBoard) ? NodeState.Success : NodeState.Failure;
        }
    }
}
