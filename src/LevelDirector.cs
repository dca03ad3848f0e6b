/*
 * Base for level directors; GameManager adds a subclass chosen by Level.
 */
using UnityEngine;

// 负责关卡初始化，敌人生成
public class LevelDirector : MonoBehaviour
{
    public enum Level
    {
        Xiangling, Zhongli
    }

    public virtual void StartLevel()
    {

    }

    public virtual void PlayerDeath()
    {

    }
}
