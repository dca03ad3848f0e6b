/*
 * Turns an Ability into a behavior tree it can run, by matching the ability's configured name
 * against a fixed list and handing it to one of several builder methods. Each builder creates a
 * new Sequence of BHTree nodes, such as enemy lookup, facing, animation and animation-event waits,
 * audio, hitboxes, projectiles or spawned ability objects, and timed waits. It then gives the
 * Sequence a new BlackBoard holding the Ability under the key "ability" and binds a Context made
 * from the owner's GameObject. Some builders add ExecuteCustomFunc lambdas that read the shared
 * blackboard, move transforms, drive the Cinemachine camera, or spawn helper characters and
 * schedule their removal through Timer.Register. Callers get a new tree on every call, or null for
 * an unknown name.
 */
using BHTree;
using Cinemachine;
using UnityEngine;

// 技能树工厂
public static class AbilityFactory
{
    // 根据技能生成一棵行为树
    public static CompositeNode CreateAbilityTree(Ability ab)
    {
        // Names are compared with exact, case-sensitive string equality, one branch at a time.
        // Many names share a builder, so a new ability needs its own branch here, pointing to the
        // builder whose node order fits its animation events.
        if (ab.AbilityInfo.abilityName == "PyroSlimeAtt")
        {
            return CreateDefaultShootAbilityTree(ab);
        }
        else if (ab.AbilityInfo.abilityName == "PyroSlimeE")
        {
            return CreateDefaultShootAbilityTree(ab);
        }
        else if (ab.AbilityInfo.abilityName == "PyroSlimeQ")
        {
            return CreateSlimeJumpTree(ab);
        }
        else if (ab.AbilityInfo.abilityName == "CryoSlimeAtt")
        {
            return CreateDefaultShootAbilityTree(ab);
        }
        else if (ab.AbilityInfo.abilityName == "CryoSlimeE")
        {
            return CreateDefaultShootAbilityTree(ab);
        }
        else if (ab.AbilityInfo.abilityName == "CryoSlimeQ")
        {
            return CreateDefaultGenerateAO(ab);
        }
        else if (ab.AbilityInfo.abilityName == "HydroSlimeAtt")
        {
            return CreateDefaultShootAbilityTree(ab);
        }
        else if (ab.AbilityInfo.abilityName == "HydroSlimeE")
        {
            return CreateDefaultGenerateAO(ab);
        }
        else if (ab.AbilityInfo.abilityName == "HydroSlimeQ")
        {
            return CreateDefaultShootAbilityTree(ab);
        }
        else if (ab.AbilityInfo.abilityName == "AnemoSlimeAtt")
        {
            return CreateDefaultShootAbilityTree(ab);
        }
        else if (ab.AbilityInfo.abilityName == "AnemoSlimeE")
        {
            return CreateDefaultGenerateAO(ab);
        }
        else if (ab.AbilityInfo.abilityName == "AnemoSlimeQ")
        {
            return CreateAnemoSlimeQ(ab);
        }
        else if (ab.AbilityInfo.abilityName == "ElectroSlimeAtt")
        {
            return CreateDefaultShootAbilityTree(ab);
        }
        else if (ab.AbilityInfo.abilityName == "ElectroSlimeE")
        {
            return CreateDefaultGenerateAO(ab);
        }
        else if (ab.AbilityInfo.abilityName == "ElectroSlimeQ")
        {
            return CreateDefaultGenerateAO(ab);
        }
        else if (ab.AbilityInfo.abilityName == "DendroSlimeAtt")
        {
            return CreateDefaultShootAbilityTree(ab);
        }
        else if (ab.AbilityInfo.abilityName == "DendroSlimeE")
        {
            return CreateDefaultGenerateAO(ab);
        }
        else if (ab.AbilityInfo.abilityName == "DendroSlimeQ")
        {
            return CreateDefaultGenerateAO(ab);
        }
        else if (ab.AbilityInfo.abilityName == "XianglingAtt1")
        {
            return CreateDefaultRootTree(ab);
        }
        else if (ab.AbilityInfo.abilityName == "XianglingAtt2")
        {
            return CreateDefaultRootTree(ab);
        }
        else if (ab.AbilityInfo.abilityName == "XianglingDashAtt")
        {
            return CreateDashAttack(ab);
        }
        else if (ab.AbilityInfo.abilityName == "XianglingThrow")
        {
            // The true argument is passed on to ShootProjectile as usingPool; every other shooting
            // ability uses the default false.
            return CreateDefaultShootAbilityTree(ab, true);
        }
        else if (ab.AbilityInfo.abilityName == "XianglingQ")
        {
            return CreateDefaultGenerateAO(ab);
        }
        else if (ab.AbilityInfo.abilityName == "XianglingPunctureRandomEasy")
        {
            return CreateDefaultGenerateAO(ab);
        }
        else if (ab.AbilityInfo.abilityName == "XianglingPunctureRandomHard")
        {
            return CreateDefaultGenerateAO(ab);
        }
        else if (ab.AbilityInfo.abilityName == "XianglingPunctureCircleEasy")
        {
            return CreateDefaultGenerateAO(ab);
        }
        else if (ab.AbilityInfo.abilityName == "XianglingPunctureCircleHard")
        {
            return CreateDefaultGenerateAO(ab);
        }
        else if (ab.AbilityInfo.abilityName == "XianglingDanmu")
        {
            return CreateDefaultGenerateAO(ab);
        }
        else if (ab.AbilityInfo.abilityName == "ZhongliE")
        {
            return CreateDefaultGenerateAO(ab);
        }
        else if (ab.AbilityInfo.abilityName == "ZhongliThrowMola")
        {
            return CreateDefaultShootAbilityTree(ab);
        }
        else if (ab.AbilityInfo.abilityName == "ZhongliAtt1")
        {
            return CreateDefaultGenerateAO(ab);
        }
        else if (ab.AbilityInfo.abilityName == "ZhongliAtt2")
        {
            // Passes 30 as the impulse power instead of the builder's default of 50, so this dash
            // gets 30/50 of the force along the same direction.
            return CreateDashAttack(ab, 30);
        }

        else if (ab.AbilityInfo.abilityName == "ZhongliShengyiwu")
        {
            return CreateDefaultGenerateAO(ab);
        }
        else if (ab.AbilityInfo.abilityName == "ZhongliRockFall")
        {
            return CreateDefaultGenerateAO(ab);
        }
        else if (ab.AbilityInfo.abilityName == "ZhongliYanji")
        {
            return CreateDefaultGenerateAO(ab);
        }
        else if (ab.AbilityInfo.abilityName == "ZhongliTDWX")
        {
            return CreateZhongliTDWX(ab);
        }
        else if (ab.AbilityInfo.abilityName == "ZhongliCoinAtt")
        {
            return CreateDefaultGenerateAO(ab);
        }
        else if (ab.AbilityInfo.abilityName == "ZhongliCoinAttHard")
        {
            return CreateDefaultGenerateAO(ab);
        }
        else if (ab.AbilityInfo.abilityName == "ZhongliThrowGongzi")
        {
            return CreateDefaultShootAbilityTree(ab);
        }
        else if (ab.AbilityInfo.abilityName == "LongClawAtt")
        {
            return CreateDefaultGenerateAO(ab);
        }
        else if (ab.AbilityInfo.abilityName == "LongGenerateLongTou")
        {
            return CreateGenerateAblityLongTou(ab);
        }
        else if (ab.AbilityInfo.abilityName == "LongGenerateLongZhua")
        {
            return CreateGenerateAblityLongZhua(ab);
        }
        else if (ab.AbilityInfo.abilityName == "LongYunshiYu")
        {
            return CreateDefaultGenerateAO(ab);
        }
        else if (ab.AbilityInfo.abilityName == "LongRockProjectileAtt")
        {
            return CreateDefaultGenerateAO(ab);
        }
        else if (ab.AbilityInfo.abilityName == "LongDanmakuBeam")
        {
            return CreateLongDanmakuBeam(ab);
        }
        else if (ab.AbilityInfo.abilityName == "LongShowUp")
        {
            return CreateLongShowUp(ab);
        }
        else
        {
            // No branch matched: a warning with the name is logged and execution falls through to
            // return null, so callers must check the result before running it.
            Debug.LogWarning("Ability Not Found : " + ab.AbilityInfo.abilityName);
        }
        return null;
    }

    private static CompositeNode CreateZhongliTDWX(Ability ab)
    {
        // Makes the owner invincible and switches its tag away from "Enemy" before anything else
        // in the tree; unsetSuperArmor at the end of the sequence puts both back.
        ExecuteCustomFunc setSuperArmor = new ExecuteCustomFunc((context, blackboard) =>
        {
            context.character.IsInvincible = true;
            context.gameObject.tag = "Untagged";
        });
        PlayAudio AcCharge = new PlayAudio(ab.AbilityInfo.acCharge);
        PlayAnim PlayAnim = new PlayAnim(ab.AbilityInfo.animName);
        WaitAnimEvent PlayAnimShoot = new WaitAnimEvent("Shoot");
        GenerateAbilityObject GenerateAObject = new GenerateAbilityObject();
        // 13 seconds pass after the object is generated before invincibility and the "Enemy" tag
        // are restored.
        WaitTime WaitToEnd = new WaitTime(12f + 1f);
        ExecuteCustomFunc unsetSuperArmor = new ExecuteCustomFunc((context, blackboard) =>
        {
            context.character.IsInvincible = false;
            context.gameObject.tag = "Enemy";
        });


        Sequence sequence = new Sequence();
        sequence.addChild(setSuperArmor);
        // The charge sound node is only added when a clip is assigned, so an ability without
        // acCharge goes straight to the animation.
        if (ab.AbilityInfo.acCharge != null) sequence.addChild(AcCharge);
        sequence.addChild(PlayAnim);
        sequence.addChild(PlayAnimShoot);
        sequence.addChild(GenerateAObject);
        sequence.addChild(WaitToEnd);
        sequence.addChild(unsetSuperArmor);

        // Each tree gets its own blackboard; nodes and lambdas in this tree read the Ability from
        // the "ability" key and share any other entries through it.
        BlackBoard blackboard = new BlackBoard();
        blackboard.SetData("ability", ab);
        sequence.setBlackBoard(blackboard);
        // The context is built once, when the tree is built, from the owner's GameObject, so the
        // tree stays tied to that owner.
        sequence.setContext(Context.CreateFromGameObject(ab.Owner.gameObject));
        return sequence;

    }

    private static CompositeNode CreateLongShowUp(Ability ab)
    {
        ExecuteCustomFunc setCamera = new ExecuteCustomFunc((context, blackboard) =>
        {
            // Raising this virtual camera's priority to 30 lets Cinemachine switch to it while it
            // outranks the others; unsetCamera later drops it to 3. The Perlin amplitude gain sets
            // the strength of its shake.
            GameManager.Instance.ZhenLongCamera.Priority = 30;
            CinemachineBasicMultiChannelPerlin perlin = GameManager.Instance.ZhenLongCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
            perlin.m_AmplitudeGain = 4;
            AudioManager.Instance.PlaySound(ab.AbilityInfo.clip1, 1);
        });
        ExecuteCustomFunc GoUp = new ExecuteCustomFunc((context, blackboard) =>
        { 
            // Snaps the owner to (0, 2.7, 0), then the timer's per-tick callback raises it
            // linearly to y = 18.46 over 3.2 seconds. At nowTime 1.6, t is 0.5 and y is 2.7 +
            // 15.76 * 0.5 = 10.58. Each tick also sets x and z to 0.
            context.transform.position = (Vector3.zero + new Vector3(0, 2.7f, 0));
            Timer.Register(2.4f + 0.8f, null, (nowTime) =>
            {
                float t = nowTime / 3.2f;
                context.transform.position = new Vector3(0, 2.7f + (18.46f - 2.7f) * t, 0);
            });
        });
        ExecuteCustomFunc unsetCamera = new ExecuteCustomFunc((context, blackboard) =>
        {
            CinemachineBasicMultiChannelPerlin perlin = GameManager.Instance.ZhenLongCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
            // Shake goes up to 8 at the end of the rise, then 2 seconds later the shake stops and
            // the priority returns to 3.
            perlin.m_AmplitudeGain = 8;
            Timer.Register(2, () =>
            {
                perlin.m_AmplitudeGain = 0;
                GameManager.Instance.ZhenLongCamera.Priority = 3;
            });
        });
        PlayAudio AcCharge = new PlayAudio(ab.AbilityInfo.acCharge);
        PlayAnim PlayAnim = new PlayAnim(ab.AbilityInfo.animName);



        Sequence sequence = new Sequence();
        sequence.addChild(setCamera);
        sequence.addChild(GoUp);
        // Waits 3.6 seconds, which is 0.4 seconds longer than the 3.2-second rise set up by GoUp.
        sequence.addChild(new WaitTime(2.4f + 0.8f + 0.4f));
        sequence.addChild(unsetCamera);
        // The charge sound and animation are placed after the rise and the shake boost, not before
        // them.
        sequence.addChild(AcCharge);
        sequence.addChild(PlayAnim);


        BlackBoard blackboard = new BlackBoard();
        blackboard.SetData("ability", ab);
        sequence.setBlackBoard(blackboard);
        sequence.setContext(Context.CreateFromGameObject(ab.Owner.gameObject));
        return sequence;
    }

    private static CompositeNode CreateLongDanmakuBeam(Ability ab)
    {
        ExecuteCustomFunc setCamera = new ExecuteCustomFunc((context, blackboard) =>
        {
            GameManager.Instance.ZhenLongCamera.Priority = 30;
            CinemachineBasicMultiChannelPerlin perlin = GameManager.Instance.ZhenLongCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
            perlin.m_AmplitudeGain = 7.5f;
            // Shake and camera priority are reset by a timer 2 seconds after this node runs, apart
            // from the sequence, so they end while the 3-second wait below is still running.
            Timer.Register(2, () =>
            {
                perlin.m_AmplitudeGain = 0;
                GameManager.Instance.ZhenLongCamera.Priority = 3;
            });
        });
        PlayAudio AcCharge = new PlayAudio(ab.AbilityInfo.acCharge);
        PlayAnim PlayAnim = new PlayAnim(ab.AbilityInfo.animName);
        // A fixed 3-second delay between starting the animation and generating the ability object,
        // used here instead of waiting for an animation event.
        WaitTime wait = new WaitTime(3);
        GenerateAbilityObject GenerateAObject = new GenerateAbilityObject();
        WaitTime WaitToEnd = new WaitTime(0.25f);


        Sequence sequence = new Sequence();
        sequence.addChild(setCamera);
        sequence.addChild(AcCharge);
        sequence.addChild(PlayAnim);
        sequence.addChild(wait);
        sequence.addChild(GenerateAObject);
        sequence.addChild(WaitToEnd);

        BlackBoard blackboard = new BlackBoard();
        blackboard.SetData("ability", ab);
        sequence.setBlackBoard(blackboard);
        sequence.setContext(Context.CreateFromGameObject(ab.Owner.gameObject));
        return sequence;
    }

    private static CompositeNode CreateGenerateAblityLongZhua(Ability ab)
    {
        // The lookup node runs first, while the spawn lambda below finds its target again through
        // CommonTool.FindCloestEnemy when the Shoot event arrives.
        BHTree.LocateCloestEnemy findEnemy = new BHTree.LocateCloestEnemy();
        PlayAnim PlayAnim = new PlayAnim(ab.AbilityInfo.animName);
        WaitAnimEvent PlayAnimShoot = new WaitAnimEvent("Shoot");
        ExecuteCustomFunc GenerateAbility = new ExecuteCustomFunc((context, blackboard) =>{
            Character cloestEnemy = CommonTool.FindCloestEnemy(ab.Owner);
            // With no enemy found, nothing is spawned and no sound plays.
            if (cloestEnemy == null) return;
            AudioManager.Instance.PlaySound(ab.AbilityInfo.acCharge, 1.0f);
            // The spawned character has stateEnabled cleared and a DamageTranser bound to this
            // ability's owner.
            Character LongZhua = GameManager.Instance.InitOneCharacter("LongZhua");
            LongZhua.stateEnabled = false;
            LongZhua.gameObject.AddComponent<DamageTranser>().SetCharacter(ab.Owner);

            Vector2 pos = cloestEnemy.transform.position;
            // Only x is clamped, to the range -16 to 16. An enemy at x = 20 puts the claw at x =
            // 16, while y follows the enemy without a clamp.
            float px = Mathf.Clamp(pos.x, -16, 16);

            // Starts 20 units above the target's position. pos and px are captured once, so later
            // enemy movement does not shift the strike point.
            LongZhua.transform.position = new Vector3(px, pos.y + 20, 0);

            Timer.Register(0.4f, () => {
                // When the 0.4-second drop finishes, the claw is tagged "Enemy", a hit pause is
                // triggered and clip1 plays.
                LongZhua.gameObject.tag = "Enemy";
                Singleton<HitPause>.Instance.ExecuteHitPause(30);
                AudioManager.Instance.PlaySound(ab.AbilityInfo.clip1, 1.0f);
            }, (nowTime) =>
            {
                // t falls from 1 toward 0 as nowTime grows, so the height offset shrinks from 20
                // to 0. At nowTime 0.2, t is 0.5 and the claw is 10 units above pos.y.
                float t = 1 - nowTime / 0.4f;
                LongZhua.transform.position = new Vector3(px, pos.y + 20 * t, 0);

            });

            // Removal is set for 13 seconds (2 + 0.4 + 10.6), registered at the same moment as the
            // drop timer. The tag is cleared and the object deactivated before Destroy.
            Timer.Register(2 + 0.4f + 10.6f, () =>
            {
                //销毁 和 设为中立势力
                LongZhua.gameObject.tag = "Untagged";
                LongZhua.gameObject.SetActive(false);
                GameObject.Destroy(LongZhua.gameObject);
            });
        });
        WaitTime WaitToEnd = new WaitTime(0.25f);

        Sequence sequence = new Sequence();
        sequence.addChild(findEnemy);
        sequence.addChild(PlayAnim);
        sequence.addChild(PlayAnimShoot);
        sequence.addChild(GenerateAbility);
        sequence.addChild(WaitToEnd);
        BlackBoard blackboard = new BlackBoard();
        blackboard.SetData("ability", ab);
        sequence.setBlackBoard(blackboard);
        sequence.setContext(Context.CreateFromGameObject(ab.Owner.gameObject));
        return sequence;
    }

    private static CompositeNode CreateGenerateAblityLongTou(Ability ab)
    {
        BHTree.LocateCloestEnemy findEnemy = new BHTree.LocateCloestEnemy();
        PlayAnim PlayAnim = new PlayAnim(ab.AbilityInfo.animName);
        WaitAnimEvent PlayAnimShoot = new WaitAnimEvent("Shoot");
        ExecuteCustomFunc GenerateAbility = new ExecuteCustomFunc((context, blackboard) =>
        {
            // Here the target comes from the "cloestEnemy" blackboard entry. If that entry holds
            // null or something other than a Character, the as cast yields null and nothing
            // spawns.
            Character cloestEnemy = blackboard.GetData("cloestEnemy") as Character;
            if (cloestEnemy == null) return;
            AudioManager.Instance.PlaySound(ab.AbilityInfo.acCharge, 0.65f);
            Character LongTou = GameManager.Instance.InitOneCharacter("LongTou");
            LongTou.stateEnabled = false;
            LongTou.gameObject.AddComponent<DamageTranser>().SetCharacter(ab.Owner);
            // Adds a LongTouCharacterAO to the spawned character, set up with the ability whose ID
            // is 40 in that character's own AbilityManager.
            LongTou.gameObject.AddComponent<LongTouCharacterAO>().Setup(
                    LongTou.AbilityManager.GetAbilityByID(40)
                    );

            // Adds a random offset of up to 8 units around the target, then clamps x to the range
            // -16 to 16 and y to -8 to 8. An offset landing at (21, -3) becomes (16, -3).
            Vector2 pos = (Vector2)cloestEnemy.transform.position + UnityEngine.Random.insideUnitCircle * 8;
            float px = Mathf.Clamp(pos.x, -16, 16);
            float py = Mathf.Clamp(pos.y, -8, 8);
            LongTou.transform.position = new Vector3(px, py, 0);

            // The spawned character is removed 15 seconds (8 + 6 + 1) after it appears, with its
            // tag cleared before it is deactivated and destroyed.
            Timer.Register(8 + 6 + 1, () =>
            {
                //销毁 和 设为中立势力
                LongTou.gameObject.tag = "Untagged";
                LongTou.gameObject.SetActive(false);
                GameObject.Destroy(LongTou.gameObject);
            });
        });
        WaitTime WaitToEnd = new WaitTime(0.25f);

        Sequence sequence = new Sequence();
        sequence.addChild(findEnemy);
        sequence.addChild(PlayAnim);
        sequence.addChild(PlayAnimShoot);
        sequence.addChild(GenerateAbility);
        sequence.addChild(WaitToEnd);
        BlackBoard blackboard = new BlackBoard();
        blackboard.SetData("ability", ab);
        sequence.setBlackBoard(blackboard);
        sequence.setContext(Context.CreateFromGameObject(ab.Owner.gameObject));
        return sequence;
    }

    private static CompositeNode CreateDefaultShootAbilityTree(Ability ab , bool usingPool = false)
    {
        BHTree.LocateCloestEnemy findEnemy = new BHTree.LocateCloestEnemy();
        BHTree.FaceToEnemy face = new BHTree.FaceToEnemy();
        BHTree.PlayAnim PlayAnim = new BHTree.PlayAnim(ab.AbilityInfo.animName);
        WaitAnimEvent PlayAnimShoot = new WaitAnimEvent("Shoot");
        // usingPool is passed through unchanged; only one name in CreateAbilityTree sets it to
        // true.
        BHTree.ShootProjectile ShootProjectile = new BHTree.ShootProjectile(usingPool);
        WaitTime WaitToEnd = new WaitTime(0.25f);

        Sequence sequence = new Sequence();
        sequence.addChild(findEnemy);
        sequence.addChild(face);
        sequence.addChild(PlayAnim);
        sequence.addChild(PlayAnimShoot);
        // The same LocateCloestEnemy instance is added a second time so the target is looked up
        // again after the Shoot event, just before firing, rather than reusing the result from
        // before the wind-up.
        sequence.addChild(findEnemy);
        sequence.addChild(ShootProjectile);
        sequence.addChild(WaitToEnd);

        BlackBoard blackboard = new BlackBoard();
        blackboard.SetData("ability", ab);
        sequence.setBlackBoard(blackboard);
        sequence.setContext(Context.CreateFromGameObject(ab.Owner.gameObject));
        return sequence;
    }

    private static CompositeNode CreateDefaultRootTree(Ability ab)
    {
        BHTree.PlayAnim PlayAnim = new BHTree.PlayAnim(ab.AbilityInfo.animName);
        // Melee flow: the hitbox is switched on between the animation's HitboxOn and HitboxOff
        // events, then a 0.2-second tail ends the tree.
        WaitAnimEvent WaitAnimHitBoxOn = new WaitAnimEvent("HitboxOn");
        BHTree.PlayRandomAudio Audio = new BHTree.PlayRandomAudio(ab.AbilityInfo.acAttacks);
        EnableHitbox EnableHitbox = new EnableHitbox();
        WaitAnimEvent WaitAnimHitBoxOff = new WaitAnimEvent("HitboxOff");
        DisableHitbox DisableHitbox = new DisableHitbox();
        WaitTime WaitToEnd = new WaitTime(0.2f);

        Sequence sequence = new Sequence();
        sequence.addChild(PlayAnim);
        sequence.addChild(WaitAnimHitBoxOn);
        // The random attack sound is only added when at least one clip is set; acAttacks must be
        // non-null because its Length is read directly.
        if(ab.AbilityInfo.acAttacks.Length >= 1) sequence.addChild(Audio);
        sequence.addChild(EnableHitbox);
        sequence.addChild(WaitAnimHitBoxOff);
        sequence.addChild(DisableHitbox);
        sequence.addChild(WaitToEnd);

        BlackBoard blackboard = new BlackBoard();
        blackboard.SetData("ability", ab);
        sequence.setBlackBoard(blackboard);
        sequence.setContext(Context.CreateFromGameObject(ab.Owner.gameObject));
        return sequence;
    }

    private static CompositeNode CreateSlimeJumpTree(Ability ab)
    {
        // The whole jump lives in one SlimeJumpAtt node; the sequence only supplies the blackboard
        // and context it runs with.
        SlimeJumpAtt slimeJumpAtt = new SlimeJumpAtt();
        Sequence sequence = new Sequence();
        sequence.addChild(slimeJumpAtt);

        BlackBoard blackboard = new BlackBoard();
        blackboard.SetData("ability", ab);
        sequence.setBlackBoard(blackboard);
        sequence.setContext(Context.CreateFromGameObject(ab.Owner.gameObject));
        return sequence;
    }

    /// <summary>
    /// Spawn flow shared by most names: find and face the nearest enemy, an optional charge sound,
    /// the animation, a wait for the Shoot event, then GenerateAbilityObject and a 0.25-second
    /// tail.
    /// </summary>
    private static CompositeNode CreateDefaultGenerateAO(Ability ab)
    {
        BHTree.LocateCloestEnemy findEnemy = new BHTree.LocateCloestEnemy();
        BHTree.FaceToEnemy face = new BHTree.FaceToEnemy();
        PlayAudio AcCharge = new PlayAudio(ab.AbilityInfo.acCharge);
        PlayAnim PlayAnim = new PlayAnim(ab.AbilityInfo.animName);
        WaitAnimEvent PlayAnimShoot = new WaitAnimEvent("Shoot");
        GenerateAbilityObject GenerateAObject = new GenerateAbilityObject();
        WaitTime WaitToEnd = new WaitTime(0.25f);

        Sequence sequence = new Sequence();
        sequence.addChild(findEnemy);
        sequence.addChild(face);
        if (ab.AbilityInfo.acCharge != null) sequence.addChild(AcCharge);
        sequence.addChild(PlayAnim);
        sequence.addChild(PlayAnimShoot);
        sequence.addChild(GenerateAObject);
        sequence.addChild(WaitToEnd);
        BlackBoard blackboard = new BlackBoard();
        blackboard.SetData("ability", ab);
        sequence.setBlackBoard(blackboard);
        sequence.setContext(Context.CreateFromGameObject(ab.Owner.gameObject));
        return sequence;
    }

    private static CompositeNode CreateAnemoSlimeQ(Ability ab)
    {
        Sequence sequence = new Sequence();
        // ComplexAbilityStart and ComplexAbilityEnd bracket the whole routine. The camera follow
        // target is set to null here and back to the owner at the end.
        sequence.addChild(new ComplexAbilityStart());
        sequence.addChild(new CameraFollow(null));

        ExecuteCustomFunc resizeShadow = new ExecuteCustomFunc((context, blackboard) =>
        {
            // Needs a child named "Shadow". It is detached from the owner, enlarged by 1.5 and
            // stored under "ShadowGO" for resizeShadowReverse.
            GameObject shadowGO = context.transform.Find("Shadow").gameObject;
            blackboard.SetData("ShadowGO", shadowGO);
            shadowGO.transform.parent = null;  //解父
            shadowGO.transform.localScale *= 1.5f;
        }); //调整shadow的尺寸
        sequence.addChild(resizeShadow);

        // Rise and growth are added to one Parallel: a move of (0, 3, 0) over 3.3 seconds and a
        // scale to 1.5 over 0.8 seconds.
        Parallel PMove1Up = new Parallel();
        PMove1Up.addChild(new MoveTo(new Vector3(0, 3, 0), 3 + 0.3f));
        PMove1Up.addChild(new ScaleTo(new Vector3(1.5f, 1.5f, 1f), 0.8f));
        sequence.addChild(PMove1Up);


        Sequence AttOneTime = new Sequence(); //攻击一次
        AttOneTime.addChild(new LocateCloestEnemy());
        AttOneTime.addChild(new FaceToEnemy());
        AttOneTime.addChild(new PlayAnim("Att2"));
        AttOneTime.addChild(new WaitAnimEvent("Shoot"));
        AttOneTime.addChild(new ShootProjectile());
        AttOneTime.addChild(new WaitTime(0.8f));
        // Repeat gets a count of 3 for one round of locate, face, Att2 animation, Shoot event,
        // projectile and a 0.8-second pause.
        Repeat AttThreeTIme = new Repeat(AttOneTime, 3);
        Sequence SMove = new Sequence();
        SMove.addChild(new MoveTo(new Vector3(0, 0.6f, 0), 0.8f));
        SMove.addChild(new MoveTo(new Vector3(0, -0.6f, 0), 0.8f));
        // Bobbing sits in the same Parallel as the attacks. Each pass moves +0.6 then -0.6 at 0.8
        // seconds each, so a count of 3 adds up to 4.8 seconds of movement.
        Repeat RMove = new Repeat(SMove, 3);
        Parallel moveAndAttack = new Parallel();
        moveAndAttack.addChild(AttThreeTIme);
        moveAndAttack.addChild(RMove);
        sequence.addChild(moveAndAttack);


        // Mirror of the rise: (0, -3, 0) over the same 3.3 seconds, and a scale back to 1.
        Parallel PMove1Down = new Parallel();
        PMove1Down.addChild(new MoveTo(new Vector3(0, -3, 0), 3 + 0.3f));
        PMove1Down.addChild(new ScaleTo(new Vector3(1, 1, 1), 0.8f));
        sequence.addChild(PMove1Down);

        ExecuteCustomFunc resizeShadowReverse = new ExecuteCustomFunc((context, blackboard) =>
        {
            // Reattaches the shadow saved at the start, divides its scale by 1.5 to undo the
            // enlargement, and clears the blackboard key.
            GameObject shadowGO = blackboard.GetData("ShadowGO") as GameObject;
            blackboard.ClearData("ShadowGO");
            shadowGO.transform.parent = context.transform;
            shadowGO.transform.localScale /= 1.5f;
        });
        sequence.addChild(resizeShadowReverse);

        sequence.addChild(new CameraFollow(ab.Owner.gameObject));
        sequence.addChild(new ComplexAbilityEnd());
        BlackBoard blackboard = new BlackBoard();
        blackboard.SetData("ability", ab);
        sequence.setBlackBoard(blackboard);
        sequence.setContext(Context.CreateFromGameObject(ab.Owner.gameObject));
        return sequence;
    }

    /// <summary>
    /// power defaults to 50. The dash is an impulse along the unit vector from owner to target, so
    /// with a target offset of (3, 4) the direction is (0.6, 0.8) and the impulse is (30, 40).
    /// </summary>
    private static CompositeNode CreateDashAttack(Ability ab , float power = 50)
    {
        BHTree.LocateCloestEnemy findEnemy = new BHTree.LocateCloestEnemy();
        BHTree.FaceToEnemy face = new BHTree.FaceToEnemy();
        BHTree.PlayAnim PlayAnim = new BHTree.PlayAnim(ab.AbilityInfo.animName);
        WaitAnimEvent WaitAnimDashStart = new WaitAnimEvent("DashStart");
        BHTree.PlayRandomAudio Audio = new BHTree.PlayRandomAudio(ab.AbilityInfo.acAttacks);
        EnableHitbox EnableHitbox = new EnableHitbox();

        ExecuteCustomFunc Dash = new ExecuteCustomFunc((context,blackboard) =>
        {
            // With no target there is no impulse, but the hitbox stays on until the DashEnd event.
            Character cloestEnemy = blackboard.GetData("cloestEnemy") as Character;
            if(cloestEnemy != null)
                context.rb.AddForce((cloestEnemy.transform.position - context.transform.position).normalized * power, ForceMode2D.Impulse);
        });

        WaitAnimEvent WaitAnimDashEnd = new WaitAnimEvent("DashEnd");
        DisableHitbox DisableHitbox = new DisableHitbox();
        Sequence sequence = new Sequence();
        sequence.addChild(findEnemy);
        sequence.addChild(face);
        sequence.addChild(PlayAnim);
        sequence.addChild(WaitAnimDashStart);
        // Same rule as the melee tree: audio is added only when at least one clip exists, and
        // acAttacks must be non-null.
        if (ab.AbilityInfo.acAttacks.Length >= 1) sequence.addChild(Audio);
        sequence.addChild(EnableHitbox);
        // The target is looked up again after DashStart, so the impulse aims at wherever the
        // nearest enemy is at that moment.
        sequence.addChild(findEnemy);
        sequence.addChild(Dash);
        sequence.addChild(WaitAnimDashEnd);
        sequence.addChild(DisableHitbox);

        BlackBoard blackboard = new BlackBoard();
        blackboard.SetData("ability", ab);
        sequence.setBlackBoard(blackboard);
        sequence.setContext(Context.CreateFromGameObject(ab.Owner.gameObject));
        return sequence;
    }
}
