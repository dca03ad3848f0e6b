/*
 * Forwards each animation event's name to whatever listens on OnAnimationEvent.
 */
using UnityEngine;

public class AnimationEventReceiver : MonoBehaviour
{
    public UnityAnimationEvent OnAnimationEvent = new UnityAnimationEvent();
    public void AnimEvent(string eventName) { OnAnimationEvent.Invoke(eventName); }
}
