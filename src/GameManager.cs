/*
 * Sets up and runs a battle scene. Start goes in a fixed order: it creates the Player parent
 * object, reads the chosen characters and level from DataCrossScene (or defaults when absent),
 * builds each character through InitOneCharacter and registers it with CharacterManager, activates
 * the first at (0, -5), hides the joystick, and adds the LevelDirector subclass for the level.
 * GameOver stops every party member and shows the result, and Escape toggles the exit panel.
 */
using UnityEngine;

using Cinemachine;

public class GameManager : Singleton<GameManager>
{
    public CinemachineVirtualCamera MainCamera;
    public CinemachineVirtualCamera EnemyCamera;
    public CinemachineVirtualCamera ZhenLongCamera;

    GameObject player;

    string[] playerCharacters;
    LevelDirector.Level level;
    LevelDirector levelDirector;
    public int BossState = 1;

    public FloatingJoystick FixedJoystick;

    /// <summary>
    /// Set by GameOver; CharacterManager.SwapCharacter refuses swaps while it is true.
    /// </summary>
    public bool isGameOver = false;

    public UITimer UITimer;

    public GameObject ExitPanel;

    // Start is called before the first frame update
    void Start()
    {
        // LoadLevelData must run before InitCharacters, which reads playerCharacters, and InitGame
        // before both, since characters are parented to player.
        InitGame();
        LoadLevelData();
        InitCharacters();
        InitUI();
        InitLevel();
        // GlobalDamageFactor is static, so it is reset here at each scene start.
        Ability.GlobalDamageFactor = 1f;
    }

    private void InitLevel()
    {
        GameObject levelDirectorObj = new GameObject("LevelDirector");
        // An unknown level logs an error and leaves levelDirector null, so StartLevel is skipped.
        switch (level)
        {
            case LevelDirector.Level.Xiangling:
                levelDirector = levelDirectorObj.AddComponent<XianglingLevelDirector>();
                break;
            case LevelDirector.Level.Zhongli:
                levelDirector = levelDirectorObj.AddComponent<ZhongliLevelDirector>();
                break;
            default:
                Debug.LogError($"InitBossFight bossLevel: {level} Not Found");
                break;
        }
        levelDirector?.StartLevel();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (ExitPanel.activeSelf)
            {
                ExitPanel.SetActive(false);
            }
            else
            {
                ExitPanel.SetActive(true);
            }
        }
    }

    private void InitGame()
    {
        player = new GameObject("Player");
    }

    private void LoadLevelData()
    {
        DataCrossScene dataCrossScene = FindObjectOfType<DataCrossScene>();
        if (dataCrossScene)
        {
            playerCharacters = dataCrossScene.playerCharacters.ToArray();
            level = dataCrossScene.level;
        }
        else
        {
            // Defaults used when the scene starts without selection data.
            playerCharacters = new string[] { "PyroSlime", "HydroSlime", "ElectroSlime", "DendroSlime" };
            level = LevelDirector.Level.Zhongli;
        }
    }

    private void InitCharacters()
    {
        foreach (string name in playerCharacters)
        {
            var o = InitOneCharacter(name);
            o.gameObject.transform.SetParent(player.transform);
            CharacterManager.Instance.AddCharacter(o);
        }
        // Index 0 is the first name in playerCharacters.
        CharacterManager.Instance.InitActiveCharacter(0, new Vector2(0, -5));
    }

    /// <summary>
    /// rst true means a win. Stopped has no case in Character.Update, so every member's state
    /// machine and behavior tree stop ticking, and each is also marked invincible.
    /// </summary>
    public void GameOver(bool rst)
    {
        levelDirector.PlayerDeath();
        foreach (var character in CharacterManager.Instance.Characters)
        {
            character.State = CharacterStatus.Stopped;
            character.IsInvincible = true;
        }
        isGameOver = true;
        UIManager.Instance.ShowResult(rst);
        if (rst)
        {
            AudioManager.Instance.PlaySound(AudioManager.SoundEffects.Success);
        }
        else
        {
            AudioManager.Instance.PlaySound(AudioManager.SoundEffects.Failure);
        }
    }

    public void DestroyAllAO()
    {
        AbilityObject[] aos = FindObjectsOfType<AbilityObject>();
        foreach (var ao in aos)
        {
            Destroy(ao.gameObject);
        }
    }

    /// <summary>
    /// Builds a character from its data asset; for example PyroSlime loads CharacterSO/PyroSlimeSO.
    /// Character is added at runtime, so its Awake runs inside AddComponent and its Start later,
    /// after the stats and controllers below are set.
    /// </summary>
    public Character InitOneCharacter(string characterName)
    {
        CharacterDataSO characterDataSO = Resources.Load<CharacterDataSO>("CharacterSO/" + characterName + "SO");

        GameObject oneCharacter = Instantiate(characterDataSO.prefab, Vector3.zero, Quaternion.identity);
        Character characterController = oneCharacter.AddComponent<Character>();
        characterController.CharacterDataSO = characterDataSO;

        CharacterInfo characterInfo = new CharacterInfo();
        // Non-positive asset values fall back to level 70, maxHP 15000, atk 100 and def 50; HP
        // starts full.
        characterInfo.level = (characterDataSO.level > 0) ? characterDataSO.level : 70;
        characterInfo.maxHP = (characterDataSO.maxHp > 0) ? (characterDataSO.maxHp) : (15000);
        characterInfo.HP = characterInfo.maxHP;
        characterInfo.atk = (characterDataSO.atk > 0) ? (characterDataSO.atk) : (100);
        characterInfo.def = (characterDataSO.def > 0) ? (characterDataSO.def) : (50);
        characterInfo.camp = characterDataSO.camp;
        characterController.CharacterInfo = characterInfo;

        characterController.MovementAgent = oneCharacter.AddComponent<MovementAgent>();
        characterController.ElementContainer = oneCharacter.AddComponent<ElementContainer>();
        AbilityManager abilityManager = oneCharacter.AddComponent<AbilityManager>();
        // Each ability starts at level 0 and gets a hitbox made from pfHitbox as a child at the
        // character's origin, linked both ways and disabled until used. The ability tree is built
        // after HitBox is set, so the factory receives it.
        foreach (AbilityInfo aInfo in characterDataSO.abilities)
        {
            Ability a = new Ability();
            a.Owner = characterController;
            a.Level = 0;
            a.AbilityInfo = aInfo;
            if (a.AbilityInfo.pfHitbox != null)
            {
                GameObject hitBoxObj = GameObject.Instantiate(a.AbilityInfo.pfHitbox);
                hitBoxObj.transform.SetParent(characterController.transform);
                hitBoxObj.transform.localPosition = Vector3.zero;

                HitBox hitBox = hitBoxObj.GetComponent<HitBox>();
                a.HitBox = hitBox;
                hitBox.Ability = a;
                hitBox.disableHitbox();
            }
            a.AbilityTreeRoot = AbilityFactory.CreateAbilityTree(a);
            abilityManager.RegisterAbility(a);
        }
        characterController.AbilityManager = abilityManager;

        // Only Slime gets a state machine, and CharacterManager calls StateMachine.changeState on
        // every party member, so members need this config.
        if (characterDataSO.stateMachine == "Slime")
        {
            Debug.Log($"Generate Character Default StateMachine {characterDataSO.characterName}");
            var sm = new StateMachine<Character>(characterController);
            sm.registerState("Idle", new CharacterIdle());
            sm.registerState("Run", new CharacterRun());
            sm.registerState("Dash", new CharacterDash());
            sm.registerState("Stun", new CharacterStun());
            sm.registerState("CastAtt", new CharacterCastAbility(AbilityKind.NormalAttack));
            sm.registerState("CastE", new CharacterCastAbility(AbilityKind.ElementalSkill));
            sm.registerState("CastQ", new CharacterCastAbility(AbilityKind.ElementalBurst));
            characterController.StateMachine = sm;
        }
        // none or an empty string means no behavior tree.
        if (characterDataSO.behaviorTree != "none" && characterDataSO.behaviorTree != "")
        {
            characterController.BehaviorTree = BehaviorTreeFactory.CreateBHTreeByCharacter(characterController);
        }

        return characterController;
    }

    private void InitUI()
    {
        FixedJoystick.gameObject.SetActive(false);
    }

    public void CameraFollow(Transform t)
    {
        MainCamera.Follow = t;
    }
}
