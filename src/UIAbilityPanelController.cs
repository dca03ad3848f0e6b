/*
 * Shows one ability's icon, cooldown sweep, countdown text and energy bar. Awake finds the child
 * widgets; of these only the icon is required. BindAbility copies the ability's current state into
 * the widgets and, for abilities with a cooldown, subscribes to its cooldown-start event. That
 * event resets the countdown to the full cooldown, and Update then counts the local copy down each
 * frame, independently of the ability. UnBindAbility removes the subscription.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIAbilityPanelController : MonoBehaviour
{
    private Image abilityIcon;
    private Image cooldownCircle;
    private TextMeshProUGUI cooldownText;
    private SlicedFilledImage energyBar;

    /// <summary>
    /// Full cooldown of the bound ability; zero or less means the ability has no cooldown, and
    /// every countdown path is skipped.
    /// </summary>
    private float abilityInfoCooldown;
    /// <summary>
    /// Local countdown in seconds, kept by this panel rather than read back from the ability each
    /// frame.
    /// </summary>
    private float coolDownRemain;

    private void Update()
    {
        // MoveTowards lands exactly on 0, so the exact comparison stops the countdown once it
        // finishes rather than leaving a tiny leftover value.
        if (abilityInfoCooldown > 0f && coolDownRemain != 0f)
        {
            coolDownRemain = Mathf.MoveTowards(coolDownRemain, 0f, Time.deltaTime);

            if (cooldownCircle != null)
            {
                // For example, a 5 second cooldown with 2.5 seconds left gives a fill of 0.5.
                cooldownCircle.fillAmount = coolDownRemain / abilityInfoCooldown;
            }

            if (cooldownText != null)
            {
                cooldownText.text = coolDownRemain == 0 ? "" : coolDownRemain.ToString("0.0");
            }

            // End of the cooldown restores full opacity, undoing the 0.6 alpha set while cooling
            // down.
            if (coolDownRemain == 0f)
            {
                Color newColor = abilityIcon.color;
                newColor.a = 1f;
                abilityIcon.color = newColor;
            }
        }
    }

    #region Bind Ability

    private void Awake()
    {
        // No null check here, so a missing "AbilityIcon" child throws; the other three children
        // are optional, and their fields stay null when absent.
        abilityIcon = transform.Find("AbilityIcon").GetComponent<Image>();
        cooldownCircle = transform.Find("CooldownCircle")?.GetComponent<Image>();
        cooldownText = transform.Find("CooldownText")?.GetComponent<TextMeshProUGUI>();
        energyBar = transform.Find("EnergyBar")?.GetComponent<SlicedFilledImage>();
    }

    public void BindAbility(Ability ability)
    {
        if (ability == null)
        {
            Debug.LogWarning($"UIAbilityPanelController BindAbility ability == null");
            return;
        }

        AbilityInfo info = ability.AbilityInfo;
        abilityIcon.sprite = ability.AbilityInfo.abilityIcon;

        abilityInfoCooldown = info.coolDown;
        // Abilities without a cooldown are never subscribed, and UnBindAbility relies on the same
        // test to skip unsubscribing.
        if (abilityInfoCooldown > 0f)
        {
            coolDownRemain = ability.CoolDownRemain;
            if (cooldownCircle != null)
            {
                cooldownCircle.fillAmount = coolDownRemain / abilityInfoCooldown;
            }
            Color newColor = abilityIcon.color;
            // An ability bound mid-cooldown starts dimmed and continues the countdown from its
            // remaining time.
            if (coolDownRemain > 0f)
            {
                newColor.a = 0.6f;
            }
            else
            {
                newColor.a = 1f;
            }

            abilityIcon.color = newColor;

            if (cooldownText != null)
            {
                cooldownText.text = coolDownRemain > 0f ? coolDownRemain.ToString("0.0") : "";
            }

            ability.OnCoolDownStarted += AbilityCoolDownListener;
        }
        else
        {
            if (cooldownCircle != null)
            {
                cooldownCircle.fillAmount = 0;
            }

            if (cooldownText != null)
            {
                cooldownText.text = "";
            }
        }

        if (energyBar != null)
        {
            // The fill is the charged energy as a fraction of the energy one use consumes.
            energyBar.fillAmount = ability.EnergyChargedNow / info.energyConsumption;
            switch (info.elementType)
            {
                case ElementType.Hydro:
                    energyBar.color = new Color32(55, 113, 248, 146); 
                    break;
                case ElementType.Pyro:
                    energyBar.color = new Color32(255, 108, 91, 146);
                    break;
                case ElementType.Anemo:
                    energyBar.color = new Color32(0, 255, 141, 146 );
                    break;
                // Geo and Freeze set no colour, so the bar keeps whatever colour it already had.
                case ElementType.Geo:
                    break;
                case ElementType.Cryo:
                    energyBar.color = new Color32(151, 223, 255, 170);
                    break;
                case ElementType.Freeze:
                    break;
                case ElementType.Electro:
                    energyBar.color = new Color32(222, 85, 204, 173);
                    break;
                case ElementType.Dendro:
                    energyBar.color = new Color32(81, 207, 40, 146);
                    break;
            }
        }
    }

    public void UnBindAbility(Ability ability)
    {
        if (ability == null)
        {
            Debug.LogWarning($"UIAbilityPanelController UnBindAbility ability == null");
            return;
        }

        // The test uses the cooldown stored by the most recent BindAbility call, so it only
        // matches if that call bound this same ability.
        if (abilityInfoCooldown > 0f)
        {
            ability.OnCoolDownStarted -= AbilityCoolDownListener;
        }
    }

    #endregion

    #region Listen Ability Execute

    /// <summary>
    /// Runs when the bound ability starts its cooldown: it fills the sweep, shows the full time,
    /// dims the icon and restarts the countdown that Update runs.
    /// </summary>
    private void AbilityCoolDownListener()
    {
        if (abilityInfoCooldown > 0f)
        {
            if (cooldownCircle != null)
            {
                cooldownCircle.fillAmount = 1f;
            }

            if (cooldownText != null)
            {
                cooldownText.SetText(abilityInfoCooldown.ToString("0.0"), true);
            }

            coolDownRemain = abilityInfoCooldown;

            Color newColor = abilityIcon.color;
            newColor.a = 0.6f;
            abilityIcon.color = newColor;
        }
    }

    #endregion
}
