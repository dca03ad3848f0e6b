// Stand-in holding the UnityEngine.Assertions namespace, which src/ imports but does not use.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
