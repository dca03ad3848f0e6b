using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObjects/AbilityInfo")]
public class AbilityInfo : ScriptableObject
{
    [Header("基础信息")]
    public int abilityID;   //ID
    public AbilityKind abilityKind;     //类型
    public string abilityName;      //名称
    public string abilityDescription;   //描述
    public Sprite abilityIcon;      //图标
    public string animName;     //动画名称


    [Header("结算数据")]
    public float[] damage;      //伤害
    public float coolDown;      //冷却时间
    public float energyConsumption;     //消耗能量
    public ElementType elementType;     //附着元素
    public float elementAmount;     //附着元素量
    /// <summary>
    /// A level compared against incoming interrupts. Per the field's note, this is the real
    /// super-armour value.
    /// </summary>
    public int interruptLevel;  //真正的霸体
    public bool imprisonedHit;   //被禁锢时是否会受到攻击


    [Header("表现")]
    public GameObject pfHitEffect;  //打击效果预制体
    public GameObject pfChargeEffect;   //前摇效果预制体
    public AudioClip acCharge;  //前摇音效
    /// <summary>
    /// Only the numeric levels listed here have meaning. Level 3 is not reset automatically after
    /// the attack.
    /// </summary>
    public int forceLevel;  //伤害转移的霸体等级 0：不转移	1：可以转移玩家 2：可以转移敌人 3：可以转移所有人（注意攻击完后手动将层级设为0） 4：始终被转移 5：转移攻击来源脚下
    public bool hitFlash;  //打击闪光
    public bool hitPause;  //打击停顿


    [Header("近战")]
    public GameObject pfHitbox;    //攻击碰撞箱
    public AudioClip[] acAttacks;    //近战攻击音效
    /// <summary>
    /// The offsets are relative to the character.
    /// </summary>
    public List<Vector3> hitboxPosition;    //攻击碰撞箱位置


    [Header("远程")]
    public bool projectileDestroyOnHit;    //命中后是否销毁投射物
    public GameObject[] pfProjectileList;    //远程攻击的预制体数组
    /// <summary>
    /// The offsets are relative to the character.
    /// </summary>
    public List<Vector3> shootPosition;     //从人物的自定义偏移位置
    public GameObject pfShootEffect;    //射击特效
    public float shootRecoil;     //射击后坐力
    public bool isFollow;  //射击是否追踪目标
    public AudioClip[] acShoots;  //射击音效数组

    [Header("生成")]
    public GameObject pfAbilityObject;  //生成AO的预制体

    [Header("其他")]
    public AudioClip clip1;  //备用音频
}
