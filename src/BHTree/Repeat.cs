namespace BHTree
{
    /// <summary>
    /// Runs its child the given number of times back to back, whatever each run ends with, then
    /// succeeds.
    /// </summary>
    public class Repeat : CompositeNode
    {
        int times;
        int count;

        public Repeat(Node child, int times)
        {
            addChild(child);
            this.times = times;
        }

        public override void OnStart()
        {
            count = 0;
        }

        public override NodeState OnUpdate()
        {
            while (count < times)
            {
                if (children[0].Tick() == NodeState.Running)
                {
                    return NodeState.Running;
                }
                count++;
            }
            return NodeState.Success;
        }
    }
}
