/*
 * Keeps the player's party and which member is active, and swaps between them. Members join
 * through AddCharacter, which parks and disables them, and InitActiveCharacter then activates one.
 * Each frame Update recomputes whether swapping is allowed (active member in Normal status,
 * CharacterStateFree set, no cooldown), tells the UI only when that changes, and maps keys 1 to 4
 * to indices 0 to 3. A swap moves the new member to the old one's position, starts a 0.8 second
 * cooldown and raises OnCharacterSwaped; a member's death swaps in the first living member or ends
 * the game as a loss.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class CharacterManager : Singleton<CharacterManager>
{
    private List<Character> characters = new List<Character>();

    // 多个模块访问
    private int nowActiveCharacterIndex = 0;
    private bool isCoolingDown = false;
    private bool characterStateFree = true;

    private bool swapEnabled = true;

    /// <summary>
    /// Setting either flag recomputes swap permission at once, so the swap UI reacts without
    /// waiting for the next Update.
    /// </summary>
    public bool IsCoolingDown
    {
        get { return isCoolingDown; }
        set
        {
            isCoolingDown = value;
            UpdateSwapEnabled();
        }
    }

    public bool CharacterStateFree
    {
        get { return characterStateFree; }
        set
        {
            characterStateFree = value;
            UpdateSwapEnabled();
        }
    }

    public int NowActiveCharacterIndex { get { return nowActiveCharacterIndex; } }
    public List<Character> Characters { get { return characters; } }

    public delegate void SwapCharacterHandler(Character oldCharacter, Character newCharacter);
    public event SwapCharacterHandler OnCharacterSwaped;

    /// <summary>
    /// Reads characters[nowActiveCharacterIndex], so at least one member must have been added. The
    /// UI is called only when the result flips, not every frame.
    /// </summary>
    private void UpdateSwapEnabled()
    {
        bool rst = characters[nowActiveCharacterIndex].State == CharacterStatus.Normal && characterStateFree && !isCoolingDown;
        if (swapEnabled == rst)
        {
            return;
        }

        swapEnabled = rst;
        if (swapEnabled)
        {
            UIManager.Instance.EnableSwap();
        }
        else
        {
            UIManager.Instance.DisableSwap();
        }
    }

    void Update()
    {
        UpdateSwapEnabled();
        // The else-if chain handles one key per frame; if several are pressed together, the lowest
        // number wins.
        if (swapEnabled && Input.GetKeyDown(KeyCode.Alpha1))
        {
            SwapCharacter(0);
        }
        else if(swapEnabled && Input.GetKeyDown(KeyCode.Alpha2))
        {
            SwapCharacter(1);
        }
        else if(swapEnabled && Input.GetKeyDown(KeyCode.Alpha3))
        {
            SwapCharacter(2);
        }
        else if(swapEnabled && Input.GetKeyDown(KeyCode.Alpha4))
        {
            SwapCharacter(3);
        }
    }

    // 角色管理
    public void AddCharacter(Character character)
    {
        characters.Add(character);
        // Deactivating here means every member starts parked and disabled until
        // InitActiveCharacter or a swap activates it.
        DeactivateCharacter(character);

        UIManager.Instance.CreateCharacterSlot(character);

        character.OnCharacterDeath += OnCharacterDeath;
    }

    /// <summary>
    /// Picks the lowest index with HP above 0, not the member nearest the active one; the dead
    /// member has HP 0 and is skipped. The member swapped in is invincible for 0.5 seconds.
    /// </summary>
    private void OnCharacterDeath(Character character)
    {
        UIManager.Instance.CharacterDeath(character);

        int nextAlive = -1;
        for(int i=0; i<characters.Count; i++)
        {
            if (characters[i].CharacterInfo.HP > 0)
            {
                nextAlive = i;
                break;
            }
        }
        if (nextAlive == -1)
        {
            GameManager.Instance.GameOver(false);
        }
        else
        {
            SwapCharacter(nextAlive);
            characters[nextAlive].IsInvincible = true;
            this.AttachTimer(0.5f, () =>
            {
                characters[nextAlive].IsInvincible = false;
            });
        }
    }

    public void RemoveCharacter(Character character)
    {
        characters.Remove(character);

        UIManager.Instance.RemoveCharacterSlot(character);
    }

    /// <summary>
    /// Other members are not deactivated here; AddCharacter has already done that.
    /// </summary>
    public void InitActiveCharacter(int index, Vector2 pos)
    {
        if (index >= characters.Count)
        {
            Debug.LogWarning("InitActiveCharacter index >= characters.Count");
            return;
        }
        characters[index].transform.position = pos;
        ActivateCharacter(characters[index]);

        nowActiveCharacterIndex = index;

        UIManager.Instance.CreatePlayerPanel(characters[index]);
        UIManager.Instance.CreateAbilityPanel(characters[index]);
    }
    /// <summary>
    /// Rejects a swap during game over, to the active index, to an out-of-range index, or to a
    /// member at 0 HP.
    /// </summary>
    public void SwapCharacter(int index)
    {
        if (GameManager.Instance.isGameOver)
        {
            return;
        }

        if (index == NowActiveCharacterIndex)
        {
            return;
        }
        if (index < 0 || index >= characters.Count)
        {
            return;
        }
        if (characters[index].CharacterInfo.HP <= 0)
        {
            return;
        }

        UIManager.Instance.SwapPlayerCharacter(characters[nowActiveCharacterIndex], characters[index]);

        // The position is copied before the old member is deactivated, which would move it to
        // (-300, -300).
        characters[index].gameObject.transform.position = characters[NowActiveCharacterIndex].gameObject.transform.position;

        DeactivateCharacter(characters[NowActiveCharacterIndex]);
        ActivateCharacter(characters[index]);

        // Raised before the index changes, so NowActiveCharacterIndex still names the old member
        // here.
        OnCharacterSwaped?.Invoke(characters[NowActiveCharacterIndex], characters[index]);

        nowActiveCharacterIndex = index;
        AudioManager.Instance.PlaySound(AudioManager.SoundEffects.SoundSwapCharacterSuccess);
        // Goes through the property so swapping is disabled at once; the timer clears it after 0.8
        // seconds.
        IsCoolingDown = true;
        this.AttachTimer(0.8f, () =>
        {
            IsCoolingDown = false;
        });
    }

    // 角色激活管理
    // 激活角色意味着该角色将接受玩家输入。
    // 同样，需要关闭角色的移动代理、状态机

    private void ActivateCharacter(Character character)
    {
        character.enabled = true;
        character.StateMachine.changeState("Idle");
        character.MovementAgent.enabled = true;
        GameManager.Instance.CameraFollow(character.transform);

        SPBar.Instance.SetCharacter(character);
    }

    private void DeactivateCharacter(Character character)
    {
        // Parks the member at (-300, -300) and disables its component so its Update stops;
        // changing to Idle drops any state in progress.
        character.transform.position = new Vector3(-300, -300, 0);
        character.MovementAgent.enabled = false;
        character.StateMachine.changeState("Idle");
        character.enabled = false;

    }
}
