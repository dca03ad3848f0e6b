/*
 * Places and enables the current ability's hitbox according to the facing held in the animator's
 * horizontal and vertical parameters; the ability is read from the blackboard once and cached.
 */
using UnityEngine;
namespace BHTree
{
    public class EnableHitbox : ActionNode
    {
        Ability ab;

        public override void OnStart()
        {
            if (ab == null)
            {
                ab = _blackBoard.GetData("ability") as Ability;
            }
        }

        public override NodeState OnUpdate()
        {
            if (ab.HitBox == null)
            {
                Debug.LogError("ab.HitBox==null");
                return NodeState.Failure;
            }
            float x = _context.animator.GetFloat("horizontal");
            float y = _context.animator.GetFloat("vertical");
            int index = 0;
            // The larger axis picks the entry: horizontal gives 3 for x >= 0 and 2 otherwise,
            // vertical gives 0 for y >= 0 and 1 otherwise; e.g. x = -0.8, y = 0.5 gives 2.
            if (Mathf.Abs(x) >= Mathf.Abs(y))
                if (x >= 0)
                    index = 3;
                else
                    index = 2;
            else if (y >= 0)
                index = 0;
            else
                index = 1;
            // x and y become the local position, z the rotation about the z axis.
            var pos = ab.AbilityInfo.hitboxPosition[index];
            ab.HitBox.transform.localPosition = new Vector3(pos.x, pos.y, 0);
            ab.HitBox.transform.localEulerAngles = new Vector3(0, 0, pos.z);
            ab.HitBox.enableHitbox();
            return NodeState.Success;
        }
    }
}
