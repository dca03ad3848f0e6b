/*
 * Runs a three-phase fight against one boss. Each time the boss's health runs out, OnBossDeath
 * freezes it, plays a phase sound and a close-up, and schedules DealBossState 3 seconds later.
 * DealBossState either advances the phase, strengthening and fully healing the same boss, or,
 * after phase 3, stops the timer and music and ends the game as a win. BossState holds the phase
 * and is copied into the behaviour tree's blackboard.
 */
using UnityEngine;

public class XianglingLevelDirector : LevelDirector
{
    private Character enemy;

    private int BossState;
    public override void StartLevel()
    {
        // The enemy must exist before its header panel is built.
        InitEnemy();
        CreateEnemyHeaderUI();


        //开始计时
        Singleton<GameManager>.Instance.UITimer.StartTimer(); //计时开始

    }
    private void InitEnemy()
    {
        //Boss镜头
        enemy = Singleton<GameManager>.Instance.InitOneCharacter("Xiangling");
        // The same listener serves all three phases, and BossState decides what it does.
        enemy.CharacterInfo.OnDeath.AddListener(OnBossDeath);
        Singleton<GameManager>.Instance.EnemyCamera.Follow = enemy.transform;
        
        BossState = 1;
        enemy.BehaviorTree.setBlackBoardData("BossState", BossState);

        Singleton<AudioManager>.Instance.PlaySound(AudioManager.SoundEffects.XianglingXuanZhan);
        Singleton<AudioManager>.Instance.ChangeBGM(AudioManager.SoundEffects.BackGroundMusicOne);

        enemy.transform.position = new Vector2(0, 2);
    }

    private void OnBossDeath()
    {
        // These hold the boss frozen during the 3-second pause before DealBossState runs.
        enemy.IsInvincible = true;
        enemy.State = CharacterStatus.Stopped;
        enemy.BehaviorTree.Interrupt();
        if (BossState == 1)
        {
            Singleton<AudioManager>.Instance.PlaySound(AudioManager.SoundEffects.StageChangeOne);
        }
        else if (BossState == 2)
        {
            Singleton<AudioManager>.Instance.PlaySound(AudioManager.SoundEffects.StageChangeTwo);
        }
        else if (BossState == 3)
        {
            Singleton<AudioManager>.Instance.PlaySound(AudioManager.SoundEffects.XianglingDeath);
        }

        EnemyDeathCloseUp();

        Timer.Register(3f, DealBossState);
    }

    private void DealBossState()
    {
        // If the game ended during the pause, the win or phase change is skipped.
        if (Singleton<GameManager>.Instance.isGameOver) return;
        if(BossState == 3)
        {
            //赢了
            //计时停止
            Singleton<GameManager>.Instance.UITimer.StopTimer(); //计时结束

            Singleton<AudioManager>.Instance.StopBGM();
            // The boss is moved far off-screen rather than destroyed.
            enemy.transform.position = new Vector3(-200,200,0);
            enemy.State = CharacterStatus.Stopped;
            Singleton<GameManager>.Instance.GameOver(rst: true);

        }
        else
        {

            //没赢
            BossState++;
            enemy.BehaviorTree.setBlackBoardData("BossState", BossState);

            enemy.State = CharacterStatus.Normal;
            enemy.IsInvincible = false;

            // Max HP grows 10% per phase: 1000 becomes 1100 in phase 2 and 1210 in phase 3.
            enemy.CharacterInfo.maxHP *= 1.1f;
            if (BossState == 2)
            {
                enemy.MovementAgent.moveSpeed = 35f;
                enemy.Animator.speed = 1.2f;
                enemy.AnimatorBaseSpeed = 1.2f;
            }

            if(BossState == 3)
            {
                enemy.MovementAgent.moveSpeed = 50f;
                enemy.Animator.speed = 1.5f;
                enemy.AnimatorBaseSpeed = 1.5f;

                Singleton<AudioManager>.Instance.ChangeBGM(AudioManager.SoundEffects.BackGroundMusicTwo);
            }

            // The heal equals the new max HP, so the boss starts the next phase with a full bar.
            enemy.CharacterInfo.TakeHeal(enemy.CharacterInfo.maxHP);
        }
    }


    void CreateEnemyHeaderUI()
    {
        Singleton<UIManager>.Instance.CreateEnemyPanel(enemy);
    }

    private void EnemyDeathCloseUp()
    {
        enemy.HurtFlash(0.8f);
        Singleton<HitPause>.Instance.CloseUp(Singleton<GameManager>.Instance.EnemyCamera);
    }

    /// <summary>
    /// Called when the player dies. It stops the timer and music and parks the boss off-screen.
    /// </summary>
    public override void PlayerDeath()
    {
        //计时停止
        Singleton<GameManager>.Instance.UITimer.StopTimer(); //计时结束

        Singleton<AudioManager>.Instance.StopBGM();
        enemy.transform.position = new Vector3(-300, 300, 0);
        enemy.State = CharacterStatus.Stopped;
    }
}
