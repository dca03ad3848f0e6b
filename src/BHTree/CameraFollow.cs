/*
 * Behaviour-tree action that tells the game manager to follow the given object's transform, or
 * passes null once that object is gone, and always reports success.
 */
using UnityEngine;

namespace BHTree
{
    public class CameraFollow : ActionNode
    {
        GameObject target;

        public CameraFollow(GameObject go)
        {
            target = go;
        }
        public override NodeState OnUpdate()
        {
            if (target != null)
            {
                GameManager.Instance.CameraFollow(target.transform);
            }
            else
            {
                GameManager.Instance.CameraFollow(null);
            }
            return NodeState.Success;
        }
    }
}
