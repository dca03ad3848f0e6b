namespace BHTree
{
    /// <summary>
    /// Base of every node. Tick runs OnStart on the first tick of a run and OnStop when the run
    /// ends, then the node is ready to run again.
    /// </summary>
    public abstract class Node
    {
        public enum NodeState
        {
            Success,
            Failure,
            Running
        }

        protected Context _context;
        protected BlackBoard _blackBoard;
        bool started;

        public virtual void OnStart()
        {
        }

        public abstract NodeState OnUpdate();

        public virtual void OnStop()
        {
        }

        public virtual void OnAbort()
        {
        }

        public NodeState Tick()
        {
            if (!started)
            {
                started = true;
                OnStart();
            }
            NodeState state = OnUpdate();
            if (state != NodeState.Running)
            {
                started = false;
                OnStop();
            }
            return state;
        }

        /// <summary>
        /// Only a running node is aborted; composites pass it on to their running children.
        /// </summary>
        public void Abort()
        {
            if (!started)
            {
                return;
            }
            started = false;
            OnAbort();
        }

        public virtual void setContext(Context context)
        {
            _context = context;
        }

        public virtual void setBlackBoard(BlackBoard blackBoard)
        {
            _blackBoard = blackBoard;
        }
    }
}
