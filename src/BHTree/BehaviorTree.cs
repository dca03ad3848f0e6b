using UnityEngine;

namespace BHTree
{
    /// <summary>
    /// Ticks its root once per Update and starts it again on the next Update after it ends.
    /// </summary>
    public class BehaviorTree
    {
        Node root;
        BlackBoard blackBoard = new BlackBoard();

        public BehaviorTree(GameObject owner, Node root)
        {
            this.root = root;
            if (root != null)
            {
                root.setBlackBoard(blackBoard);
                root.setContext(Context.CreateFromGameObject(owner));
            }
        }

        public void Update()
        {
            root?.Tick();
        }

        public void Interrupt()
        {
            root?.Abort();
        }

        public void setBlackBoardData(string key, object value)
        {
            blackBoard.SetData(key, value);
        }
    }
}
