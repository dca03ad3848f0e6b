/*
 * Builds a character's behavior tree from the name in its CharacterDataSO, with one builder for
 * each of three bosses. Each builder wires Sequence, Selector, Parallel, Repeat and random
 * selector nodes around CastAbility steps, which take numeric ability IDs, and WaitTime pauses.
 * Blackboard data links the trees to run-time state. One-shot guards store a flag on first use,
 * and the Zhongli and Xiangling trees branch on a BossState value that must already be on the
 * blackboard.
 */
using UnityEngine;
using BHTree;

public static class BehaviorTreeFactory
{
    public static BHTree.BehaviorTree CreateBHTreeByCharacter(Character character)
    {
        // Names are compared exactly, and the three names differ, so at most one check matches. An
        // unmatched name leaves root null, and a BehaviorTree is still built with it.
        string behaviorTree = character.CharacterDataSO.behaviorTree;
        BHTree.Node root = null;
        if(behaviorTree == "Xiangling")
        {
            root = CreateXianglingBHTreeRoot();
        }
        if(behaviorTree == "Zhongli"){
            root = CreateZhongliBHTreeRoot();
        }
        if(behaviorTree == "Long"){
            root = CreateLongBHTreeRoot();
        }
        return new BHTree.BehaviorTree(character.gameObject, root);
    }

    static BHTree.Node CreateLongBHTreeRoot()
    {   
        Debug.Log("setUp Long BehaviorTree");
        // Pairs ability 31 with a 5.7 second WaitTime under one Parallel; sand3 and
        // generateLongZhua follow the same 5.7 second pattern.
        Parallel yunshiYu = new Parallel();
        yunshiYu.addChild(new CastAbility(31));
        yunshiYu.addChild(new WaitTime(5.7f));

        Parallel sand3 = new Parallel();
        Sequence sand = new Sequence();
        sand.addChild(new CastAbility(30));
        sand.addChild(new WaitTime(0.6f));
        // Three passes of cast 30 followed by 0.6 seconds add up to 1.8 seconds of waits, inside
        // the 5.7 second wait that runs beside them in sand3.
        Repeat sandRepeat = new Repeat(sand, 3);
        sand3.addChild(sandRepeat);
        sand3.addChild(new WaitTime(5.7f));

        Parallel generateLongZhua = new Parallel();
        generateLongZhua.addChild(new CastAbility(32));
        generateLongZhua.addChild(new WaitTime(5.7f));

        Sequence rockSandRandom = new Sequence();
        rockSandRandom.addChild(new CastAbility(34));
        rockSandRandom.addChild(new WaitTime(0.4f));
        // This one RandomSelector instance is added at two positions in rockSandRandom, so each
        // pass of that sequence runs it twice.
        RandomSelector random = new RandomSelector();
        random.addChild(yunshiYu);
        random.addChild(sand3);
        random.addChild(generateLongZhua);
        rockSandRandom.addChild(random);
        rockSandRandom.addChild(random);
        rockSandRandom.addChild(new CastAbility(33));
        rockSandRandom.addChild(new WaitTime(6f));

        // showUp runs only the first time. The condition finds no showUpHasExecuted entry, stores
        // true and succeeds; later checks see the stored flag and fail.
        Sequence showUp = new Sequence();
        showUp.addChild(new CheckCondition(
            (context, blackboard) => {
                object showUpHasExecuted = blackboard.GetData("showUpHasExecuted");
                Debug.Log(string.Format(" showUpHasExecuted {0}", showUpHasExecuted));
                if(showUpHasExecuted == null){
                    blackboard.SetData("showUpHasExecuted", true);
                    return true;
                }
                return false;
            }
        ));
        showUp.addChild(new CastAbility(36));
        showUp.addChild(new WaitTime(2.8f));
        // action1 runs the same rockSandRandom instance twice, then waits 3 seconds, casts 35 and
        // rests 9 seconds.
        Sequence action1 = new Sequence();
        action1.addChild(rockSandRandom);
        action1.addChild(rockSandRandom);
        action1.addChild(new WaitTime(3f));
        action1.addChild(new CastAbility(35));
        action1.addChild(new WaitTime(9f));
        // root tries showUp before action1, so once the opening has played, its guard fails and
        // control falls through to action1.
        Selector root = new Selector();
        root.addChild(showUp);
        root.addChild(action1);
        return root;
    }

    static BHTree.Node CreateZhongliBHTreeRoot()
    {
        Debug.Log("setUp Zhongli BehaviorTree");
        // Same one-shot guard as in the Long tree, keyed on initStopHasExecuted; here it holds the
        // boss for 4.5 seconds on the first pass.
        Sequence initStop = new Sequence();
        initStop.addChild(new CheckCondition(
            (context, blackboard) => {
                object initStopHasExecuted = blackboard.GetData("initStopHasExecuted");
                Debug.Log(string.Format(" initStopHasExecuted {0}", initStopHasExecuted));
                if(initStopHasExecuted == null){
                    blackboard.SetData("initStopHasExecuted", true);
                    return true;
                }
                return false;
            }
        ));
        initStop.addChild(new WaitTime(4.5f));
        Sequence farattack = new Sequence();
        // A_MoveTo runs before abilities 25 and 26; rockAttack repeats this opener but ends with a
        // 0.4 second wait instead of 0.8.
        farattack.addChild(new A_MoveTo());
        farattack.addChild(new CastAbility(25));
        farattack.addChild(new WaitTime(0.2f));
        farattack.addChild(new CastAbility(26));
        farattack.addChild(new WaitTime(0.8f));
        Sequence attack1 = new Sequence();
        attack1.addChild(new CastAbility(24));
        attack1.addChild(new WaitTime(0.8f));
        Sequence attack2 = new Sequence();
        attack2.addChild(new CastAbility(40));
        attack2.addChild(new WaitTime(1f));
        Sequence attack3 = new Sequence();
        attack3.addChild(new CastAbility(28));
        attack3.addChild(new WaitTime(1.6f));
        // actionLine runs farattack, attack1, attack3 and then attack2; its waits add to 0.2 + 0.8
        // + 0.8 + 1.6 + 1.0 = 4.4 seconds.
        Sequence actionLine = new Sequence();
        actionLine.addChild(farattack);
        actionLine.addChild(attack1);
        actionLine.addChild(attack3);
        actionLine.addChild(attack2);
        Selector hideAndFarAttack = new Selector();
        //初始
        hideAndFarAttack.addChild(initStop);
        //普通攻击
        hideAndFarAttack.addChild(actionLine);

        // qianSuo places ability 29 between 0.8 and 1.2 seconds of waiting.
        Sequence qianSuo = new Sequence();
        qianSuo.addChild(new WaitTime(0.8f));
        qianSuo.addChild(new CastAbility(29));
        qianSuo.addChild(new WaitTime(1.2f));

        Sequence yanji = new Sequence();
        yanji.addChild(new CastAbility(37));
        yanji.addChild(new WaitTime(0.8f));
        //石化
        Sequence rockAttack = new Sequence();
        rockAttack.addChild(new A_MoveTo());
        rockAttack.addChild(new CastAbility(25));
        rockAttack.addChild(new WaitTime(0.2f));
        rockAttack.addChild(new CastAbility(26));
        rockAttack.addChild(new WaitTime(0.4f));

        Sequence elementalFreezeAttack = new Sequence();
        // Ability 24 is cast three times with no wait between casts; only the 0.6 second wait
        // after the group separates it from the next step.
        Repeat elementalFreezeAttackRepeat = new Repeat((new CastAbility(24)), 3);
        elementalFreezeAttack.addChild(elementalFreezeAttackRepeat);
        elementalFreezeAttack.addChild(new WaitTime(0.6f));

        Sequence rockSheildElementalFreezeAttack = new Sequence();
        // Ability 27 is cast five times back to back before the 0.6 second wait.
        Repeat rockSheildElementalFreezeAttackRepeat = new Repeat( (new CastAbility(27)), 5);
        rockSheildElementalFreezeAttack.addChild(rockSheildElementalFreezeAttackRepeat);
        rockSheildElementalFreezeAttack.addChild(new WaitTime(0.6f));

        Sequence rockFall = new Sequence();
        rockFall.addChild(new CastAbility(28));
        rockFall.addChild(new WaitTime(1.4f));

        // Ability 41 is cast twice and then ability 39, each followed by one second.
        Sequence coinAttack = new Sequence();
        coinAttack.addChild(new CastAbility(41));
        coinAttack.addChild(new WaitTime(1f));
        coinAttack.addChild(new CastAbility(41));
        coinAttack.addChild(new WaitTime(1f));
        coinAttack.addChild(new CastAbility(39));
        coinAttack.addChild(new WaitTime(1f));

        // Weights total 60. rockAttack, elementalFreezeAttack and coinAttack each get 1 in 6; the
        // other two get 1 in 4 each.
        WeightedRandomSelector rockRegionAction = new WeightedRandomSelector();
        rockRegionAction.addChild(rockAttack, 10);
        rockRegionAction.addChild(elementalFreezeAttack, 10);
        rockRegionAction.addChild(rockSheildElementalFreezeAttack, 15);
        rockRegionAction.addChild(rockFall, 15);
        rockRegionAction.addChild(coinAttack, 10);
        // Each round opens with yanji, makes four weighted picks and waits 0.5 seconds; three
        // rounds give twelve picks per pass of rockRegionRoundRepeat.
        Repeat rockRegionActionRepeat = new Repeat((rockRegionAction), 4);
        Sequence rockRegionRound = new Sequence();
        rockRegionRound.addChild(yanji);
        rockRegionRound.addChild(rockRegionActionRepeat);
        rockRegionRound.addChild(new WaitTime(0.5f));
        Repeat rockRegionRoundRepeat = new Repeat((rockRegionRound), 3);
        //石化区域
        Selector rockRegion = new Selector();
        // rockRegionRoundRepeat is reached only when qianSuo does not succeed.
        rockRegion.addChild(qianSuo);
        rockRegion.addChild(rockRegionRoundRepeat);

        Sequence oneStar = new Sequence();
        // The cast to BossState unboxes the blackboard object, so BossState must already be stored
        // as a BossState; a null entry throws.
        oneStar.addChild(new CheckCondition(
            (context, blackboard) => {
                return (BossState)blackboard.GetData("BossState") == BossState.OneStar;
            }
        ));
        oneStar.addChild(hideAndFarAttack);
        Sequence twoStar = new Sequence();
        twoStar.addChild(new CheckCondition(
            (context, blackboard) => {
                return (BossState)blackboard.GetData("BossState") == BossState.TwoStar;
            }
        ));
        twoStar.addChild(rockRegion);
        // root checks twoStar before oneStar and ends with a 2 second WaitTime as the fallback
        // when neither state matches.
        Selector root = new Selector();
        root.addChild(twoStar);
        root.addChild(oneStar);
        root.addChild((new WaitTime(2f)));
        return root;
    }

    static BHTree.Node CreateXianglingBHTreeRoot()
    {
        //通过行为树行为分支而不是状态机状态分支！！！！
        Debug.Log("Create Xiangling BehaviorTree");
        // Xiangling's opening guard has the same one-shot form but holds for only 1.5 seconds.
        Sequence initStop = new Sequence();
        initStop.addChild(new CheckCondition(
            (context, blackboard) => {
                object initStopHasExecuted = blackboard.GetData("initStopHasExecuted");
                Debug.Log(string.Format(" initStopHasExecuted {0}", initStopHasExecuted));
                if(initStopHasExecuted == null){
                    blackboard.SetData("initStopHasExecuted", true);
                    return true;
                }
                return false;
            }
        ));
        initStop.addChild(new WaitTime(1.5f));
        // farattack moves, then casts 13 and 14 with no wait between them, then pauses 0.8
        // seconds.
        Sequence farattack = new Sequence();
        farattack.addChild(new A_MoveTo());
        farattack.addChild(new CastAbility(13));
        farattack.addChild(new CastAbility(14));
        farattack.addChild(new WaitTime(0.8f));
        Sequence attack1 = new Sequence();
        attack1.addChild(new CastAbility(15));
        attack1.addChild(new WaitTime(0.8f));
        Sequence attack2 = new Sequence();
        attack2.addChild(new CastAbility(16));
        attack2.addChild(new WaitTime(0.8f));
        Sequence attack3 = new Sequence();
        attack3.addChild(new CastAbility(18));
        attack3.addChild(new WaitTime(1.6f));
        // Unlike the Zhongli line, the attacks run in order 1, 2, 3; the waits add to 0.8 + 0.8 +
        // 0.8 + 1.6 = 4.0 seconds.
        Sequence actionLine = new Sequence();
        actionLine.addChild(farattack);
        actionLine.addChild(attack1);
        actionLine.addChild(attack2);
        actionLine.addChild(attack3);
        Selector hideAndFarAttack = new Selector();
        //初始
        hideAndFarAttack.addChild(initStop);
        //普通攻击
        hideAndFarAttack.addChild(actionLine);
        // 不死战术

        Sequence attackRandom = new Sequence();
        attackRandom.addChild(new A_MoveTo());
        attackRandom.addChild(new CastAbility(13));
        attackRandom.addChild(new CastAbility(14));
        attackRandom.addChild(new WaitTime(0.4f));

        Sequence attack1R = new Sequence();
        // attack1R casts ability 16 three times back to back, then waits 0.4 seconds.
        var attack1Repeat = new Repeat((new CastAbility(16)), 3);
        attack1R.addChild(attack1Repeat);
        attack1R.addChild(new WaitTime(0.4f));

        Sequence attack2R = new Sequence();
        attack2R.addChild(new CastAbility(15));
        attack2R.addChild(new WaitTime(0.4f));

        Sequence attack3R = new Sequence();
        attack3R.addChild(new CastAbility(18));
        attack3R.addChild(new WaitTime(0.8f));

        Sequence attack4R = new Sequence();
        attack4R.addChild(new CastAbility(19));
        attack4R.addChild(new WaitTime(0.8f));

        Sequence attack5R = new Sequence();
        attack5R.addChild(new CastAbility(20));
        attack5R.addChild(new WaitTime(0.8f));

        Sequence attack6R = new Sequence();
        attack6R.addChild(new CastAbility(21));
        attack6R.addChild(new WaitTime(0.8f));


        // Weights total 110. attackRandom gets 30/110, about 27%; attack1R and attack2R get about
        // 18% each; each of the four remaining branches gets about 9%.
        WeightedRandomSelector attackRandomSelector = new WeightedRandomSelector();
        attackRandomSelector.addChild(attackRandom, 30);
        attackRandomSelector.addChild(attack1R,20);
        attackRandomSelector.addChild(attack2R,20);
        attackRandomSelector.addChild(attack3R,10);
        attackRandomSelector.addChild(attack4R,10);
        attackRandomSelector.addChild(attack5R,10);
        attackRandomSelector.addChild(attack6R,10);

        // Six weighted picks per run; immortalTactics places this same instance twice, giving
        // twelve picks per full pass.
        Repeat atackRandonSelectorRepeat = new Repeat( (attackRandomSelector), 6);

        Sequence immortalShortRecovery = new Sequence();
        immortalShortRecovery.addChild(new CastAbility(17));
        immortalShortRecovery.addChild(new WaitTime(0.2f));
        // WaitTime(0) follows the cast sequence as a zero-length second child, so if the ability
        // 17 sequence fails, the selector still has a branch that takes no time.
        Selector immortalShortRecoverySelector = new Selector();
        immortalShortRecoverySelector.addChild(immortalShortRecovery);
        immortalShortRecoverySelector.addChild(new WaitTime(0));

        Sequence immortalLongRecovery = new Sequence();
        immortalLongRecovery.addChild(new CastAbility(22));
        immortalLongRecovery.addChild(new WaitTime(10f));
        // Same fallback pattern for ability 22, whose success path then holds for 10 seconds.
        Selector immortalLongRecoverySelector = new Selector();
        immortalLongRecoverySelector.addChild(immortalLongRecovery);
        immortalLongRecoverySelector.addChild(new WaitTime(0));

        Sequence immortalTactics = new Sequence();
        immortalTactics.addChild(immortalShortRecoverySelector);
        immortalTactics.addChild(atackRandonSelectorRepeat);
        immortalTactics.addChild(immortalLongRecoverySelector);
        immortalTactics.addChild(atackRandonSelectorRepeat);
        Sequence oneStar = new Sequence();
        oneStar.addChild(new CheckCondition(
            (context, blackboard) => {
                return (BossState)blackboard.GetData("BossState") == BossState.OneStar;
            }
        ));
        oneStar.addChild(hideAndFarAttack);
        Sequence twoStar = new Sequence();
        twoStar.addChild(new CheckCondition(
            (context, blackboard) => {
                return (BossState)blackboard.GetData("BossState") == BossState.TwoStar;
            }
        ));
        // twoStar makes a single weighted pick each time it runs, rather than the six-pick repeat
        // that fourStar uses.
        twoStar.addChild(attackRandomSelector);
        Sequence fourStar = new Sequence();
        fourStar.addChild(new CheckCondition(
            (context, blackboard) => {
                return (BossState)blackboard.GetData("BossState") == BossState.FourStar;
            }
        ));
        fourStar.addChild(immortalTactics);
        // fourStar is listed first, then twoStar and oneStar, with the 2 second wait last as the
        // fallback.
        Selector root = new Selector();
        root.addChild(fourStar);
        root.addChild(twoStar);
        root.addChild(oneStar);
        root.addChild((new WaitTime(2f)));
        return root;
    }
}
