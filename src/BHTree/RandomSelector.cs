using UnityEngine;

namespace BHTree
{
    /// <summary>
    /// Picks one child at random at the start of each run and ends with it.
    /// </summary>
    public class RandomSelector : CompositeNode
    {
        Node chosen;

        public override void OnStart()
        {
            chosen = children[Random.Range(0, children.Count)];
        }

        public override NodeState OnUpdate()
        {
            return chosen.Tick();
        }
    }
}
