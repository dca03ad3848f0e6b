/*
 * Instantiates the prefab given at construction as a child of the character's transform on each
 * update, then succeeds.
 */
using UnityEngine;
namespace BHTree
{
    public class GenerateGameObject : ActionNode
    {
        GameObject prefab;
        public GenerateGameObject(GameObject go)
        {
            prefab = go;
        }

        public override NodeState OnUpdate()
        {
            GameObject.Instantiate(prefab, _context.transform);
            return NodeState.Success;
        }

    
    }
}
