/*
 * Puts every test in one Engine collection with parallelization disabled, since all tests share
 * the static Engine.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

[CollectionDefinition("Engine")]
public class EngineCollection
{
}

public static class TestUtil
{
    public static void ResetEngine()
    {
        Engine.Reset();
    }
}
