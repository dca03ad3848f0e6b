/*
 * Wraps a delegate given at construction so a tree can run arbitrary code with the context and
 * blackboard, reporting success once it returns.
 */
using System;
using BHTree;
using UnityEngine;

namespace BHTree
{
    public class ExecuteCustomFunc : ActionNode
    {
        Action<Context, BlackBoard> func2Run;

        public ExecuteCustomFunc(Action<Context, BlackBoard> func)
        {
            this.func2Run = func;
        }

        public override NodeState OnUpdate()
        {

            func2Run(_context, _blackBoard);
            return NodeState.Success;
        }
    }
}
