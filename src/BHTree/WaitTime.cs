using UnityEngine;

namespace BHTree
{
    /// <summary>
    /// Succeeds once the given seconds of scaled time have passed since its first tick.
    /// </summary>
    public class WaitTime : ActionNode
    {
        float seconds;
        float elapsed;

        public WaitTime(float seconds)
        {
            this.seconds = seconds;
        }

        public override void OnStart()
        {
            elapsed = 0;
        }

        public override NodeState OnUpdate()
        {
            if (elapsed >= seconds)
            {
                return NodeState.Success;
            }
            elapsed += Time.deltaTime;
            return NodeState.Running;
        }
    }
}
