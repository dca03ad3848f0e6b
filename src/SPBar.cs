/*
 * Stamina gauge that drains through ConsumeSP and refills at a steady rate once no consumption has
 * happened for recoverInterval seconds. SP from 0 to SPMax maps onto an image fill between
 * minFillAmount and 1. SetCharacter parents the gauge to a character so it follows that character.
 */
using UnityEngine;
using UnityEngine.UI;


public class SPBar : Singleton<SPBar>
{
    Image backGround, bar;

    private float minFillAmount = 0.244f;
    private float maxFillAmount = 1f;
    private float SPMax = 200;
    private float SPNow = 200;
    public float SP
    {
        get
        {
            return SPNow;
        }
        set
        {
            SPNow = value;
            // Maps SP onto [0.244, 1], e.g. SP 100 gives 0.5 * 0.756 + 0.244 = 0.622.
            bar.fillAmount = SPNow / SPMax * factor + minFillAmount;
        }
    }

    private float factor, lastConsumeTime;

    private float recoverInterval = 0.8f;
    private float recoverSpeed = 35f;

    private void Awake()
    {
        backGround = transform.Find("Canvas/BackGround").GetComponent<Image>();
        bar = transform.Find("Canvas/Bar").GetComponent<Image>();

        // Starting one interval in the past lets regeneration begin from the very first frame.
        lastConsumeTime = -recoverInterval;
        factor = maxFillAmount - minFillAmount;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if(SPNow != SPMax)
        {
            if(Time.time - lastConsumeTime > recoverInterval)
            {
                // At 35 per second, a full refill from 0 to 200 takes about 5.7 s.
                SPNow = Mathf.MoveTowards(SPNow, SPMax, Time.deltaTime * recoverSpeed);
                bar.fillAmount = SPNow / SPMax * factor + minFillAmount;
            }
        }
    }

    public void ConsumeSP(float amount)
    {
        // Each consumption restarts the 0.8 s wait before regeneration.
        lastConsumeTime = Time.time;
        SPNow -= amount;
        SPNow = Mathf.Clamp(SPNow, 0, SPMax);
        bar.fillAmount = (SPNow / SPMax) * factor + minFillAmount;
    }

    public void SetCharacter(Character character)
    {
        transform.SetParent(character.transform);
        transform.localPosition = Vector3.zero;
    }
}
