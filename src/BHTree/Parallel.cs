/*
 * Keeps one state per child, so a child that has finished is not ticked again until OnStart resets
 * the list.
 */
using System.Collections.Generic;

namespace BHTree
{
    /// <summary>
    /// Ticks every unfinished child each tick and ends when all have ended: Success unless one
    /// failed.
    /// </summary>
    public class Parallel : CompositeNode
    {
        List<NodeState> states = new List<NodeState>();

        public override void OnStart()
        {
            // OnStart must run before OnUpdate so there is one entry per child; with no children
            // OnUpdate returns Success at once.
            states.Clear();
            foreach (Node child in children)
            {
                states.Add(NodeState.Running);
            }
        }

        public override NodeState OnUpdate()
        {
            bool running = false;
            for (int i = 0; i < children.Count; i++)
            {
                if (states[i] == NodeState.Running)
                {
                    states[i] = children[i].Tick();
                    running |= states[i] == NodeState.Running;
                }
            }
            if (running)
            {
                return NodeState.Running;
            }
            // Children ending Success, Failure and Success give Failure, but only once the last
            // running child has ended.
            return states.Contains(NodeState.Failure) ? NodeState.Failure : NodeState.Success;
        }
    }
}
