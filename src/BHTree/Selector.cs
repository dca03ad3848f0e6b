namespace BHTree
{
    /// <summary>
    /// Tries the children in order and succeeds at the first success. A child that fails lets the
    /// next one start in the same tick.
    /// </summary>
    public class Selector : CompositeNode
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
                if (state != NodeState.Failure)
                {
                    return state;
                }
                current++;
            }
            return NodeState.Failure;
        }
    }
}
