/*
 * Drives one character's per-frame status on top of its hit points, state machine, behavior tree
 * and effect children. Awake caches components and effect objects, and Start links Player-camp
 * death to the Death status. Update switches on State: it does each status's entry work once per
 * change, tracked by lastFrameState, and ticks the state machine and behavior tree only while
 * Normal. Death plays a dissolve fade before raising OnCharacterDeath, which CharacterManager
 * listens to. CharacterDataSO holds the authored configuration, and CharacterInfo holds live stats
 * and raises health, damage and death events.
 */
using UnityEngine;
using UnityEngine.Events;


public class Character : MonoBehaviour
{
    /// <summary>
    /// Camp values compared against CharacterInfo.camp and CharacterDataSO.camp to tell allies from
    /// opponents.
    /// </summary>
    public static class Camp
    {
        public const int Player = 0;
        public const int Enemy = 1;
    }
    /// <summary>
    /// Raised with this character once its death is finished: after the 2.5 second dissolve, or at
    /// once when no dissolve shader was loaded.
    /// </summary>
    public System.Action<Character> OnCharacterDeath;

    // 由CharacterData管理
    private CharacterInfo characterInfo = null;
    private CharacterDataSO characterDataSO;
    public CharacterInfo CharacterInfo { get { return characterInfo; } set { characterInfo = value; } }
    public CharacterDataSO CharacterDataSO { get { return characterDataSO; } set { characterDataSO = value; } }
    private CharacterStatus state;
    public CharacterStatus State { get { return state; } set { state = value; } }

    /// <summary>
    /// Status seen by the previous Update; comparing it with state runs each status's entry block
    /// only once. Because it starts at Normal, a character that starts Normal skips the Normal
    /// entry block.
    /// </summary>
    private CharacterStatus lastFrameState = CharacterStatus.Normal;
    /// <summary>
    /// Seconds an Imprisoned character stays imprisoned before Update returns it to Normal.
    /// </summary>
    private float imprisonedTime = 5f;
    /// <summary>
    /// Overwritten with Time.time each time Imprisoned is entered.
    /// </summary>
    private float imprisonedStartTime = -5f;
    private GameObject imprisonedEffect;
    private GameObject frozenEffect;
    public float ImprisonedTime { get { return imprisonedTime; } set { imprisonedTime = value; } }
    public AnemoSlimeEAO AnemoSlimeEAOShield = null;

    private StateMachine<Character> stateMachine;
    public StateMachine<Character> StateMachine { get { return stateMachine; } set { stateMachine = value; } }
    private BHTree.BehaviorTree behaviorTree;
    public BHTree.BehaviorTree BehaviorTree { get { return behaviorTree; } set { behaviorTree = value; } }
    private AbilityManager abilityManager;
    public AbilityManager AbilityManager { get { return abilityManager; } set { abilityManager = value; } }
    private ElementContainer elementContainer;
    public ElementContainer ElementContainer { get { return elementContainer; } set { elementContainer = value; } }
    private MovementAgent movementAgent;
    public MovementAgent MovementAgent { get { return movementAgent; } set { movementAgent = value; } }
    private bool isInvincible = false;
    public bool IsInvincible { get { return isInvincible; } set { isInvincible = value; } }
    public float AnimatorBaseSpeed = 1f;

    // 自动关联组件
    private Animator animator;
    public Animator Animator { get { return animator; } }
    private Rigidbody2D rb;
    public Rigidbody2D Rb { get { return rb; } }
    private SpriteRenderer spriteRenderer;
    public SpriteRenderer SpriteRenderer { get { return spriteRenderer; } }
    private CapsuleCollider2D capsuleCollider2D;
    public CapsuleCollider2D CapsuleCollider2D { get { return capsuleCollider2D; } }

    public bool elementEnabled = true;
    public bool stateEnabled = true;

    /// <summary>
    /// Flash length set by each HurtFlash call; Update clears the flash once this many seconds have
    /// passed since hurtStartTime.
    /// </summary>
    private float hurtDuration = 0.1f;
    private float hurtStartTime;
    private bool isHurting = false;



    // Awake可用于初始化单个角色状态，通常用于角色内部操作，与角色配置无关。
    // 特别是与其他角色/环境/UI 无关的操作。

    void Awake()
    {
        // GameManager adds Character to an already instantiated prefab, so Awake runs inside
        // AddComponent, before CharacterInfo or the controllers are assigned; only this
        // GameObject's own components are fetched here.
        animator = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        capsuleCollider2D = GetComponent<CapsuleCollider2D>();

        // Optional child objects for the frozen and imprisoned visuals; the null-conditional calls
        // let prefabs without them work, and both start hidden.
        frozenEffect = transform.Find("Frozen")?.gameObject;
        frozenEffect?.SetActive(false);
        imprisonedEffect = transform.Find("Imprisoned")?.gameObject;
        imprisonedEffect?.SetActive(false);
        // Resources.Load gives null when the shader is missing, and Death then skips the fade and
        // raises OnCharacterDeath at once. This also replaces any shader set in the Inspector.
        deathShader = Resources.Load<Shader>("Shaders/DissolveShader");
    }

    // Start 可用于角色配置，包括角色数据和角色控制器的初始化。
    void Start()
    {
        // Only the Player camp turns HP reaching zero into the Death status here. Other camps have
        // to handle death themselves.
        if (characterInfo != null && characterInfo.camp == Camp.Player)
        {
            // This runs in Start rather than Awake because CharacterInfo is assigned after
            // AddComponent has already run Awake.
            characterInfo.OnDeath.AddListener(OnDeath);
        }
    }

    private void OnDeath()
    {
        state = CharacterStatus.Death;
    }

    // Update 可用于更新角色状态，如HP、位置等。
    void Update()
    {

        // Statuses with no case here, such as Stopped set at game over, do nothing in this switch,
        // and only Normal ticks the state machine and behavior tree, so Frozen, Imprisoned and
        // Death all suspend them.
        switch (state)
        {
            case CharacterStatus.Normal:
                if (lastFrameState != state)
                {
                    lastFrameState = state;
                    // Restores the animation speed that a Frozen entry set to 0 and hides both
                    // effects when a status ends.
                    animator.speed = AnimatorBaseSpeed;
                    frozenEffect?.SetActive(false);
                    imprisonedEffect?.SetActive(false);
                    Debug.Log("TCharacterStatus CharacterStatus.Normal Enter");
                }
                stateMachine?.stateMachineUpdate();
                behaviorTree?.Update();
                break;
            case CharacterStatus.Frozen:
                if (lastFrameState != state)
                {
                    lastFrameState = state;
                    animator.speed = 0f;
                    // Setting the destination to the current position makes the movement agent
                    // stop where it is while frozen.
                    movementAgent.SetDestination(transform.position);
                    Debug.Log("TCharacterStatus CharacterStatus.Frozen Enter");
                    frozenEffect?.SetActive(true);
                    imprisonedEffect?.SetActive(false);
                }
                break;
            case CharacterStatus.Imprisoned:
                if (lastFrameState != state)
                {
                    lastFrameState = state;
                    // Starts the imprisonment clock; with the default 5 seconds, entering at
                    // Time.time 12 returns to Normal on the first frame at or after 17.
                    imprisonedStartTime = Time.time;
                    animator.speed = AnimatorBaseSpeed;
                    // Stops the running behavior, forces Idle and clears every other animator
                    // trigger so only the Imprisoned animation plays.
                    behaviorTree?.Interrupt();
                    stateMachine?.changeState("Idle");
                    CommonTool.SetOnlyTrigger(animator, "Imprisoned");
                    imprisonedEffect?.SetActive(true);
                    frozenEffect?.SetActive(false);
                }

                // HurtFlash can also end imprisonment early by setting Normal.
                if (Time.time - imprisonedStartTime >= imprisonedTime)
                {
                    state = CharacterStatus.Normal;
                }
                break;
            case CharacterStatus.Death:
                if (lastFrameState != state)
                {
                    lastFrameState = state;

                    // Hides the optional Shadow child so it does not stay visible under the fading
                    // sprite.
                    transform.Find("Shadow")?.gameObject.SetActive(false);
                    if (deathShader != null)
                    {
                        // Reading material gives this renderer its own material instance, so the
                        // shader swap and the _Fade values affect only this character.
                        spriteRenderer.material.shader = deathShader;
                        this.AttachTimer(2.5f, () =>
                        {
                            OnCharacterDeath?.Invoke(this);
                        }, updateHandler: (nowTime) =>
                        {
                            // The timer passes the elapsed seconds, so the fade value runs from 0
                            // to 1 over the 2.5 seconds.
                            spriteRenderer.material.SetFloat("_Fade", nowTime / 2.5f);
                        });
                    }
                    else
                    {
                        OnCharacterDeath?.Invoke(this);
                    }



                }
                break;
        }

        // Runs after the switch in every status, so a flash started while Frozen or during Death
        // still ends. Example: a 0.1 second flash started at Time.time 3.00 clears on the first
        // frame after 3.10.
        if (isHurting && Time.time - hurtStartTime > hurtDuration)
        {
            spriteRenderer.material.SetFloat("_FlashAmount", 0f);
            isHurting = false;
        }
    }

    /// <summary>
    /// Turns on the hit flash for hurtDuration seconds; calls during an active flash are ignored,
    /// keeping the first flash's length and start. A hit also breaks imprisonment by setting
    /// Normal, whose entry block then hides the effect.
    /// </summary>
    public void HurtFlash(float hurtDuration = 0.1f)
    {
        if (isHurting)
        {
            return;
        }
        if (state == CharacterStatus.Imprisoned)
        {
            state = CharacterStatus.Normal;
        }
        this.hurtDuration = hurtDuration;
        spriteRenderer.material.SetFloat("_FlashAmount", 1f);
        hurtStartTime = Time.time;
        isHurting = true;
    }

    /// <summary>
    /// Loaded in Awake from Resources; when null, Death skips the dissolve.
    /// </summary>
    public Shader deathShader;
}


/// <summary>
/// Authored per-character configuration that GameManager loads from Resources as
/// CharacterSO/&lt;name&gt;SO.
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObjects/CharacterDataSO")]
public class CharacterDataSO : ScriptableObject
{
    // 自动化策略配置。前台角色通过手动指令关联特定的状态机
    public string characterName;
    public Sprite avatar;
    public string title;
    public int level;
    /// <summary>
    /// Compared against the Character.Camp values.
    /// </summary>
    public int camp;
    /// <summary>
    /// GameManager replaces non-positive level, maxHp, atk and def with its own defaults.
    /// </summary>
    public float maxHp;
    public float atk;
    public float def;

    public GameObject prefab;
    public AbilityInfo[] abilities;

    /// <summary>
    /// GameManager builds the default state machine only when this is Slime, and a behavior tree
    /// unless it is none or empty.
    /// </summary>
    public string stateMachine;
    public string behaviorTree;
    public CharacterAudioClipConfig[] characterAudioClipConfigs;

    /// <summary>
    /// Linear search returning the first config whose audioName equals name; when none matches it
    /// logs an error and returns null, so callers must handle null.
    /// </summary>
    public CharacterAudioClipConfig GetClipConfigByName(string name)
    {
        for (int i = 0; i < characterAudioClipConfigs.Length; i++)
        {
            if (characterAudioClipConfigs[i].audioName == name)
            {
                return characterAudioClipConfigs[i];
            }
        }
        Debug.LogError($"CharacterDataSO GetClipConfigByName Name:{name} Not Found");
        return null;
    }
}

/// <summary>
/// Live stats for one character. HP changes go through TakeDamage and TakeHeal, which keep HP
/// between 0 and maxHP and raise the events below.
/// </summary>
public class CharacterInfo
{
    public int level;
    public float maxHP;
    public float HP;
    public float atk;
    public float def;
    public int camp;

    public UnityEvent OnDeath = new UnityEvent();
    /// <summary>
    /// Raised with the new HP and maxHP after any damage or heal.
    /// </summary>
    public UnityEvent<float, float> OnHealthChanged = new UnityEvent<float, float>();
    /// <summary>
    /// Receives the damage value as passed in, not the HP actually lost.
    /// </summary>
    public UnityEvent<float> OnDamage = new UnityEvent<float>();

    /// <summary>
    /// Non-positive damage and hits on a character already at 0 HP are ignored, so OnDeath fires
    /// only once. Overkill clamps to exactly 0: with HP 100 and damage 150, HP becomes 0,
    /// OnHealthChanged gets (0, maxHP), OnDamage gets 150, then OnDeath fires.
    /// </summary>
    public void TakeDamage(float damageValue)
    {
        if (damageValue <= 0f || HP <= 0f)
        {
            return;
        }
        HP -= damageValue;
        HP = Mathf.Clamp(HP, 0f, maxHP);
        OnHealthChanged.Invoke(HP, maxHP);
        OnDamage.Invoke(damageValue);
        if (HP == 0f)
        {
            OnDeath?.Invoke();
        }
    }

    /// <summary>
    /// Ignores non-positive values and caps HP at maxHP: HP 14900 of 15000 healed by 300 ends at
    /// 15000.
    /// </summary>
    public void TakeHeal(float healValue)
    {
        if (healValue <= 0f)
        {
            return;
        }
        HP += healValue;
        HP = Mathf.Clamp(HP, 0f, maxHP);
        OnHealthChanged.Invoke(HP, maxHP);
    }

    /// <summary>
    /// Fraction of HP left, clamped to 0 to 1; 7500 of 15000 gives 0.5.
    /// </summary>
    public float GetNormalizedHealth()
    {
        return Mathf.Clamp01(HP / maxHP);
    }
}
