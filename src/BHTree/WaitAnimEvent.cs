/*
 * Subscribes to the owner's receiver on start and sets a flag when a matching name arrives. It
 * unsubscribes on stop or abort, so a node that has ended leaves no listener behind.
 */
using UnityEngine;

namespace BHTree
{
    /// <summary>
    /// Runs until the character's AnimationEventReceiver reports an animation event of this name.
    /// </summary>
    public class WaitAnimEvent : ActionNode
    {
        string eventName;
        AnimationEventReceiver receiver;
        bool received;

        public WaitAnimEvent(string eventName)
        {
            this.eventName = eventName;
        }

        public override void OnStart()
        {
            // Reset on every run, so an event from an earlier run cannot end this one.
            received = false;
            receiver = _context.gameObject.GetComponent<AnimationEventReceiver>();
            // With no receiver nothing subscribes, and OnUpdate fails on its first tick.
            if (receiver == null)
            {
                Debug.LogError($"WaitAnimEvent {eventName} AnimationEventReceiver==null");
                return;
            }
            receiver.OnAnimationEvent.AddListener(OnAnimationEvent);
        }

        public override NodeState OnUpdate()
        {
            if (receiver == null)
            {
                return NodeState.Failure;
            }
            return received ? NodeState.Success : NodeState.Running;
        }

        public override void OnStop()
        {
            StopListening();
        }

        public override void OnAbort()
        {
            StopListening();
        }

        void OnAnimationEvent(string name)
        {
            // Other names are ignored, and an event sent before OnStart is missed.
            if (name == eventName)
            {
                received = true;
            }
        }

        void StopListening()
        {
            if (receiver != null)
            {
                receiver.OnAnimationEvent.RemoveListener(OnAnimationEvent);
            }
        }
    }
}
