/*
 * Asks the game manager to initialise one character by the name given at construction and reports
 * success once that call returns.
 */
using UnityEngine;

namespace BHTree
{
    public class GenerateCharacter : ActionNode
    {
        Ability ability;
        string name;

        public GenerateCharacter(string name)
        {
            this.name = name;
        }

        public override void OnStart()
        {
            ability = _blackBoard.GetData("ability") as Ability;
        }

        public override BHTree.Node.NodeState OnUpdate()
        {
            GameManager.Instance.InitOneCharacter(name);
            return NodeState.Success;
        }
    }
}
