namespace BHTree
{
    /// <summary>
    /// Runs the children in order and fails at the first failure. A child that ends lets the next
    /// one start in the same tick.
    /// </summary>
    public class Sequence : CompositeNode
    {
        int current;

        public override void OnStart()
        {
            current = 0;
        }

        public override NodeState OnUpdate()
        {
            while (current < children.Count)
            {
                NodeState state = children[current].Tick();
                if (state != NodeState.Success)
                {
                    return state;
                }
                current++;
            }
            return NodeState.Success;
        }
    }
}
