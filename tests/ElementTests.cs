/*
 * Drives the ElementContainer of one hand-built enemy slime and checks attachment, reactions,
 * decay, status effects and the shipped reaction map. Each test gets a fresh engine from the
 * constructor. The constructor also places an AudioManager with no clips and a PopupManager,
 * because reactions play sounds and raise text that PopupTexts later gathers from every
 * TextMeshPro in the scene. The dict field keeps the dictionary AttachmentDict returned at setup,
 * and the tests read element amounts from it after each AttachElement call.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ElementTests
{
    private readonly Character character;
    private readonly Dictionary<ElementType, ElementAttachmentData> dict;

    public ElementTests()
    {
        TestUtil.ResetEngine();
        new GameObject("AudioManager").AddComponent<AudioManager>().SoundAudioClips = new AudioManager.SoundAudioClip[0];
        new GameObject("PopupManager").AddComponent<PopupManager>();

        GameObject go = new GameObject("Slime");
        go.tag = "Enemy";
        go.AddComponent<Animator>();
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<SpriteRenderer>();
        character = go.AddComponent<Character>();
        // A large HP pool keeps damaging reactions from killing the target, so the overload test
        // can subtract an exact figure from 10000.
        character.CharacterInfo = new CharacterInfo { maxHP = 10000f, HP = 10000f, camp = 1 };
        character.MovementAgent = go.AddComponent<MovementAgent>();
        character.ElementContainer = go.AddComponent<ElementContainer>();
        dict = character.ElementContainer.AttachmentDict;
    }

    private List<Reaction> Attach(ElementType type, float amount)
    {
        // Returns every reaction the container produced for this one attach, in the order it
        // produced them.
        return character.ElementContainer.AttachElement(type, amount);
    }

    private static List<string> PopupTexts()
    {
        // Picks up the text of every TextMeshPro alive in the scene, so any reaction popup shown
        // so far appears here.
        return Object.FindObjectsOfType<TextMeshPro>().Select(t => t.text).ToList();
    }

    [Fact]
    public void FreshAttachAddsTheAmountAndSameElementRefreshes()
    {
        var seen = new List<float>();
        // Records the Pyro amount at each change notification; the expected list 2, 2, 4 shows a
        // notification even when a refresh leaves the amount unchanged.
        character.ElementContainer.OnAttachmentDictChanged.AddListener(d => seen.Add(d[ElementType.Pyro].amount));

        var first = Attach(ElementType.Pyro, 2f);
        Assert.IsType<AttachReaction>(Assert.Single(first));
        Assert.Equal(2f, dict[ElementType.Pyro].amount);

        // A weaker refresh of 1 leaves the stronger 2 in place.
        var weaker = Attach(ElementType.Pyro, 1f);
        Assert.IsType<RefreshReaction>(Assert.Single(weaker));
        Assert.Equal(2f, dict[ElementType.Pyro].amount);

        // A stronger refresh of 5 raises the amount to 4, not 5; the comparison uses four
        // decimals.
        Attach(ElementType.Pyro, 5f);
        Assert.Equal(4f, dict[ElementType.Pyro].amount, 4);
        Assert.Equal(new[] { 2f, 2f, 4f }, seen);
        // Attach and Refresh have no name, so no reaction text shows.
        Assert.Empty(PopupTexts());
    }

    /// <summary>
    /// Each row's numbers give the consumption per direction: Hydro 0.25 on Pyro 1 leaves 0.5, so
    /// it uses twice its amount, while Pyro 1 on Hydro 2 leaves 1.5, so it uses half. Pyro on Cryo
    /// and Cryo on Pyro follow the same two ratios.
    /// </summary>
    [Theory]
    [InlineData(ElementType.Pyro, 1f, ElementType.Hydro, 0.25f, 0.5f, "蒸发")]
    [InlineData(ElementType.Hydro, 2f, ElementType.Pyro, 1f, 1.5f, "蒸发")]
    [InlineData(ElementType.Cryo, 1f, ElementType.Pyro, 0.25f, 0.5f, "融化")]
    [InlineData(ElementType.Pyro, 2f, ElementType.Cryo, 1f, 1.5f, "融化")]
    public void AmplifyingReactionsConsumeByDirection(ElementType attached, float attachedAmount, ElementType attaching, float amount, float attachedLeft, string popup)
    {
        Attach(attached, attachedAmount);

        var reaction = Assert.Single(Attach(attaching, amount));

        Assert.Equal(attaching, reaction.AttachingType);
        Assert.Equal(attachedLeft, dict[attached].amount, 4);
        // The attaching element never stays on after a reaction; only the attached side keeps a
        // remainder.
        Assert.Equal(0f, dict[attaching].amount);
        Assert.Equal(new[] { popup }, PopupTexts());
    }

    [Fact]
    public void OverloadedDealsItsDamageAndConsumes()
    {
        Attach(ElementType.Pyro, 1f);

        var reaction = Assert.Single(Attach(ElementType.Electro, 2f));

        Assert.IsType<OverloadedReaction>(reaction);
        // Overload takes 5051 off 10000 HP, and the same number shows as popup text beside the
        // reaction name.
        Assert.Equal(10000f - 5051f, character.CharacterInfo.HP);
        Assert.Equal(0f, dict[ElementType.Pyro].amount);
        Assert.Equal(0f, dict[ElementType.Electro].amount);
        Assert.Contains("超载", PopupTexts());
        Assert.Contains("5051", PopupTexts());
    }

    [Fact]
    public void LeftoverGoesOnToTheNextAttachedElement()
    {
        Attach(ElementType.Anemo, 1f);
        // Pyro onto Anemo does not react, so both auras sit side by side.
        Assert.IsType<AttachReaction>(Assert.Single(Attach(ElementType.Pyro, 0.25f)));

        // The new Anemo swirls away the 0.25 Pyro, and what is left goes on to refresh the Anemo
        // aura, which stays at 1.
        var reactions = Attach(ElementType.Anemo, 1f);

        Assert.Equal(new[] { typeof(SwirlReaction), typeof(RefreshReaction) }, reactions.Select(r => r.GetType()));
        Assert.Equal(0f, dict[ElementType.Pyro].amount);
        Assert.Equal(1f, dict[ElementType.Anemo].amount);
    }

    [Fact]
    public void FrozenFreezesUntilTheFreezeAuraWearsOff()
    {
        Attach(ElementType.Hydro, 1f);

        // Cryo 2 on Hydro 1 uses up the Hydro and leaves a Freeze aura of 1.
        Assert.IsType<FrozenReaction>(Assert.Single(Attach(ElementType.Cryo, 2f)));
        Assert.Equal(CharacterStatus.Frozen, character.State);
        Assert.Equal(0f, dict[ElementType.Hydro].amount);
        Assert.Equal(1f, dict[ElementType.Freeze].amount);

        // The animator speed follows the frozen state only after one more step.
        Engine.Step();
        Assert.Equal(0f, character.Animator.speed);
        // The Freeze aura wears off after more than 0.8 s and less than 1.1 s; only then does the
        // state return to Normal.
        Engine.Run(0.8f);
        Assert.Equal(CharacterStatus.Frozen, character.State);
        Engine.Run(0.3f);
        Assert.Equal(CharacterStatus.Normal, character.State);
        Engine.Step();
        Assert.Equal(1f, character.Animator.speed);
    }

    /// <summary>
    /// Counts the frames in which the state machine runs this state, so the test can see whether a
    /// bind stops the controls.
    /// </summary>
    class Controls : State<Character>
    {
        public int Updates;

        public override void OnUpdate()
        {
            Updates++;
        }
    }

    [Fact]
    public void BindStopsTheControlsUntilAHitOrItsTime()
    {
        // As a camp-0 Player with a collider, the slime becomes a target for the camp-1 boss's hit
        // callback.
        character.gameObject.tag = "Player";
        character.CharacterInfo.camp = 0;
        Collider2D collider = character.gameObject.AddComponent<CapsuleCollider2D>();
        Controls controls = new Controls();
        character.StateMachine = new StateMachine<Character>(character);
        character.StateMachine.registerState("Idle", controls);
        Character boss = new GameObject("Boss").AddComponent<Character>();
        boss.CharacterInfo = new CharacterInfo { camp = 1 };
        // Both abilities deal the same damage; only bind sets imprisonedHit.
        Ability bind = new Ability { Owner = boss, AbilityInfo = new AbilityInfo { damage = new[] { 100f }, hitFlash = true, forceLevel = -1, imprisonedHit = true } };
        Ability hit = new Ability { Owner = boss, AbilityInfo = new AbilityInfo { damage = new[] { 100f }, hitFlash = true, forceLevel = -1 } };
        // One step lets the new components and the registered state start before the first hit.
        Engine.Step();

        bind.defaultOnHitTargetCallback(collider);
        Engine.Run(1f);
        Assert.Equal(CharacterStatus.Imprisoned, character.State);
        // No updates after a full second shows the bind suspends the state machine.
        Assert.Equal(0, controls.Updates);
        // A plain hit ends the bind at once, and the next step runs the control state exactly
        // once.
        hit.defaultOnHitTargetCallback(collider);
        Engine.Step();
        Assert.Equal(CharacterStatus.Normal, character.State);
        Assert.Equal(1, controls.Updates);

        bind.defaultOnHitTargetCallback(collider);
        // With no hit, the bind lasts more than 4.9 s and less than 5.1 s.
        Engine.Run(4.9f);
        Assert.Equal(CharacterStatus.Imprisoned, character.State);
        Engine.Run(0.2f);
        Assert.Equal(CharacterStatus.Normal, character.State);

        // A hit that kills does not bind.
        character.CharacterInfo.HP = 50f;
        // 100 damage against 50 HP kills, and the state goes to Death, not Imprisoned.
        bind.defaultOnHitTargetCallback(collider);
        Assert.Equal(CharacterStatus.Death, character.State);
    }

    [Fact]
    public void AmountsWearOffWithScaledTime()
    {
        var seen = new List<float>();
        Attach(ElementType.Electro, 2f);
        character.ElementContainer.OnAttachmentDictChanged.AddListener(d => seen.Add(d[ElementType.Electro].amount));

        // Electro 2 wears off at 1 per second, so after 1 s it reads 1 to two decimals.
        Engine.Run(1f);
        Assert.Equal(1f, dict[ElementType.Electro].amount, 2);
        // With timeScale at zero the amount does not drop, so decay follows scaled time.
        Time.timeScale = 0f;
        Engine.Run(1f);
        Assert.Equal(1f, dict[ElementType.Electro].amount, 2);
        Time.timeScale = 1f;
        // Another 1.1 s takes the remaining 1 down to exactly 0, and the listener's last report is
        // 0.
        Engine.Run(1.1f);
        Assert.Equal(0f, dict[ElementType.Electro].amount);
        Assert.Equal(0f, seen.Last());
    }

    [Theory]
    [InlineData(ElementType.Pyro, ElementType.Pyro, typeof(RefreshReaction))]
    [InlineData(ElementType.Hydro, ElementType.Electro, typeof(ElectroChargedReaction))]
    [InlineData(ElementType.Cryo, ElementType.Hydro, typeof(FrozenReaction))]
    [InlineData(ElementType.Electro, ElementType.Cryo, typeof(SuperconductReaction))]
    [InlineData(ElementType.Cryo, ElementType.Anemo, typeof(SwirlReaction))]
    [InlineData(ElementType.Electro, ElementType.Geo, typeof(CrystallizeReaction))]
    [InlineData(ElementType.Pyro, ElementType.Dendro, null)]
    [InlineData(ElementType.Freeze, ElementType.Pyro, null)]
    public void MapIsLoadedFromTheShippedJson(ElementType attached, ElementType attaching, System.Type expected)
    {
        var map = ReactionMap.CreateDefaultReactionMap();

        // Get returns null where no reaction exists, and ?. turns that into the null expected
        // type, as in the Dendro and Freeze rows.
        Assert.Equal(expected, map.Get(attached, attaching)?.GetType());
    }
}
