/*
 * Fires the animator trigger named at construction through CommonTool.SetOnlyTrigger and succeeds
 * at once, without waiting for the animation.
 */
using UnityEngine;
namespace BHTree
{
    public class PlayAnim : ActionNode
    {
        string _anim = "";
        public PlayAnim(string anim)
        {
            this._anim = anim;
        }

        public override NodeState OnUpdate()
        {
            CommonTool.SetOnlyTrigger(_context.animator, _anim);

            return NodeState.Success;
        }
    }
}
