/*
 * Spawns the current ability's pfAbilityObject prefab as a child of the character and hands it the
 * ability through Setup; the ability is read from the blackboard in OnStart.
 */
using UnityEngine;

namespace BHTree
{
    public class GenerateAbilityObject : ActionNode
    {
        Ability ability;

        public override void OnStart()
        {
            ability = _blackBoard.GetData("ability") as Ability;
        }

        public override BHTree.Node.NodeState OnUpdate()
        {
            GameObject go = GameObject.Instantiate(ability.AbilityInfo.pfAbilityObject, _context.transform);
            AbilityObject abj = go.GetComponent<AbilityObject>();
            abj.Setup(ability);

            return NodeState.Success;
        }
    }
}
