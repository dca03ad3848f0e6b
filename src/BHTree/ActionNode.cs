/*
 * Marks behaviour tree leaves; it adds nothing to Node.
 */
namespace BHTree
{
    public abstract class ActionNode : Node
    {
    }
}
