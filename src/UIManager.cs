/*
 * Singleton that builds and rewires the battle HUD. Awake finds the panels under UIRoot by path,
 * loads the character slot prefab and wires the three result buttons. Slots, the player panel and
 * the ability panel are bound per character to its health, elements and abilities.
 * SwapPlayerCharacter moves those bindings between characters, and ShowResult fades in the win or
 * lose screen. characterSlotGOMap ties each party member to its slot so later calls can find it.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIManager : Singleton<UIManager>
{
    /// <summary>
    /// Must be assigned before Awake, since every lookup starts here. A wrong path makes Find
    /// return null and the following GetComponent throw.
    /// </summary>
    public Transform UIRoot;

    private Transform enemyPanel;
    private Transform playerPanel;
    private Transform characterPanel;
    private CanvasGroup characterPanelCanvasGroup;
    private Transform abilityPanel;
    private Transform resultPanel;

    private GameObject pfCharacterSlot;

    /// <summary>
    /// These serialized button fields are overwritten in Awake by lookups under AbilityPanel, so
    /// values set in the inspector are replaced.
    /// </summary>
    [SerializeField]
    public MyButton AttButton;
    [SerializeField]
    public MyButton EButton;
    [SerializeField]
    public MyButton QButton;
    [SerializeField]
    public MyButton DashButton;

    /// <summary>
    /// Appended in slot creation order by CreateCharacterSlot and never pruned by
    /// RemoveCharacterSlot.
    /// </summary>
    public List<MyButton> CharacterButtons;

    /// <summary>
    /// Adding the same character twice makes Dictionary.Add throw ArgumentException.
    /// </summary>
    Dictionary<Character, GameObject> characterSlotGOMap = new Dictionary<Character, GameObject>();

    private void Awake()
    {
        characterPanel = UIRoot.Find("Canvas/CharacterPanel");
        characterPanelCanvasGroup = characterPanel.GetComponent<CanvasGroup>();
        playerPanel = UIRoot.Find("Canvas/PlayerPanel");
        enemyPanel = UIRoot.Find("Canvas/EnemyPanel");
        abilityPanel = UIRoot.Find("Canvas/AbilityPanel");
        pfCharacterSlot = Resources.Load("Prefabs/UI/CharacterSlot") as GameObject;
        AttButton = UIRoot.Find("Canvas/AbilityPanel/AttPanel/Button").GetComponent<MyButton>();
        EButton = UIRoot.Find("Canvas/AbilityPanel/EPanel/Button").GetComponent<MyButton>();
        QButton = UIRoot.Find("Canvas/AbilityPanel/QPanel/Button").GetComponent<MyButton>();
        DashButton = UIRoot.Find("Canvas/AbilityPanel/DashPanel/Button").GetComponent<MyButton>();

        CharacterButtons = new List<MyButton>();
        resultPanel = UIRoot.Find("Canvas/ResultPanel");
        // Each result button listens on its Background child. Retry loads scene 1, while Sanlian
        // and Tuichu both load scene 0.
        resultPanel.Find("SanlianButton/Background").GetComponent<Button>().onClick.AddListener(SanlianButtonClicked);
        resultPanel.Find("TuichuButton/Background").GetComponent<Button>().onClick.AddListener(TuichuButtonClicked);
        resultPanel.Find("RetryButton/Background").GetComponent<Button>().onClick.AddListener(RetryButtonClicked);
    }

    private void RetryButtonClicked()
    {
        // Cancelling timers, destroying ability objects and restoring time scale before loading
        // keeps this battle's scheduled work and any pause from carrying into the next scene.
        Timer.CancelAllRegisteredTimers();
        GameManager.Instance.DestroyAllAO();
        Time.timeScale = 1;
        SceneManager.LoadScene(1);
    }

    private void TuichuButtonClicked()
    {
        Timer.CancelAllRegisteredTimers();
        GameManager.Instance.DestroyAllAO();
        Time.timeScale = 1;
        SceneManager.LoadScene(0);
    }

    private void SanlianButtonClicked()
    {
        Timer.CancelAllRegisteredTimers();
        GameManager.Instance.DestroyAllAO();
        Time.timeScale = 1;
        SceneManager.LoadScene(0);
    }

    public void CreateCharacterSlot(Character character)
    {
        var slotGO = Instantiate(pfCharacterSlot);
        // SetParent keeps the world transform by default, which can change the local scale, so the
        // scale is reset to one afterwards.
        slotGO.transform.SetParent(characterPanel);
        slotGO.transform.localScale = Vector3.one;

        GameObject selectedGO = slotGO.transform.Find("Selected").gameObject;

        // The map is still empty only for the first slot, so that slot alone starts with its
        // Selected marker on; SwapPlayerCharacter moves the marker later.
        if (characterSlotGOMap.Count == 0)
            selectedGO.SetActive(true);
        else
            selectedGO.SetActive(false);

        // Because the button is added once per call, CharacterButtons[i] belongs to the i-th slot
        // created.
        CharacterButtons.Add(slotGO.transform.Find("MyButton").GetComponent<MyButton>());

        slotGO.transform.Find("Name").gameObject.GetComponent<TextMeshProUGUI>().SetText(character.CharacterDataSO.characterName);
        slotGO.transform.Find("HealthBar").GetComponent<UIHealthBarController>().BindCharacter(character);
        slotGO.transform.Find("Avater").gameObject.GetComponent<Image>().sprite = character.CharacterDataSO.avatar;
        characterSlotGOMap.Add(character, slotGO);
    }

    public void RemoveCharacterSlot(Character character)
    {
        // Unknown characters are ignored. Otherwise the health listener is removed before the slot
        // is destroyed, so the character's event no longer reaches a destroyed bar.
        if (!characterSlotGOMap.ContainsKey(character)) return;
        GameObject slotGO = characterSlotGOMap[character];
        slotGO.transform.Find("HealthBar").GetComponent<UIHealthBarController>().UnBindCharacter(character);
        Destroy(slotGO);
    }

    /// <summary>
    /// Binds the single shared player panel. The health bar's BindCharacter only adds a listener,
    /// so an earlier character must be unbound first, as SwapPlayerCharacter does.
    /// </summary>
    public void CreatePlayerPanel(Character character)
    {
        var characterData = character.CharacterDataSO;
        var characterInfo = character.CharacterInfo;

        playerPanel.transform.Find("Level").GetComponent<TextMeshProUGUI>().SetText($"Lv.{characterInfo.level}");
        playerPanel.transform.Find("HealthBar").GetComponent<UIHealthBarController>().BindCharacter(character);
        playerPanel.transform.Find("ElementContainer").GetComponent<UIElementContainerController>().BindCharacter(character);
    }

    public void RemovePlayerPanel(Character character)
    {
        playerPanel.transform.Find("HealthBar").GetComponent<UIHealthBarController>().UnBindCharacter(character);
        playerPanel.transform.Find("ElementContainer").GetComponent<UIElementContainerController>().UnBindCharacter(character);
    }

    /// <summary>
    /// Binds the normal attack, elemental skill and elemental burst panels to the matching
    /// abilities; the dash panel is not bound here.
    /// </summary>
    public void CreateAbilityPanel(Character character)
    {
        GameObject attPanel = abilityPanel.transform.Find("AttPanel").gameObject;
        GameObject ePanel = abilityPanel.transform.Find("EPanel").gameObject;
        GameObject qPanel = abilityPanel.transform.Find("QPanel").gameObject;

        attPanel.GetComponent<UIAbilityPanelController>().BindAbility(character.AbilityManager.GetAbilityByKind(AbilityKind.NormalAttack));
        ePanel.GetComponent<UIAbilityPanelController>().BindAbility(character.AbilityManager.GetAbilityByKind(AbilityKind.ElementalSkill));
        qPanel.GetComponent<UIAbilityPanelController>().BindAbility(character.AbilityManager.GetAbilityByKind(AbilityKind.ElementalBurst));
    }

    /// <summary>
    /// Mirrors CreateAbilityPanel and needs the same character that was bound, so the same ability
    /// instances are unbound.
    /// </summary>
    public void RemoveAbiliryPanel(Character character)
    {
        GameObject attPanel = abilityPanel.transform.Find("AttPanel").gameObject;
        GameObject ePanel = abilityPanel.transform.Find("EPanel").gameObject;
        GameObject qPanel = abilityPanel.transform.Find("QPanel").gameObject;

        attPanel.GetComponent<UIAbilityPanelController>().UnBindAbility(character.AbilityManager.GetAbilityByKind(AbilityKind.NormalAttack));
        ePanel.GetComponent<UIAbilityPanelController>().UnBindAbility(character.AbilityManager.GetAbilityByKind(AbilityKind.ElementalSkill));
        qPanel.GetComponent<UIAbilityPanelController>().UnBindAbility(character.AbilityManager.GetAbilityByKind(AbilityKind.ElementalBurst));
    }

    public void CreateEnemyPanel(Character character)
    {
        var characterData = character.CharacterDataSO;
        var characterInfo = character.CharacterInfo;

        enemyPanel.transform.Find("Name").GetComponent<TextMeshProUGUI>().SetText(characterData.characterName);
        enemyPanel.transform.Find("Title").GetComponent<TextMeshProUGUI>().SetText(characterData.title);
        enemyPanel.transform.Find("Level").GetComponent<TextMeshProUGUI>().SetText($"Lv.{characterInfo.level}");
        enemyPanel.transform.Find("HealthBar").GetComponent<UIHealthBarController>().BindCharacter(character);
        enemyPanel.transform.Find("ElementContainer").GetComponent<UIElementContainerController>().BindCharacter(character);
    }

    public void RemoveEnemyPanel(Character character)
    {
        enemyPanel.transform.Find("HealthBar").GetComponent<UIHealthBarController>().UnBindCharacter(character);
        enemyPanel.transform.Find("ElementContainer").GetComponent<UIElementContainerController>().UnBindCharacter(character);
    }

    public void SwapPlayerCharacter(Character oldCharacter, Character newCharacter)
    {
        // Both characters must already have slots, or the indexer throws KeyNotFoundException.
        characterSlotGOMap[oldCharacter].transform.Find("Selected").gameObject.SetActive(false);
        characterSlotGOMap[newCharacter].transform.Find("Selected").gameObject.SetActive(true);

        var oldHealthBarController = playerPanel.transform.Find("HealthBar").GetComponent<UIHealthBarController>();
        var oldElementContainer = playerPanel.transform.Find("ElementContainer").GetComponent<UIElementContainerController>();
        // The old character is unbound before the new one is bound, so the shared health bar and
        // element container follow only the active character; the ability panels are swapped the
        // same way below.
        oldHealthBarController.UnBindCharacter(oldCharacter);
        oldElementContainer.UnBindCharacter(oldCharacter);
        oldHealthBarController.BindCharacter(newCharacter);
        oldElementContainer.BindCharacter(newCharacter);

        RemoveAbiliryPanel(oldCharacter);
        CreateAbilityPanel(newCharacter);
    }

    /// <summary>
    /// EnableSwap and DisableSwap only set the character panel's alpha to 1 or 0.5; interactability
    /// is unchanged here.
    /// </summary>
    public void EnableSwap()
    {
        characterPanelCanvasGroup.alpha = 1;
    }

    public void DisableSwap()
    {
        characterPanelCanvasGroup.alpha = 0.5f;
    }

    public void CharacterDeath(Character character)
    {
        var slot = characterSlotGOMap[character];
        var avatar = slot.transform.Find("Avater").GetComponent<Image>();
        // The material is copied before the grayscale change, so the change affects only this
        // avatar and not other Images sharing the original material.
        Material material = Instantiate(avatar.material);
        material.SetFloat("_GrayscaleAmount", 1);
        avatar.material = material;
    }

    public void ShowResult(bool isWin)
    {
        resultPanel.gameObject.SetActive(true);
        resultPanel.GetComponent<CanvasGroup>().alpha = 0;
        // The panel starts at alpha 0. Over one second, the timer's progress callback writes its
        // ratio into the alpha, so the panel fades in.
        this.AttachTimer(1f, null, ratio => { resultPanel.GetComponent<CanvasGroup>().alpha = ratio; });
        Transform textGOTrans = resultPanel.Find("ResultText");
        if (isWin)
        {
            // Win layout: the text sits at y 256 in white, the item slots and the Sanlian button
            // are shown, and Tuichu moves to x 234.64 beside it. Retry stays hidden in both
            // outcomes.
            textGOTrans.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 256);
            textGOTrans.GetComponent<TextMeshProUGUI>().SetText("挑战成功");
            textGOTrans.GetComponent<TextMeshProUGUI>().color = Color.white;
            resultPanel.Find("ItemSlots").gameObject.SetActive(true);
            resultPanel.Find("SanlianButton").gameObject.SetActive(true);
            resultPanel.Find("TuichuButton").gameObject.SetActive(true);
            resultPanel.Find("TuichuButton").GetComponent<RectTransform>().anchoredPosition = new Vector2(234.64f, -241);
            resultPanel.Find("TuichuButton/Text (TMP)").GetComponent<TextMeshProUGUI>().SetText("拒绝领取");
            resultPanel.Find("RetryButton").gameObject.SetActive(false);
        }
        else
        {
            // Lose layout: the text sits lower at y 80 in a red tint, the items and Sanlian are
            // hidden, and Tuichu is centred at x 0 as the only button.
            textGOTrans.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 80);
            textGOTrans.GetComponent<TextMeshProUGUI>().SetText("挑战失败");
            textGOTrans.GetComponent<TextMeshProUGUI>().color = new Color32(243, 112, 112, 255);
            resultPanel.Find("ItemSlots").gameObject.SetActive(false);
            resultPanel.Find("SanlianButton").gameObject.SetActive(false);
            resultPanel.Find("TuichuButton").gameObject.SetActive(true);
            resultPanel.Find("TuichuButton").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -241);
            resultPanel.Find("TuichuButton/Text (TMP)").GetComponent<TextMeshProUGUI>().SetText("退出挑战");
            resultPanel.Find("RetryButton").gameObject.SetActive(false);
        }
    }
}
