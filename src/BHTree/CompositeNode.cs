/*
 * Base for nodes with ordered children. addChild appends, and abort, context and blackboard calls
 * pass down to every child, so setting them on the root reaches the whole tree.
 */
using System.Collections.Generic;

namespace BHTree
{
    public abstract class CompositeNode : Node
    {
        protected List<Node> children = new List<Node>();

        public void addChild(Node child)
        {
            children.Add(child);
        }

        public override void OnAbort()
        {
            foreach (Node child in children)
            {
                child.Abort();
            }
        }

        /// <summary>
        /// Only children added before this call get the context, so set it after the tree is built.
        /// </summary>
        public override void setContext(Context context)
        {
            base.setContext(context);
            foreach (Node child in children)
            {
                child.setContext(context);
            }
        }

        public override void setBlackBoard(BlackBoard blackBoard)
        {
            base.setBlackBoard(blackBoard);
            foreach (Node child in children)
            {
                child.setBlackBoard(blackBoard);
            }
        }
    }
}
