/*
 * Runs a boss fight in which the third phase is a different character. Each death of the current
 * enemy goes to OnBossDeath, which freezes it, plays a sound and a close-up, and calls
 * DealBossState after 3 seconds. Phase 1 ends by strengthening and healing the same boss. Phase 2
 * ends by parking that boss off-screen and spawning "Long" as the new enemy, with the same death
 * listener. Phase 3 ends in a win. The enemy field is reassigned, so the handlers act on the
 * current boss.
 */
using UnityEngine;

public class ZhongliLevelDirector : LevelDirector
{
    private Character enemy;

    private int BossState;
    public override void StartLevel()
    {
        InitEnemy();
        Singleton<UIManager>.Instance.CreateEnemyPanel(enemy);

        //开始计时
        Singleton<GameManager>.Instance.UITimer.StartTimer(); //计时开始
    }
    private void InitEnemy()
    {
        //Boss镜头
        enemy = Singleton<GameManager>.Instance.InitOneCharacter("Zhongli");
        enemy.CharacterInfo.OnDeath.AddListener(OnBossDeath);
        Singleton<GameManager>.Instance.EnemyCamera.Follow = enemy.transform;

        BossState = 1;
        // BossState is only written to the blackboard here and on entering phase 2; the phase 3
        // character never receives it.
        enemy.BehaviorTree.setBlackBoardData("BossState", BossState);

        Singleton<AudioManager>.Instance.PlaySound(AudioManager.SoundEffects.ZhongliStartFight);
        Singleton<AudioManager>.Instance.ChangeBGM(AudioManager.SoundEffects.ZhongliBGMOne);

        enemy.transform.position = new Vector2(0, 2);
    }

    private void OnBossDeath()
    {
        enemy.IsInvincible = true;
        enemy.State = CharacterStatus.Stopped;
        enemy.BehaviorTree.Interrupt();
        if (BossState == 1)
        {
            Singleton<AudioManager>.Instance.PlaySound(AudioManager.SoundEffects.ZhongliStageChangeOne);
            EnemyDeathCloseUp();
        }
        else if (BossState == 2)
        {
            Singleton<AudioManager>.Instance.PlaySound(AudioManager.SoundEffects.ZhongliStageChangeTwo);
            EnemyDeathCloseUp();
        }
        else if (BossState == 3)
        {
            EnemyDeathCloseUp();
            // This camera gets priority 50 for the final death.
            Singleton<GameManager>.Instance.ZhenLongCamera.m_Priority = 50;
            Singleton<AudioManager>.Instance.PlaySound(AudioManager.SoundEffects.ZhongliEndFight);
        }

        Timer.Register(3f, DealBossState);
    }

    private void DealBossState()
    {
        if (Singleton<GameManager>.Instance.isGameOver) return;
        if(BossState == 3)
        {
            Singleton<GameManager>.Instance.UITimer.StopTimer();
            // A value of -1 matches none of the branches, so any later DealBossState call does
            // nothing.
            BossState = -1;
            Singleton<AudioManager>.Instance.StopBGM();
            //赢了
            enemy.State = CharacterStatus.Stopped;

            Singleton<GameManager>.Instance.GameOver(rst: true);
        }
        else if(BossState == 2)
        {
            BossState++;
            // The first boss is moved far away and stopped, not destroyed. Its panel is removed
            // before the new enemy's panel is created.
            enemy.transform.position = new Vector3(-200, 200, 0);
            enemy.State = CharacterStatus.Stopped;
            Singleton<UIManager>.Instance.RemoveEnemyPanel(enemy);

            Singleton<AudioManager>.Instance.ChangeBGM(AudioManager.SoundEffects.ZhongliBGMTwo);

            enemy = Singleton<GameManager>.Instance.InitOneCharacter("Long");
            // The new enemy reports its death to the same handler, which takes the final-win path
            // because BossState is 3.
            enemy.CharacterInfo.OnDeath.AddListener(OnBossDeath);
            Singleton<GameManager>.Instance.EnemyCamera.Follow = enemy.transform;

            // Unlike the first boss at (0, 2), the new enemy starts at the origin.
            enemy.transform.position = new Vector2(0, 0);

            Singleton<UIManager>.Instance.CreateEnemyPanel(enemy);
        }
        else if(BossState == 1)
        {

            //没赢
            BossState++;
            enemy.BehaviorTree.setBlackBoardData("BossState", BossState);

            enemy.State = CharacterStatus.Normal;
            enemy.IsInvincible = false;

            // The phase 2 boss gets 10% more max HP (1000 becomes 1100), move speed 45 and
            // animations at 1.2x, then a heal equal to the new max HP.
            enemy.CharacterInfo.maxHP *= 1.1f;
            enemy.MovementAgent.moveSpeed = 45f;
            enemy.Animator.speed = 1.2f;
            enemy.AnimatorBaseSpeed = 1.2f;

            enemy.CharacterInfo.TakeHeal(enemy.CharacterInfo.maxHP);
        }
    }

    private void EnemyDeathCloseUp()
    {
        enemy.HurtFlash(0.8f);
        Singleton<HitPause>.Instance.CloseUp(Singleton<GameManager>.Instance.EnemyCamera);
    }

    /// <summary>
    /// Stops the timer, the music and the current enemy, but leaves the enemy where it stands.
    /// </summary>
    public override void PlayerDeath()
    {
        Singleton<GameManager>.Instance.UITimer.StopTimer();
        Singleton<AudioManager>.Instance.StopBGM();
        enemy.State = CharacterStatus.Stopped;
    }
}
