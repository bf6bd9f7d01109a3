/*
 * Runs one score row. It eases its count label toward the latest count and can show a "value x
 * multiple = " label. It reports press, hold and release of its button, with its ScoreItemType, to
 * the ScoreController found by tag.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreItemController : MonoBehaviour
{
    [SerializeField]
    ScoreItemType scoreItemType;

    [SerializeField]
    Text countsText;

    [SerializeField]
    Text multiplesText;

    /// <summary>
    /// Target value; previousCount is the value currently displayed, eased toward it in Update.
    /// </summary>
    float count;

    float previousCount;
    float textTime;
    [SerializeField]
    float textUpdateTime = 5;

    int multiple;
    int value;

    ScoreController scoreController;

    bool pressed;
    bool displayText;
    // Use this for initialization
    void Start()
    {
        count = previousCount = 0f;
        multiple = 0;
        value = 0;
        textTime = 0f;

        // Requires an object tagged ScoreController.TAG in the scene; if none is found, this line
        // throws.
        scoreController = GameObject.FindGameObjectWithTag(ScoreController.TAG).GetComponent<ScoreController>();
    }

    // Update is called once per frame
    void Update()
    {
        if (countsText)
        {
            // With textUpdateTime 5, textTime reaches 1 after 0.2 s and Lerp then lands on count.
            // Easing from 0 toward 100 at 0.02 s frames shows 10, then 28, because each frame
            // lerps from the already moved value.
            textTime += Time.deltaTime * textUpdateTime;
            previousCount = Mathf.Lerp(previousCount, count, textTime);
            if (!displayText)
                countsText.text = ((int)previousCount).ToString();
        }

        // ButtonHold is sent every frame while the button is held, so the receiver gets it at
        // frame rate.
        if (pressed)
            scoreController.NotifyEvent(scoreItemType, ScoreItemEvent.ButtonHold);

    }

    public void OnPressed()
    {
        pressed = true;
        scoreController.NotifyEvent(scoreItemType, ScoreItemEvent.ButtonPressed);
    }

    public void OnReleased()
    {
        pressed = false;
        scoreController.NotifyEvent(scoreItemType, ScoreItemEvent.ButtonReleased);
    }

    public bool IsDisabled()
    {
        // activeSelf ignores parents, so an item under an inactive parent still reports itself as
        // not disabled.
        return !gameObject.activeSelf;
    }

    public int GetCount()
    {
        return (int)count;
    }

    public ScoreItemType GetItemType() { return scoreItemType; }

    public void SetEnabled(bool enable)
    {
        gameObject.SetActive(enable);
    }

    public void SetMultipleValue(int multiple, int value)
    {
        this.multiple = multiple;
        this.value = value;
        if (multiplesText)
            multiplesText.text = this.value + " x " + this.multiple + " = ";

        // For example, value 3 and multiple 4 give the label "3 x 4 = " and a count that eases to
        // 12.
        SetCount(this.value * this.multiple);

    }

    public void SetCount(int count)
    {
        displayText = false;
        this.count = count;        
        // Resetting textTime restarts the easing from the currently displayed value instead of
        // jumping.
        textTime = 0f;
    }

    public void SetText(string text)
    {
        // Stops Update from overwriting the custom text; count drops to 0, so GetCount returns 0
        // until SetCount is called again.
        displayText = true;
        count = 0;
        if (countsText != null)
            countsText.text = text;
    }

    [SerializeField]
    Image iconImage;

    public void SetIcon(Sprite sprite)
    {
        Debug.Log("setting icon :" + sprite.name);
        if (iconImage != null)
            iconImage.sprite = sprite;
    }
}
