/*
 * Checks the behaviour-tree nodes by ticking them directly and reading what they report. Probe and
 * Record are fake leaves: Probe counts its lifecycle calls and ends on a chosen tick, and Record
 * notes an ability ID. The first tests cover the composites, Repeat and the random selectors, with
 * every tick in the same frame. The later tests advance the simulated clock with Engine.Step or
 * Engine.Run to cover waits, animation events and the boss trees built by BehaviorTreeFactory, and
 * finish with one full slime jump. Each test starts from a reset engine and collects log lines so
 * it can check for errors and exceptions.
 */
using System.Collections.Generic;
using System.Linq;
using BHTree;
using UnityEngine;
using Xunit;
using NodeState = BHTree.Node.NodeState;

/// <summary>
/// xUnit runs test classes in the same collection one at a time, and these tests share the static
/// Engine state (clock, log handler, scene), so they must not run in parallel.
/// </summary>
[Collection("Engine")]
public class BehaviourTreeTests : System.IDisposable
{
    // Ends with its result on the n-th tick of a run and counts its calls.
    class Probe : ActionNode
    {
        /// <summary>
        /// Counters that the asserts read: OnStart, OnUpdate, OnStop and OnAbort calls over all
        /// runs.
        /// </summary>
        public int Starts, Updates, Stops, Aborts;
        readonly NodeState result;
        readonly int ticks;
        int left;

        public Probe(NodeState result, int ticks = 1)
        {
            this.result = result;
            this.ticks = ticks;
        }

        public override void OnStart() { Starts++; left = ticks; }
        /// <summary>
        /// Counts down before comparing, so ticks = 1 ends on the first update, and ticks = 3 gives
        /// Running, Running, then the result; OnStart resets the count, so the same instance can
        /// run again.
        /// </summary>
        public override NodeState OnUpdate() { Updates++; return --left > 0 ? NodeState.Running : result; }
        public override void OnStop() { Stops++; }
        public override void OnAbort() { Aborts++; }
    }

    // Stands for an ability tree: notes the cast ID and succeeds.
    class Record : ActionNode
    {
        /// <summary>
        /// Keeps no state between runs, so one instance can stand for an ability that is cast many
        /// times.
        /// </summary>
        readonly int id;
        readonly List<int> casts;

        public Record(int id, List<int> casts)
        {
            this.id = id;
            this.casts = casts;
        }

        public override NodeState OnUpdate() { casts.Add(id); return NodeState.Success; }
    }

    readonly List<string> log = new List<string>();
    /// <summary>
    /// Field initializers run before the constructor body, so this keeps the handler that was in
    /// place before the test replaced it.
    /// </summary>
    readonly System.Action<string> previousLogHandler = Engine.LogHandler;

    public BehaviourTreeTests()
    {
        TestUtil.ResetEngine();
        // Every engine message goes into log, so tests can look for lines starting "[Error]" or
        // "[Exception]".
        Engine.LogHandler = log.Add;
    }

    public void Dispose()
    {
        // Puts the earlier handler back, so later tests in the collection do not keep writing into
        // this test's list.
        Engine.LogHandler = previousLogHandler;
    }

    /// <summary>
    /// Adds the children in the order given and returns the node as its own type, so callers can
    /// keep it as a Sequence or Parallel.
    /// </summary>
    static T Composite<T>(T node, params Node[] children) where T : CompositeNode
    {
        foreach (Node child in children)
        {
            node.addChild(child);
        }
        return node;
    }

    static List<NodeState> TickTimes(Node node, int times)
    {
        // ToList runs the lazy Select at once, giving exactly `times` ticks with no Engine.Step
        // between them, all in one frame.
        return Enumerable.Range(0, times).Select(_ => node.Tick()).ToList();
    }

    [Fact]
    public void SequenceStopsAtFirstFailureAndSelectorAtFirstSuccess()
    {
        Probe ok = new Probe(NodeState.Success), fail = new Probe(NodeState.Failure), after = new Probe(NodeState.Success);
        Assert.Equal(NodeState.Failure, Composite(new Sequence(), ok, fail, after).Tick());
        // Sequence: ok succeeds, fail fails, so the sequence fails and after is never started.
        Assert.Equal((1, 1, 0), (ok.Stops, fail.Stops, after.Starts));

        Assert.Equal(NodeState.Success, Composite(new Selector(), fail, ok, after).Tick());
        // Selector: fail fails, ok succeeds, and after is still never started; each stop count is
        // now 2.
        Assert.Equal((2, 2, 0), (ok.Stops, fail.Stops, after.Starts));
        Assert.Equal(NodeState.Failure, Composite(new Selector(), fail, fail).Tick());

        // The same instance twice in one sequence runs twice; each run takes its two ticks.
        Probe twice = new Probe(NodeState.Success, 2);
        Sequence seq = Composite(new Sequence(), twice, twice);
        // Three ticks hold four updates, so the sequence starts its next child in the same tick
        // the previous one ended: tick 2 ends the first run and begins the second.
        Assert.Equal(new[] { NodeState.Running, NodeState.Running, NodeState.Success }, TickTimes(seq, 3));
        Assert.Equal((2, 2), (twice.Starts, twice.Stops));
    }

    [Fact]
    public void ParallelEndsWhenAllChildrenHaveEnded()
    {
        Probe quick = new Probe(NodeState.Success), slow = new Probe(NodeState.Success, 3);
        Parallel par = Composite(new Parallel(), quick, slow);
        Assert.Equal(new[] { NodeState.Running, NodeState.Running, NodeState.Success }, TickTimes(par, 3));
        // Once quick has ended it is not updated again while slow keeps running.
        Assert.Equal((1, 3), (quick.Updates, slow.Updates));

        Parallel failing = Composite(new Parallel(), new Probe(NodeState.Failure), new Probe(NodeState.Success, 2));
        // The failure on tick 1 does not end the parallel; it waits for the other child and then
        // reports Failure on tick 2.
        Assert.Equal(new[] { NodeState.Running, NodeState.Failure }, TickTimes(failing, 2));
    }

    [Fact]
    public void RepeatRunsItsChildNTimesAcrossTicks()
    {
        Probe child = new Probe(NodeState.Success, 2);
        Repeat repeat = new Repeat(child, 3);
        List<NodeState> expected = new List<NodeState> { NodeState.Running, NodeState.Running, NodeState.Running, NodeState.Success };
        // With a two-tick child and a count of 3, each new run starts in the tick the last run
        // ended, so 3 runs take 4 ticks: Running, Running, Running, Success.
        Assert.Equal(expected, TickTimes(repeat, 4));
        Assert.Equal((3, 3), (child.Starts, child.Stops));
        // A new run counts from zero again.
        Assert.Equal(expected, TickTimes(repeat, 4));

        // Failed runs count too: three back to back in one tick.
        Probe fail = new Probe(NodeState.Failure);
        // Repeat reports Success even though every run failed.
        Assert.Equal(NodeState.Success, new Repeat(fail, 3).Tick());
        Assert.Equal(3, fail.Updates);
    }

    [Fact]
    public void RandomSelectorsPickOneChildPerRunInProportionToWeight()
    {
        // A fixed seed makes the draws repeatable, so the ranges below do not flake.
        Random.InitState(7);
        Probe[] probes = { new Probe(NodeState.Success), new Probe(NodeState.Success), new Probe(NodeState.Failure) };
        WeightedRandomSelector weighted = new WeightedRandomSelector();
        weighted.addChild(probes[0], 30);
        weighted.addChild(probes[1], 20);
        weighted.addChild(probes[2], 10);
        int failures = TickTimes(weighted, 6000).Count(s => s == NodeState.Failure);
        // Weights 30, 20 and 10 out of 60 give an expected 3000, 2000 and 1000 picks out of 6000;
        // the asserts allow 150 either way.
        Assert.InRange(probes[0].Starts, 2850, 3150);
        Assert.InRange(probes[1].Starts, 1850, 2150);
        // Only the third child fails, so every failing tick is one in which neither of the first
        // two was started.
        Assert.Equal(6000 - probes[0].Starts - probes[1].Starts, failures);

        Probe[] even = { new Probe(NodeState.Success), new Probe(NodeState.Success), new Probe(NodeState.Success) };
        TickTimes(Composite(new RandomSelector(), even), 3000);
        // One start per tick in total means each run picks exactly one child; equal chances give
        // about 1000 each, with 100 either way allowed.
        Assert.Equal(3000, even.Sum(p => p.Starts));
        Assert.All(even, p => Assert.InRange(p.Starts, 900, 1100));
    }

    [Fact]
    public void InterruptAbortsTheRunSoFarAndTheTreeStartsAgain()
    {
        Probe done = new Probe(NodeState.Success), running = new Probe(NodeState.Success, 5);
        Probe finished = new Probe(NodeState.Success), later = new Probe(NodeState.Success);
        Sequence root = Composite(new Sequence(), done, Composite(new Parallel(), running, finished), later);
        BehaviorTree tree = new BehaviorTree(new GameObject("Owner"), root);

        // Tick 1: done succeeds, then in the parallel finished succeeds while running keeps
        // running.
        tree.Update();
        tree.Interrupt();
        // The abort reaches done and the still-running child, but not the finished child inside
        // the parallel or the child never reached.
        Assert.Equal((1, 1, 0, 0), (done.Aborts, running.Aborts, finished.Aborts, later.Aborts));
        // Aborting does not call OnStop.
        Assert.Equal(0, running.Stops);

        // The tree starts from its first child again, and again after a run ends.
        tree.Update();
        // Ticks: the update above is tick 1 of running's second run, the loop's first four updates
        // end it on tick 5 and run later in that tick, and the fifth starts a new run, giving done
        // its third start.
        Assert.Equal((2, 2), (done.Starts, running.Starts));
        for (int i = 0; i < 5; i++)
        {
            tree.Update();
        }
        Assert.Equal((3, 1), (done.Starts, later.Stops));
    }

    [Fact]
    public void WaitTimeCountsScaledTime()
    {
        Assert.Equal(NodeState.Success, new WaitTime(0).Tick());

        WaitTime wait = new WaitTime(0.5f);
        // One step and then one tick, so every tick sees one more frame of simulated time.
        NodeState Frame()
        {
            Engine.Step();
            return wait.Tick();
        }
        Assert.All(Enumerable.Range(0, 20).Select(_ => Frame()), s => Assert.Equal(NodeState.Running, s));
        Time.timeScale = 0;
        // While timeScale is 0, the 100 frames add no scaled time to the wait.
        Assert.All(Enumerable.Range(0, 100).Select(_ => Frame()), s => Assert.Equal(NodeState.Running, s));
        Time.timeScale = 1;
        // 20 frames of 1/60 s are counted, so 10 more end the wait.
        int frames = 1;
        // frames counts the call that ends the wait too, so a value of n means the wait ended on
        // the n-th frame after time resumed.
        while (Frame() == NodeState.Running)
        {
            frames++;
        }
        Assert.InRange(frames, 11, 12);
    }

    [Fact]
    public void WaitAnimEventEndsOnItsEventAndFailsWithoutReceiver()
    {
        GameObject go = new GameObject("Slime");
        AnimationEventReceiver receiver = go.AddComponent<AnimationEventReceiver>();
        WaitAnimEvent wait = new WaitAnimEvent("Shoot");
        wait.setContext(Context.CreateFromGameObject(go));
        Assert.Equal(NodeState.Running, wait.Tick());
        receiver.AnimEvent("HitboxOn");
        // An event with a different name leaves the wait running.
        Assert.Equal(NodeState.Running, wait.Tick());
        receiver.AnimEvent("Shoot");
        Assert.Equal(NodeState.Success, wait.Tick());
        // An event from before the run started does not count.
        Assert.Equal(NodeState.Running, wait.Tick());

        WaitAnimEvent lone = new WaitAnimEvent("Shoot");
        lone.setContext(Context.CreateFromGameObject(new GameObject("NoReceiver")));
        // With no AnimationEventReceiver on the object, the node fails at once and logs an error
        // instead of waiting forever.
        Assert.Equal(NodeState.Failure, lone.Tick());
        Assert.Contains(log, l => l.StartsWith("[Error] WaitAnimEvent"));
    }

    static Character Boss(string behaviorTree, int bossState, List<int> casts)
    {
        // The same string names the object and the data's behaviorTree field that the character is
        // built with.
        GameObject go = new GameObject(behaviorTree);
        Character boss = go.AddComponent<Character>();
        boss.CharacterDataSO = new CharacterDataSO { behaviorTree = behaviorTree };
        AbilityManager manager = go.AddComponent<AbilityManager>();
        // Any ability with an ID from 13 to 41 that the tree casts runs a Record, so a cast only
        // adds its ID to casts.
        for (int id = 13; id <= 41; id++)
        {
            Ability ability = new Ability { AbilityInfo = new AbilityInfo { abilityID = id } };
            ability.AbilityTreeRoot = Composite(new Sequence(), new Record(id, casts));
            manager.RegisterAbility(ability);
        }
        boss.BehaviorTree = BehaviorTreeFactory.CreateBHTreeByCharacter(boss);
        // The phase is read from the blackboard key "BossState".
        boss.BehaviorTree.setBlackBoardData("BossState", bossState);
        return boss;
    }

    /// <summary>
    /// Each row gives the tree, the phase, the simulated seconds to run, and the exact ability IDs
    /// that must have been cast by then, in order.
    /// </summary>
    [Theory]
    [InlineData("Xiangling", 3, 0.1f, new[] { 17 })]
    [InlineData("Xiangling", 1, 1.4f, new int[0])]
    [InlineData("Zhongli", 2, 1f, new[] { 29 })]
    [InlineData("Zhongli", 1, 1f, new int[0])]
    [InlineData("Zhongli", 3, 1.9f, new int[0])]
    public void BossTreesRunThePhaseOnTheBlackboard(string tree, int bossState, float seconds, int[] expected)
    {
        List<int> casts = new List<int>();
        Boss(tree, bossState, casts);
        Engine.Run(seconds);
        Assert.Equal(expected, casts);
        // A tree that throws would log "[Exception]" lines even if the casts matched.
        Assert.DoesNotContain(log, l => l.StartsWith("[Exception]"));
    }

    [Fact]
    public void BossTreeTakesTheNewPhaseWhenItsRunEnds()
    {
        List<int> casts = new List<int>();
        Character boss = Boss("Zhongli", 3, casts);
        Engine.Run(1.5f);
        // The phase changes while the phase-3 run is still under way, and the running branch is
        // not interrupted.
        boss.BehaviorTree.setBlackBoardData("BossState", 2);
        // The fallback wait of 2 s ends, then the TwoStar branch casts 29 after its 0.8 s wait.
        Engine.Run(1.2f);
        // After 1.5 + 1.2 = 2.7 s, the fallback ends at 2 s and its 0.8 s wait would end at 2.8 s,
        // so nothing has been cast yet; 0.2 s more passes 2.8 s.
        Assert.Empty(casts);
        Engine.Run(0.2f);
        Assert.Equal(new[] { 29 }, casts);
    }

    static Character Fighter(string tag, int camp, Vector3 position)
    {
        GameObject go = new GameObject(tag);
        go.tag = tag;
        go.transform.position = position;
        go.AddComponent<Animator>();
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<CapsuleCollider2D>();
        Character character = go.AddComponent<Character>();
        // A full 1000 HP makes damage show as an exact drop; camp 0 for the slime and 1 for
        // enemies decides who is hit.
        character.CharacterInfo = new CharacterInfo { maxHP = 1000f, HP = 1000f, camp = camp };
        character.MovementAgent = go.AddComponent<MovementAgent>();
        return character;
    }

    [Fact]
    public void SlimeJumpLandsAtTheNearestEnemyAndHitsWhatIsAround()
    {
        new GameObject("PopupManager").AddComponent<PopupManager>();
        Character slime = Fighter("Player", 0, Vector3.zero);
        Character near = Fighter("Enemy", 1, new Vector3(3, 0, 0));
        Character beside = Fighter("Enemy", 1, new Vector3(4, 1, 0));
        Character far = Fighter("Enemy", 1, new Vector3(-20, 0, 0));
        BlackBoard blackBoard = new BlackBoard();
        // One hit of 100 damage.
        blackBoard.SetData("ability", new Ability { Owner = slime, AbilityInfo = new AbilityInfo { animName = "Q", damage = new[] { 100f }, forceLevel = -1 } });
        SlimeJumpAtt jump = new SlimeJumpAtt();
        jump.setBlackBoard(blackBoard);
        jump.setContext(Context.CreateFromGameObject(slime.gameObject));

        List<NodeState> states = new List<NodeState>();
        do
        {
            Engine.Step();
            states.Add(jump.Tick());
        }
        while (states[states.Count - 1] == NodeState.Running && states.Count < 120);
        Assert.Equal(NodeState.Success, states[states.Count - 1]);
        // Needing more than 10 frames shows that the jump takes time and does not land in one
        // tick.
        Assert.True(states.Count > 10);
        // The nearest enemy is near at distance 3; beside is about 4.12 away and far 20 away.
        Assert.Equal(3f, slime.transform.position.x, 2);
        // The two enemies near the landing point lose 100 HP each, while far and the slime itself
        // keep 1000.
        Assert.Equal(new[] { 900f, 900f, 1000f, 1000f }, new[] { near, beside, far, slime }.Select(c => c.CharacterInfo.HP));
    }
}
