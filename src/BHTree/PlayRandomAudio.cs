/*
 * Plays one clip picked at random from the array given at construction; a null or empty array
 * plays nothing, and the node succeeds either way.
 */
using UnityEngine;

namespace BHTree
{
    public class PlayRandomAudio : ActionNode
    {
        AudioClip[] audioClips;

        public PlayRandomAudio(AudioClip[] audioClips)
        {
            this.audioClips = audioClips;
        }

        public override BHTree.Node.NodeState OnUpdate()
        {
            if (audioClips != null && audioClips.Length >= 1)
            {
                // The integer Random.Range excludes its maximum, so three clips give an index of
                // 0, 1 or 2.
                int i = Random.Range(0, audioClips.Length);
                AudioManager.Instance.PlaySound(audioClips[i], 1f);
            }

            return NodeState.Success;
        }
    }
}
