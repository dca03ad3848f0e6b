namespace BHTree
{
    /// <summary>
    /// Runs the children in order and fails at the first failure. A child that ends lets the next
    /// one start in the same tick. An abort also reaches the children that already ran in this run,
    /// so that a step such as ComplexAbilityStart can undo what it set.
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

        public override void OnAbort()
        {
            for (int i = 0; i < current; i++)
            {
                children[i].OnAbort();
            }
            if (current < children.Count)
            {
                children[current].Abort();
            }
        }
    }
}
