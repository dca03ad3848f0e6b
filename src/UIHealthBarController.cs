/*
 * Drives a two-layer health bar: bar jumps straight to the new health fraction, while damageBar
 * trails behind it, draining at fadeSpeed per second until the two meet. BindCharacter subscribes
 * to the character's health-changed event and snaps both layers to current HP without the trailing
 * effect. UnBindCharacter must get the same character to drop that listener. The HealthValue text
 * is optional, and every text write skips it when absent.
 */
using TMPro;
using UnityEngine;

public class UIHealthBarController : MonoBehaviour
{
    private SlicedFilledImage bar;
    private SlicedFilledImage damageBar;
    [SerializeField] private float fadeSpeed = 0.2f;

    private TextMeshProUGUI healthValueString;

    private void Awake()
    {
        bar = transform.Find("Bar").GetComponent<SlicedFilledImage>();
        damageBar = transform.Find("DamageBar").GetComponent<SlicedFilledImage>();
        healthValueString = transform.Find("HealthValue")?.GetComponent<TextMeshProUGUI>();
        Reset();
    }

    private void Update()
    {
        if (damageBar.fillAmount == bar.fillAmount) return;

        if (damageBar.fillAmount > bar.fillAmount)
            damageBar.fillAmount -= fadeSpeed * Time.deltaTime;
        // A drain step can overshoot below bar, for example 0.51 - 0.2 * 0.1 = 0.49 with bar at
        // 0.5. This raises it back to 0.5, so the next frame's equality check stops the drain. It
        // also makes healing show at once on the trailing layer.
        if (damageBar.fillAmount < bar.fillAmount)
            damageBar.fillAmount = bar.fillAmount;
    }

    public void BindCharacter(Character character)
    {
        character.CharacterInfo.OnHealthChanged.AddListener(healthChangedListener);
        SetHealthWithoutAnim(character.CharacterInfo.HP, character.CharacterInfo.maxHP);
    }

    public void UnBindCharacter(Character character)
    {
        character.CharacterInfo.OnHealthChanged.RemoveListener(healthChangedListener);
    }

    private void healthChangedListener(float nowValue, float maxValue)
    {
        SetNormalizedHealth(nowValue / maxValue);
        SetHealthString(nowValue, maxValue);
    }

    private void SetNormalizedHealth(float value)
    {
        // Clamping keeps out-of-range health inside 0..1; for example, 120 / 100 shows a full bar.
        value = Mathf.Clamp01(value);
        bar.fillAmount = value;
    }

    private void SetHealthString(float nowValue, float maxValue)
    {
        healthValueString?.SetText($"{(int)nowValue}/{(int)maxValue}");
    }

    private void Reset()
    {
        bar.fillAmount = 1;
        damageBar.fillAmount = 1;
        healthValueString?.SetText("?/?");
    }
    private void SetHealthWithoutAnim(float nowValue, float maxValue)
    {
        float value = nowValue / maxValue;
        bar.fillAmount = value;
        damageBar.fillAmount = value;
        healthValueString?.SetText($"{(int)nowValue}/{(int)maxValue}");
    }

}
