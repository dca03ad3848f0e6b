/*
 * Plays the clip given at construction through AudioManager.PlaySound; a null clip is skipped, and
 * the node succeeds in both cases.
 */
using UnityEngine;

namespace BHTree
{
    public class PlayAudio : ActionNode
    {
        AudioClip audioClip;

        public PlayAudio(AudioClip audioClip)
        {
            this.audioClip = audioClip;
        }

        public override Node.NodeState OnUpdate()
        {
            if (audioClip != null)
            {
                AudioManager.Instance.PlaySound(audioClip, 1f);
            }
            return NodeState.Success;
        }
    }
}
