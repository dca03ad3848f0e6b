/*
 * Plays the built game end to end through Host and Engine. Host.Start opens a scene, Do feeds one
 * input command per engine step and Engine.Run lets time pass; assertions then read UI text,
 * object activity, party state and the log. Every Engine log line goes into the log list, where
 * tests match lines such as [Audio] sounds, and Dispose fails a test after its body if any line
 * starts with [Exception]. StartFight, Defeat and DefeatMidCast chain selection, fight start and
 * boss phase changes. Because the engine state is shared, the constructor resets it and the
 * selection count before each test.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts the game as the program does (Host, the build's scenes, the player loop) and
/// plays one part of it.
/// </summary>
[Collection("Engine")]
public class GameplayTests : System.IDisposable
{
    readonly List<string> log = new List<string>();

    public GameplayTests()
    {
        TestUtil.ResetEngine();
        // Captures every engine log line for matching and for the exception check in Dispose.
        Engine.LogHandler = log.Add;
        // A static of the selection screen: a new player process starts with the default party of four.
        DataSelectScene.totalCharacterSelected = 4;
    }

    public void Dispose()
    {
        // xUnit calls this after each test body, so an exception the game only logged still fails
        // the test.
        Assert.DoesNotContain(log, l => l.StartsWith("[Exception]"));
    }

    static void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            // Splitting into at most two parts keeps the argument whole: "axis Horizontal 1" gives
            // the command "axis" and the argument "Horizontal 1".
            string[] parts = line.Split(' ', 2);
            Host.Do(parts[0], parts.Length > 1 ? parts[1] : "");
            // One step per line makes the game see each input in its own frame before the next one
            // arrives.
            Engine.Step();
        }
    }

    static string Text(string path)
    {
        return Engine.Find(path).GetComponent<TextMeshProUGUI>().text;
    }

    static bool Active(string path)
    {
        GameObject go = Engine.Find(path);
        // A missing object counts as inactive, and so does one whose parent is inactive.
        return go != null && go.activeInHierarchy;
    }

    static Character Enemy(string name)
    {
        // Matches on the data asset's characterName and takes the first character found.
        return Object.FindObjectsOfType<Character>().First(c => c.CharacterDataSO.characterName == name);
    }

    static List<Character> Party => CharacterManager.Instance.Characters;

    /// <summary>
    /// The leader is the party member at the active index, not always the first.
    /// </summary>
    static Character Leader() => Party[CharacterManager.Instance.NowActiveCharacterIndex];

    // From the selection screen with the default party into a level's fight.
    static void StartFight(string level)
    {
        Host.Start(0, 0);
        Do("click Canvas/Levels/" + level, "click Canvas/StartButton");
        // Two seconds give the fight scene time to load and set up before the test acts.
        Engine.Run(2);
    }

    // Takes the boss's HP to zero and waits out the phase change.
    static void Defeat(Character boss)
    {
        boss.CharacterInfo.TakeDamage(boss.CharacterInfo.HP);
        // Damage equal to the current HP brings it to zero; eight seconds cover the boss's phase
        // change.
        Engine.Run(8);
    }

    // Takes the boss's HP to zero as it begins a cast of the ability, waits out the phase change
    // and returns the boss's sounds from then on.
    List<string> DefeatMidCast(Character boss, int abilityID)
    {
        Ability ability = boss.AbilityManager.GetAbilityByID(abilityID);
        // The ability starts cooling down when the boss begins the cast. The 60 s limit on game
        // time ends the wait if the cast never comes.
        while (!ability.IsCoolingDown && Time.time < 60)
        {
            Engine.Step();
        }
        // Log lines from before the defeat are skipped by counting from this mark.
        int mark = log.Count;
        Defeat(boss);
        // Keeps only this boss's audio lines, without its StageChange sound.
        return log.Skip(mark).Where(l => l.StartsWith("[Audio] " + boss.CharacterDataSO.characterName) && !l.Contains("StageChange")).ToList();
    }

    // Spawns the ability's object on the boss as its tree does.
    static GameObject Cast(Character boss, int abilityID)
    {
        Ability ability = boss.AbilityManager.GetAbilityByID(abilityID);
        // The object is made a child of the boss.
        GameObject go = Object.Instantiate(ability.AbilityInfo.pfAbilityObject, boss.transform);
        // Setup ties the object to its ability, as the boss's ability tree does.
        go.GetComponent<AbilityObject>().Setup(ability);
        return go;
    }

    [Fact]
    public void TitleStartsTheFight()
    {
        Host.Start(3, 0);
        // Each script line is a time in seconds followed by a command in the form Do takes; the
        // first line starts with # and the run goes on past it.
        Host.Run(new[] { "# as the program reads a script", "1 show", "1 click Canvas/StartButton", "1.5 show", "3 quit" });
        // At 1 s the fade canvas shows at full alpha and no loading bar yet; at 1.5 s the bar is
        // filling and the fade is gone.
        Assert.Contains(log, l => l.StartsWith("[Show] 1.00 s") && l.Contains("alpha Canvas/FadeInOut: 1") && !l.Contains("LoadingBar"));
        Assert.Contains(log, l => l.StartsWith("[Show] 1.50 s") && l.Contains("fill  Canvas/LoadingBar/Bar: 0.") && !l.Contains("FadeInOut"));
        Assert.Equal("[Host] quit at 3 s", log.Last());
        // Quitting leaves no Canvas behind.
        Assert.Null(Engine.Find("Canvas"));
        Assert.Contains("[Log] Scene 1 FightXiangling loaded", log);
        // Without a selection the fight takes the game's fallback party and level.
        Assert.Equal(new[] { "PyroSlime", "HydroSlime", "ElectroSlime", "DendroSlime" }, Party.Select(c => c.CharacterDataSO.characterName));
        Assert.Equal("Zhongli", Text("UIRoot/Canvas/EnemyPanel/Name"));
    }

    [Fact]
    public void SelectionCarriesThePartyAndLevel()
    {
        Host.Start(0, 0);
        Do("click Canvas/Characters/AnemoSlime");
        // With the default party of four already counted, this click plays the Error sound.
        Assert.Equal("[Audio] Error", log.Last());
        Do("click Canvas/Characters/PyroSlime", "click Canvas/Characters/HydroSlime", "click Canvas/Characters/ElectroSlime",
            "click Canvas/Characters/DendroSlime");
        // The four toggles end on the Error sound again.
        Assert.Equal("[Audio] Error", log.Last());
        Do("click Canvas/Characters/AnemoSlime", "click Canvas/Characters/CryoSlime", "click Canvas/Levels/Zhongli", "click Canvas/StartButton");
        Engine.Run(2);
        // The party that carries over is Cryo, Anemo and Dendro in that order, not the order of
        // the clicks.
        Assert.Equal(new[] { "CryoSlime", "AnemoSlime", "DendroSlime" }, Party.Select(c => c.CharacterDataSO.characterName));
        Assert.Equal("Zhongli", Text("UIRoot/Canvas/EnemyPanel/Name"));

        // Back on the selection screen the saved party and level are marked.
        Do("down Escape", "up Escape", "click UIRoot/Canvas/ExitPanel/ExitButton");
        Engine.Run(0.1f);
        // The flags follow the list order and match the saved party of Cryo, Anemo and Dendro.
        Assert.Equal(new[] { false, true, false, true, false, true },
            new[] { "Pyro", "Cryo", "Hydro", "Anemo", "Electro", "Dendro" }.Select(s => Active("Canvas/Characters/" + s + "Slime/Selected")));
        Do("click Canvas/Levels/Xiangling", "click Canvas/StartButton");
        Engine.Run(2);
        Assert.Equal("Xiangling", Text("UIRoot/Canvas/EnemyPanel/Name"));
    }

    [Fact]
    public void FightSetsUpSlotsPanelsAndTimer()
    {
        StartFight("Xiangling");
        // There is one button per member, and only the leader's Character component is enabled.
        Assert.Equal(4, UIManager.Instance.CharacterButtons.Count);
        Assert.Equal(new[] { true, false, false, false }, Party.Select(c => c.enabled));
        Assert.Equal("Lv.60", Text("UIRoot/Canvas/PlayerPanel/Level"));
        Assert.Equal("9000/9000", Text("UIRoot/Canvas/PlayerPanel/HealthBar/HealthValue"));
        Assert.Equal("Lv.80", Text("UIRoot/Canvas/EnemyPanel/Level"));
        Assert.Equal("", Text("UIRoot/Canvas/AbilityPanel/EPanel/CooldownText"));
        // The timer reads 00:01 two seconds after the start click and 00:04 three seconds later.
        Assert.Equal("00:01", Text("UIRoot/Canvas/Timer/Text"));
        Engine.Run(3);
        Assert.Equal("00:04", Text("UIRoot/Canvas/Timer/Text"));
        Assert.False(GameManager.Instance.FixedJoystick.gameObject.activeSelf);
    }

    [Fact]
    public void SlimeMovesDashesAndCastsEachKind()
    {
        StartFight("Zhongli");
        Character slime = Leader();
        Do("axis Horizontal 1");
        Engine.Run(0.5f);
        // The test sends NaN to end the axis input.
        Do("axis Horizontal NaN");
        float x = slime.transform.position.x;
        Assert.True(x > 1);
        // Without input the dash goes the way the slime faces.
        Do("down LeftShift", "up LeftShift");
        // A dash costs SP, so the bar drops below 200.
        Assert.True(SPBar.Instance.SP < 200);
        Engine.Run(0.5f);
        // The dash carries the slime more than 2 units past where the walk ended.
        Assert.True(slime.transform.position.x > x + 2);
        // Holding Mouse0 for half a second fires the slime's shot.
        Do("down Mouse0");
        Engine.Run(0.5f);
        Do("up Mouse0");
        Assert.Contains("[Audio] SlimeShoot", log);
        Engine.Run(1);
        Do("down E", "up E");
        Engine.Run(1.5f);
        // The burst is cast through the UI button's press and release, not a key.
        Do("press UIRoot/Canvas/AbilityPanel/QPanel/Button", "release UIRoot/Canvas/AbilityPanel/QPanel/Button");
        Assert.NotEqual("", Text("UIRoot/Canvas/AbilityPanel/EPanel/CooldownText"));
        Assert.NotEqual("", Text("UIRoot/Canvas/AbilityPanel/QPanel/CooldownText"));
        Assert.True(slime.AbilityManager.GetAbilityByKind(AbilityKind.ElementalBurst).IsCoolingDown);
    }

    [Fact]
    public void HitAttachesAnElementAndTheNextReacts()
    {
        StartFight("Xiangling");
        Character boss = Enemy("Xiangling");
        // Alpha2 swaps to the second member, whose held shot attaches Hydro to the boss.
        Do("down Alpha2", "up Alpha2", "down Mouse0");
        Engine.Run(1.5f);
        Do("up Mouse0");
        Engine.Run(0.5f);
        Assert.True(boss.ElementContainer.AttachmentDict[ElementType.Hydro].amount > 0);
        Assert.True(Active("UIRoot/Canvas/EnemyPanel/ElementContainer/Hydro"));
        // A lone attachment sets off no reaction sound.
        Assert.DoesNotContain("[Audio] ReactionHappened", log);

        // Swapping back to the first member and hitting again makes the boss's Hydro react.
        Do("down Alpha1", "up Alpha1", "down Mouse0");
        Engine.Run(1.5f);
        Assert.Contains("[Audio] ReactionHappened", log);
    }

    [Fact]
    public void SwapsByKeyWithCooldownAndOnDeath()
    {
        StartFight("Xiangling");
        // No swap while the active slime is bound; once the bind is over, the same key swaps.
        Leader().State = CharacterStatus.Imprisoned;
        Do("down Alpha2", "up Alpha2");
        // The swap is refused, so the active index stays 0.
        Assert.Equal(0, CharacterManager.Instance.NowActiveCharacterIndex);
        // 5.1 s outlasts the bind, matching the bind length in the element tests.
        Engine.Run(5.1f);
        // The player panel shows the active slime's elements: the one swapped in carries none.
        Leader().ElementContainer.AttachElement(ElementType.Pyro, 5);
        Engine.Step();
        Assert.True(Active("UIRoot/Canvas/PlayerPanel/ElementContainer/Pyro"));
        // The second swap comes too soon after the first and is refused, so the index stays 1 and
        // the panel sits at half alpha.
        Do("down Alpha2", "up Alpha2", "down Alpha3", "up Alpha3");
        Assert.Equal(1, CharacterManager.Instance.NowActiveCharacterIndex);
        Assert.False(Active("UIRoot/Canvas/PlayerPanel/ElementContainer/Pyro"));
        Assert.Equal(0.5f, Engine.Find("UIRoot/Canvas/CharacterPanel").GetComponent<CanvasGroup>().alpha);
        Engine.Run(1);
        // After a second the same key swaps.
        Do("down Alpha3", "up Alpha3");
        Assert.Equal(2, CharacterManager.Instance.NowActiveCharacterIndex);

        // A death hands over to the first living member, in party order.
        Engine.Run(1);
        // 10000 damage is more than a slime's 9000 HP. With members 0 and 2 dead, control goes to
        // member 1.
        Party[0].CharacterInfo.TakeDamage(10000);
        Party[2].CharacterInfo.TakeDamage(10000);
        Engine.Run(3);
        Assert.Equal(1, CharacterManager.Instance.NowActiveCharacterIndex);
        Assert.Equal(CharacterStatus.Death, Party[2].State);
        // Each death gets 3 s to settle before the next, until nobody is left.
        foreach (Character c in Party)
        {
            c.CharacterInfo.TakeDamage(10000);
            Engine.Run(3);
        }
        Assert.True(GameManager.Instance.isGameOver);
        Assert.Equal("挑战失败", Text("UIRoot/Canvas/ResultPanel/ResultText"));
        Assert.Contains("[Audio] Failure", log);
    }

    [Fact]
    public void XianglingFightGoesThroughThreePhasesToTheWin()
    {
        StartFight("Xiangling");
        Character boss = Enemy("Xiangling");
        // The cut-off cast is not taken up again: the next phase casts anew.
        Assert.Contains(DefeatMidCast(boss, 14), s => s != "[Audio] XianglingAtt2");
        // Phase two speeds the animator to 1.2 and restores full HP.
        Assert.Equal(1.2f, boss.Animator.speed);
        Assert.Equal(CharacterStatus.Normal, boss.State);
        Assert.Equal(boss.CharacterInfo.maxHP, boss.CharacterInfo.HP);
        Defeat(boss);
        // Phase three runs the animator at 1.5 and switches the music, and the fight goes on.
        Assert.Equal(1.5f, boss.Animator.speed);
        Assert.Contains("[Audio] BackGroundMusicTwo", log);
        Assert.False(GameManager.Instance.isGameOver);
        // A hit pause still running does not cut the close-up short.
        HitPause.Instance.ExecuteHitPause();
        // The final kill lands while the hit pause is still running.
        boss.CharacterInfo.TakeDamage(boss.CharacterInfo.HP);
        Engine.Run(1);
        // One second in, the close-up has time below half speed.
        Assert.True(Time.timeScale < 0.5f);
        Engine.Run(7);
        // After the close-up the camera shake gain is back to zero.
        Assert.Equal(0, GameManager.Instance.MainCamera.GetCinemachineComponent<Cinemachine.CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain);
        Assert.True(GameManager.Instance.isGameOver);
        Assert.Equal("挑战成功", Text("UIRoot/Canvas/ResultPanel/ResultText"));
        Assert.Contains("[Audio] Success", log);
        Assert.Equal(1, Engine.Find("UIRoot/Canvas/ResultPanel").GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void ZhongliFightGoesThroughTheLongPhaseToTheWin()
    {
        StartFight("Zhongli");
        Character boss = Enemy("Zhongli");
        // The same check as in the Xiangling fight, for ability 26.
        Assert.Contains(DefeatMidCast(boss, 26), s => s != "[Audio] ZhongliDash");
        Assert.Equal(CharacterStatus.Normal, boss.State);
        Defeat(boss);
        // Zhongli stops and Long takes over the enemy panel.
        Assert.Equal(CharacterStatus.Stopped, boss.State);
        Assert.Equal("Long", Text("UIRoot/Canvas/EnemyPanel/Name"));
        Assert.Contains("[Audio] ZhongliBGMTwo", log);
        Defeat(Enemy("Long"));
        Assert.Equal(50, GameManager.Instance.ZhenLongCamera.Priority);
        Assert.True(GameManager.Instance.isGameOver);
        Assert.Equal("挑战成功", Text("UIRoot/Canvas/ResultPanel/ResultText"));

        // Long's claw hits its target at any height; its beam waves go on at the last aim once
        // the target has left their range.
        Character dragon = Enemy("Long");
        // The fight is already won, so invincibility is switched off to let the claw's damage
        // land.
        Leader().IsInvincible = false;
        // Six units up puts the target well above the ground.
        Leader().transform.position = new Vector3(0, 6, 0);
        float hp = Leader().CharacterInfo.HP;
        Cast(dragon, 30);
        Engine.Run(1);
        Assert.True(Leader().CharacterInfo.HP < hp);
        // The beam object is kept to check later that it is destroyed.
        GameObject beams = Cast(dragon, 35);
        Engine.Run(1);
        Leader().transform.position = new Vector3(500, 0, 0);
        Engine.Run(10);
        // Unity's == reports a destroyed object as null, so this passes once the beams have ended.
        Assert.True(beams == null);
    }

    [Fact]
    public void ZhongliFightEndsOnADefeatDuringThePhaseChange()
    {
        StartFight("Zhongli");
        Character boss = Enemy("Zhongli");
        Defeat(boss);
        // The second kill comes during the phase change, together with the whole party's deaths.
        boss.CharacterInfo.TakeDamage(boss.CharacterInfo.HP);
        foreach (Character c in Party)
        {
            c.CharacterInfo.TakeDamage(10000);
        }
        Engine.Run(8);
        // Long never spawns, and the result shows the failure text.
        Assert.DoesNotContain(Object.FindObjectsOfType<Character>(), c => c.CharacterDataSO.characterName == "Long");
        Assert.Equal("挑战失败", Text("UIRoot/Canvas/ResultPanel/ResultText"));
    }

    [Fact]
    public void ResultAndExitPanelsLeaveTheFight()
    {
        StartFight("Xiangling");
        Do("down Escape", "up Escape");
        Assert.True(Active("UIRoot/Canvas/ExitPanel"));
        Do("click UIRoot/Canvas/ExitPanel/ContinueButton");
        Assert.False(Active("UIRoot/Canvas/ExitPanel"));
        // Two presses open the panel and close it again.
        Do("down Escape", "up Escape", "down Escape", "up Escape");
        Assert.False(Active("UIRoot/Canvas/ExitPanel"));

        GameManager.Instance.GameOver(true);
        // A win hides RetryButton and changes the TuichuButton text.
        Assert.False(Active("UIRoot/Canvas/ResultPanel/RetryButton"));
        Assert.Equal("拒绝领取", Text("UIRoot/Canvas/ResultPanel/TuichuButton/Text (TMP)"));
        // The click goes to the button's Background child and returns to the selection screen.
        Do("click UIRoot/Canvas/ResultPanel/SanlianButton/Background");
        Assert.NotNull(Engine.Find("Canvas/StartButton"));

        Do("click Canvas/StartButton");
        Engine.Run(2);
        GameManager.Instance.GameOver(false);
        // A loss hides SanlianButton instead, and TuichuButton also returns to selection.
        Assert.False(Active("UIRoot/Canvas/ResultPanel/SanlianButton"));
        Assert.Equal("退出挑战", Text("UIRoot/Canvas/ResultPanel/TuichuButton/Text (TMP)"));
        Do("click UIRoot/Canvas/ResultPanel/TuichuButton/Background");
        Assert.NotNull(Engine.Find("Canvas/StartButton"));
    }
}
