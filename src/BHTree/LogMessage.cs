/*
 * Writes the message fixed at construction to the Unity console each time the node updates, then
 * reports success.
 */
using UnityEngine;
namespace BHTree
{
    public class LogMessage : ActionNode
    {
        private string _message;

        public LogMessage(string message)
        {
            _message = message;
        }

        public override void OnStart()
        {
        }

        public override void OnStop()
        {
        }

        public override NodeState OnUpdate()
        {
            Debug.Log(_message);
            return NodeState.Success;
        }
    }
}
