/*
 * Central factory for floating combat text. Awake loads the popup prefab and fills static maps
 * from reaction types to colours and labels. CreateDamagePopup and CreateReactionPopup pick
 * colour, font sizes and a random offset around a target transform. Each then instantiates a Popup
 * and configures it immediately, before its Start runs. The maps are only filled by Awake, so
 * popups can't be created before the manager has awoken.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PopupManager : Singleton<PopupManager>
{
    public enum PopupType {
        EnemyDamaged,
        PlayerDamaged,
        Reaction
    }

    private GameObject pfPopup;
    /// <summary>
    /// Static, so code can read it through ReactionColorMap without a manager reference. Awake
    /// replaces the dictionary with a freshly built one.
    /// </summary>
    private static Dictionary<Type, Color> reactionColorMap;
    private static Dictionary<Type, string> reactionNameMap;

    public static Dictionary<Type, Color> ReactionColorMap { get => reactionColorMap; set => reactionColorMap = value; }
    public static Dictionary<Type, string> ReactionNameMap { get => reactionNameMap; set => reactionNameMap = value; }

    /// <summary>
    /// Enemy damage at or above this value uses the critical font sizes.
    /// </summary>
    public float criticalAmount = 30;
    public float liveTime = 1f;
    public float normalStartFontSize = 13;
    public float normalEndFontSize = 8;
    public float criticalStartFontSize = 30;
    public float criticalEndFontSize = 10;
    public float reactionStartFontSize = 8;
    public float reactionEndFontSize = 6;
    public float fontSizeChangeSpeed = 100;
    public float moveUpDistance = 0.5f;
    public float moveUpSpeed = 0.2f;


    void Awake()
    {
        pfPopup = Resources.Load<GameObject>("Prefabs/Popup");
        reactionColorMap = new Dictionary<Type, Color>();
        // AttachReaction gets a colour here but has no entry in the name map below. It can tint
        // damage numbers, but it never produces a reaction popup.
        reactionColorMap.Add(typeof(VaporizeReaction), new Color32(244, 200, 90, 255));
        reactionColorMap.Add(typeof(MeltReaction), new Color32(244, 200, 90, 255));
        reactionColorMap.Add(typeof(FrozenReaction), new Color32(172, 253, 255, 255));
        reactionColorMap.Add(typeof(ElectroChargedReaction), new Color32(210, 151, 255, 255));
        reactionColorMap.Add(typeof(SuperconductReaction), new Color32(177, 178, 255, 255));
        reactionColorMap.Add(typeof(OverloadedReaction), new Color32(199, 121, 165, 255));
        reactionColorMap.Add(typeof(SwirlReaction), new Color32(139, 251, 196, 255));
        reactionColorMap.Add(typeof(CrystallizeReaction), new Color32(247, 222, 170, 255));
        reactionColorMap.Add(typeof(AttachReaction), new Color32(99, 196, 255, 255));

        reactionNameMap = new Dictionary<Type, string>();
        reactionNameMap.Add(typeof(VaporizeReaction), "蒸发");
        reactionNameMap.Add(typeof(MeltReaction), "融化");
        reactionNameMap.Add(typeof(FrozenReaction), "冻结");
        reactionNameMap.Add(typeof(ElectroChargedReaction), "感电");
        reactionNameMap.Add(typeof(SuperconductReaction), "超导");
        reactionNameMap.Add(typeof(OverloadedReaction), "超载");
        reactionNameMap.Add(typeof(SwirlReaction), "扩散");
        reactionNameMap.Add(typeof(CrystallizeReaction), "结晶");
    }

    void Update()
    {

    }

    /// <summary>
    /// reactionType may be null, or may have no colour entry; either way the number stays white.
    /// </summary>
    public void CreateDamagePopup(Transform t, float damageAmount, Type reactionType)
    {
        Color popupColor = Color.white;
        if (reactionType != null && ReactionColorMap.ContainsKey(reactionType))
        {
            popupColor = ReactionColorMap[reactionType];
        }

        float startFontSize;
        float endFontSize;
        // Hits on the Player-tagged object never use critical sizing, whatever the amount.
        if (t.gameObject.CompareTag("Player"))
        {
            startFontSize = normalStartFontSize;
            endFontSize = normalEndFontSize;
        }
        else
        {
            // The test uses the raw float, but the label is rounded. So 29.6 displays "30" yet
            // stays at normal size.
            if (damageAmount >= criticalAmount)
            {
                startFontSize = criticalStartFontSize;
                endFontSize = criticalEndFontSize;
            }
            else
            {
                startFontSize = normalStartFontSize;
                endFontSize = normalEndFontSize;
            }
        }

        // Adds a random offset in the XY plane with Z at 0. X falls in [-1.5, 0.5], so damage
        // numbers lean left of the target.
        Vector3 popupOffset = new Vector2(UnityEngine.Random.Range(-1.5f, 0.5f), UnityEngine.Random.Range(-1.0f, 1.0f));

        GameObject popupGO = Instantiate(pfPopup, t.position + popupOffset, Quaternion.identity);
        Popup popup = popupGO.GetComponent<Popup>();
        popup.Setup(damageAmount.ToString("0"), popupColor, startFontSize, liveTime);
        popup.SetFontChange(endFontSize, fontSizeChangeSpeed);
        // Damage popups grow from the start size down to the end size, e.g. 30 to 10 for
        // criticals, while rising.
        popup.SetMoveUp(moveUpDistance, moveUpSpeed);
    }

    /// <summary>
    /// Types without a label, including null and AttachReaction, return without creating anything.
    /// </summary>
    public void CreateReactionPopup(Transform transform, Type reactionType)
    {
        string popupString;
        if (reactionType != null && ReactionNameMap.ContainsKey(reactionType))
        {
            popupString = ReactionNameMap[reactionType];
        }
        else
        {
            return;
        }

        Color popupColor = Color.white;
        if (reactionType != null && ReactionColorMap.ContainsKey(reactionType))
        {
            popupColor = ReactionColorMap[reactionType];
        }

        float startFontSize = reactionStartFontSize;
        // X falls in [-0.5, 1.5], the mirror of the damage range, so labels lean right of the
        // target. No font change is set, so the label keeps reactionStartFontSize.
        Vector3 popupOffset = new Vector2(UnityEngine.Random.Range(-0.5f, 1.5f), UnityEngine.Random.Range(-1.0f, 1.0f));

        GameObject popupGO = Instantiate(pfPopup, transform.position + popupOffset, Quaternion.identity);
        Popup popup = popupGO.GetComponent<Popup>();
        popup.Setup(popupString, popupColor, startFontSize, liveTime);
        popup.SetMoveUp(moveUpDistance, moveUpSpeed);
    }
}
