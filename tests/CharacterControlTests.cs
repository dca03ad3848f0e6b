/*
 * Drives the built fight scene with simulated input and checks movement, dashing, casting and
 * swapping. It also checks MovementAgent arrival, Spin under timeScale 0, PoolManager reuse, and a
 * DataCrossScene that survives a scene load. Each test resets the engine and collects log lines so
 * it can check for sounds and errors. Time only moves through Engine.Step, one frame at a time,
 * and Engine.Run, which runs for a number of simulated seconds, so every distance and cooldown
 * check is tied to simulated frames.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// Shares the "Engine" collection with the behaviour-tree tests, so the two classes never touch the
/// static engine at the same time.
/// </summary>
[Collection("Engine")]
public class CharacterControlTests
{
    /// <summary>
    /// Counts OnEnable calls, to show whether a pooled copy was enabled again when it was reused.
    /// </summary>
    class EnableCounter : MonoBehaviour
    {
        public int Enables;

        void OnEnable()
        {
            Enables++;
        }
    }

    readonly List<string> log = new List<string>();

    public CharacterControlTests()
    {
        TestUtil.ResetEngine();
        Engine.LogHandler = log.Add;
    }

    // The fight scene as the start builds it, with the default party; returns the active slime.
    static Character StartFight()
    {
        Engine.SceneBuilder = Scenes.Build;
        // Loads the scene at once, and then one frame runs before the character list is read.
        Engine.LoadSceneNow(1);
        Engine.Step();
        return CharacterManager.Instance.Characters[0];
    }

    static void Steps(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Step();
        }
    }

    [Fact]
    public void InputMovesTheSlimeAndReleaseStopsIt()
    {
        Character slime = StartFight();
        Vector3 start = slime.transform.position;
        Input.SetKey(KeyCode.D, true);
        // With D held for 60 frames the slime must move right by 3 to 6 units, and its animator
        // reports horizontal = 1.
        Steps(60);
        Assert.InRange(slime.transform.position.x - start.x, 3f, 6f);
        Assert.Equal(1f, slime.Animator.GetFloat("horizontal"));

        Input.SetKey(KeyCode.D, false);
        // Two frames after release are allowed for stopping; from then on the position must not
        // change at all over 30 frames.
        Steps(2);
        Vector3 stopped = slime.transform.position;
        Steps(30);
        Assert.Equal(stopped, slime.transform.position);
    }

    [Fact]
    public void DashSpendsSPAndIsRefusedWhenSPIsShort()
    {
        Character slime = StartFight();
        SPBar.Instance.SP = 20;
        Vector3 start = slime.transform.position;
        Input.SetKey(KeyCode.LeftShift, true);
        // 20 SP is too little: no dash sound is logged and the slime does not move.
        Steps(20);
        Assert.DoesNotContain(log, l => l.Contains("CharacterDash"));
        Assert.Equal(start, slime.transform.position);

        Input.SetKey(KeyCode.LeftShift, false);
        SPBar.Instance.SP = 200;
        Input.SetAxis("Vertical", 1);
        Input.SetKey(KeyCode.LeftShift, true);
        Steps(2);
        Assert.Contains("[Audio] CharacterDash", log);
        // SP falls from 200 to 150, so this dash costs 50.
        Assert.Equal(150f, SPBar.Instance.SP);
        Steps(15);
        // Vertical = 1 sets the direction, and the dash carries the slime more than 4 units up
        // within 15 frames.
        Assert.True(slime.transform.position.y - start.y > 4f);
    }

    [Fact]
    public void CastIsRefusedWhileCoolingAndHoldsOffSwaps()
    {
        Character slime = StartFight();
        CharacterManager manager = CharacterManager.Instance;
        Ability skill = slime.AbilityManager.GetAbilityByKind(AbilityKind.ElementalSkill);
        // Starting the cooldown by hand makes the first E press arrive while the skill is cooling.
        skill.RecordCastTime();
        float remain = skill.CoolDownRemain;
        Input.SetKey(KeyCode.E, true);
        Steps(2);
        Assert.True(manager.CharacterStateFree);
        // The refused press changes nothing: the cooldown has dropped by exactly two frames of
        // 1/60 s each, within 3 decimal places.
        Assert.Equal(remain - 2 / 60f, skill.CoolDownRemain, 3);

        Input.SetKey(KeyCode.E, false);
        // Running the full cooldown frees the skill, so the next press casts; IsCoolingDown is
        // true again after the cast.
        Engine.Run(skill.AbilityInfo.coolDown);
        Input.SetKey(KeyCode.E, true);
        Steps(2);
        Assert.False(manager.CharacterStateFree);
        Assert.True(skill.IsCoolingDown);

        // A swap is asked for twice during the cast, by the 2 key and by pressing character button
        // 1.
        Input.SetKey(KeyCode.Alpha2, true);
        ((IPointerDownHandler)UIManager.Instance.CharacterButtons[1]).OnPointerDown(new PointerEventData());
        Steps(2);
        // Two frames later the cast still holds, so the active index stays 0.
        Assert.Equal(0, manager.NowActiveCharacterIndex);

        Engine.Run(3);
        Assert.True(manager.CharacterStateFree);
        // After 3 s the cast has ended and the swap to index 1 has taken place.
        Assert.Equal(1, manager.NowActiveCharacterIndex);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AgentStopsAtItsDestination(bool usingForce)
    {
        GameObject go = new GameObject("Mover");
        Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
        rb.drag = 8;
        MovementAgent agent = go.AddComponent<MovementAgent>();
        agent.UsingForce = usingForce;
        // Speed is set per mode: 40 when the agent pushes with force, 5 when it sets the movement
        // directly; drag 8 applies in both.
        agent.moveSpeed = usingForce ? 40 : 5;
        agent.SetDestination(new Vector3(3, 0, 0));
        Engine.Run(0.3f);
        // After 0.3 s the mover is on its way but not yet near x = 3.
        Assert.InRange(go.transform.position.x, 0.5f, 2.8f);
        Engine.Run(2);
        Assert.InRange(go.transform.position.x, 2.8f, 3.1f);
        // Arriving leaves it within 0.2 of x = 3 with velocity exactly zero, not just small.
        Assert.Equal(0f, rb.velocity.magnitude);

        rb.velocity = new Vector2(5, 0);
        agent.SetDestination(go.transform.position);
        // Setting the destination to where it already stands zeroes the velocity at once, with no
        // frame in between.
        Assert.Equal(0f, rb.velocity.magnitude);
    }

    [Fact]
    public void SpinTurnsByScaledTime()
    {
        Spin spin = new GameObject("Spin").AddComponent<Spin>();
        spin.localAxis = new Vector3(0, 0, 1);
        // One normal frame turns it, which gives the rotation to compare with.
        Steps(1);
        Quaternion turned = spin.transform.rotation;
        Time.timeScale = 0;
        Steps(30);
        Time.timeScale = 1;
        // With timeScale 0 the 30 frames add no turn.
        Assert.Equal(turned, spin.transform.rotation);
    }

    [Fact]
    public void PoolReusesAReleasedCopyAndSkipsDestroyedOnes()
    {
        GameObject prefab = new GameObject("Bullet");
        prefab.AddComponent<EnableCounter>();
        GameObject first = PoolManager.SpawnObject(prefab, Vector3.zero, Quaternion.identity);
        // The enable count after the first spawn is kept, because the copy may already have been
        // enabled while it was set up.
        int enables = first.GetComponent<EnableCounter>().Enables;
        PoolManager.ReleaseObject(first);
        Assert.False(first.activeSelf);

        GameObject again = PoolManager.SpawnObject(prefab, new Vector3(4, 2, 0), Quaternion.identity);
        // Spawning the same prefab again hands back the released copy, enabled once more and moved
        // to the new position.
        Assert.Same(first, again);
        Assert.True(again.activeSelf);
        Assert.Equal(enables + 1, again.GetComponent<EnableCounter>().Enables);
        Assert.Equal(new Vector3(4, 2, 0), again.transform.position);
        // While that copy is in use, another spawn makes a new one.
        Assert.NotSame(again, PoolManager.SpawnObject(prefab, Vector3.zero, Quaternion.identity));

        PoolManager.ReleaseObject(again);
        Object.Destroy(again);
        Engine.Step();
        // The step runs a frame after Destroy; the spawn must still return a live object, not the
        // released copy that was destroyed.
        Assert.True(PoolManager.SpawnObject(prefab, Vector3.zero, Quaternion.identity) != null);
    }

    [Fact]
    public void DataCrossSceneOutlivesASceneLoad()
    {
        Engine.SceneBuilder = Scenes.Build;
        Singleton<DataCrossScene>.Instance.level = LevelDirector.Level.Xiangling;
        Engine.LoadSceneNow(3);
        // The instance made before the load is still found after scene 3 loads, and its level is
        // unchanged.
        Assert.Equal(LevelDirector.Level.Xiangling, Object.FindObjectOfType<DataCrossScene>().level);
    }
}
