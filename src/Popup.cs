/*
 * Shows one floating text that can rise and shrink, then fades out and is destroyed. After
 * Instantiate, which runs Awake, the creator calls Setup and optionally SetMoveUp and
 * SetFontChange. Start reads the resulting position, size and lifetime on the object's first
 * frame, and Update animates them each frame. Destroy is scheduled for liveTime plus fadeTime,
 * which matches the moment the alpha reaches zero.
 */
using UnityEngine;
using TMPro;

public class Popup : MonoBehaviour
{
    private float liveTime = 1f;
    private float fadeTime = 0.1f;
    private float moveSpeed = 0.2f;
    /// <summary>
    /// Only used when SetFontChange enables resizing, and SetFontChange overwrites it.
    /// </summary>
    private float targetFontSize = 8;                         // 飘字大小发生变更时使用的参数
    private float fontChangeSpeed = 70;

    private RectTransform rectTransform;
    private TextMeshPro textMeshPro;

    /// <summary>
    /// Seconds since Start, advanced in Update.
    /// </summary>
    private float timer;                                     // 计时器：当计时器超过指定时间后开始淡出，随后销毁

    private bool moveUpEnabled;                              // 向上移动
    /// <summary>
    /// Vertical rise allowed, in world units, measured from the Y that Start records.
    /// </summary>
    private float moveUpDistance;                   // 在正式开始淡出之前向上移动
    private float startMovePos;

    private bool fontSizeChangeEnabled;                      // 改变字体大小
    private float nowFontSize;

    /// <summary>
    /// Must be called in the same frame as Instantiate, before Start runs, because Start schedules
    /// destruction from liveTime and records the font size.
    /// </summary>
    public void Setup(string text, Color color, float fontSize, float liveTime)
    {
        textMeshPro.text = text;
        textMeshPro.color = color;
        textMeshPro.fontSize = fontSize;
        this.liveTime = liveTime;
    }

    public void SetMoveUp(float moveUpDistance, float moveSpeed)
    {
        this.moveUpEnabled = true;
        this.moveUpDistance = moveUpDistance;
        this.moveSpeed = moveSpeed;
    }

    public void SetFontChange(float targetFontSize, float fontChangeSpeed)
    {
        this.fontSizeChangeEnabled = true;
        this.targetFontSize = targetFontSize;
        this.fontChangeSpeed = fontChangeSpeed;
    }

    void Awake()
    {
        this.rectTransform = GetComponent<RectTransform>();
        this.textMeshPro = GetComponent<TextMeshPro>();
    }

    // Start is called before the first frame update
    void Start()
    {
        this.startMovePos = rectTransform.position.y;
        this.nowFontSize = textMeshPro.fontSize;
        timer = 0;
        // Lifetime covers the display time plus the fade window, e.g. 1 + 0.1 = 1.1 s.
        Destroy(gameObject, liveTime + fadeTime);
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;

        if (moveUpEnabled)
        {
            // Steps upward until the offset from the start Y reaches moveUpDistance. The last step
            // can pass it by up to one frame's movement. At 0.2 units/s with a 1.1 s life, the
            // text rises only about 0.22 of a 0.5 limit.
            if(rectTransform.position.y - startMovePos< moveUpDistance)
                rectTransform.position = new Vector3(rectTransform.position.x, rectTransform.position.y + moveSpeed * Time.deltaTime, rectTransform.position.z);
        }

        if (fontSizeChangeEnabled)
        {
            if (textMeshPro.fontSize != targetFontSize)
            {
                // MoveTowards never overshoots. At 100 per second, 13 reaches 8 in 0.05 s and 30
                // reaches 10 in 0.2 s.
                textMeshPro.fontSize = Mathf.MoveTowards(textMeshPro.fontSize, targetFontSize, fontChangeSpeed * Time.deltaTime);
            }
        }

        // 如果计时器大于存活时间，则开始进行淡出处理
        if (timer > liveTime)
        {
            // Alpha falls linearly across fadeTime. With liveTime 1 and fadeTime 0.1, a timer of
            // 1.05 gives alpha 0.5.
            float alpha = ((fadeTime - (timer - liveTime)) / fadeTime);

            if(alpha > 0)
            {
                textMeshPro.alpha = alpha;
            }
            else
            {
                textMeshPro.alpha = 0;
            }
        }
    }
}
