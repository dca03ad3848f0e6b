/*
 * Behaviour-tree action that chases the closest enemy found within a search range of 100, steering
 * a MovementAgent toward it each frame and feeding the normalized offset to the animator. OnStart
 * caches the agent, triggers the run animation, picks the target and arms a 1.5-second timeout.
 * OnUpdate reports Success when the timeout expires, when no target exists, or when the target is
 * within 3 units. OnStop and OnAbort both set the agent's destination to its current position so
 * it halts.
 */
using UnityEngine;
using BHTree;

public class A_MoveTo : ActionNode
{
    private float timeOut = 1.5f;

    private Vector2 _destination;
    private MovementAgent _movementAgent;
    private Transform target;
    private float timer;

    public override void OnAbort()
    {
        _movementAgent.SetDestination(_context.transform.position);
    }

    public override void OnStart()
    {
        if (_movementAgent == null)
        {
            _movementAgent = _context.gameObject.GetComponent<MovementAgent>();
        }
        CommonTool.SetOnlyTrigger(_context.animator, "Run");
        target = CommonTool.FindCloestEnemy(_context.character, 100)?.transform;
        // The timer is re-armed on every start, so each run of this node chases for at most
        // timeOut seconds.
        timer = timeOut;
    }

    public override void OnStop()
    {
        _movementAgent.SetDestination(_context.transform.position);
    }

    public override NodeState OnUpdate()
    {
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            timer = 0;
            return NodeState.Success;
        }
        if (target == null)
        {
            Debug.LogWarning("A_MoveTo target null");
            return NodeState.Success;
        }
        Vector3 vec = target.transform.position - _context.transform.position;
        // A target beyond 50 units triggers a fresh search. vec is not recomputed afterwards, so
        // this frame's animator values and the 3-unit check still use the previous offset.
        if (vec.magnitude > 50)
        {
            target = CommonTool.FindCloestEnemy(_context.character, 100)?.transform;
            if (target == null)
            {
                return NodeState.Success;
            }
        }
        _destination = new Vector2(target.transform.position.x, target.transform.position.y);
        _movementAgent.SetDestination(_destination);
        _context.animator.SetFloat("horizontal", vec.normalized.x);
        _context.animator.SetFloat("vertical", vec.normalized.y);
        if (vec.magnitude < 3)
        {
            return NodeState.Success;
        }

        return NodeState.Running;
    }
}
