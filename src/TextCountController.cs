using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controls the UI text counters.
/// </summary>
public class TextCountController : MonoBehaviour {

	/// <summary>
	/// Text object.
	/// </summary>
	private Text countsText;

	/// <summary>
	/// Count of the text.
	/// </summary>
    private float count;
	/// <summary>
	/// Previous count, used for interpolation.
	/// </summary>
    private float previousCount;

	/// <summary>
	/// The text time, used for text update time interpolation.
	/// </summary>
    private float textTime;

	/// <summary>
	/// If the text is being treaten as a text.
	/// </summary>
	private bool isText;

	/// <summary>
	/// Character in front of text.
	/// </summary>
	[SerializeField]
	private string appendFront = string.Empty;

	/// <summary>
	/// Characters behind text.
	/// </summary>
	[SerializeField]
	private string appendBack = string.Empty;

	/// <summary>
	/// Time to update text and count.
	/// </summary>
    [SerializeField] private float textUpdateTime = 5f;

	void Awake() {

		// Cached once, so Update only writes the Text on this same object; without one, Update
		// does nothing.
		countsText = GetComponent<Text> ();
	}

	// Use this for initialization
	void Start () {

        count = previousCount = 0;
        textTime = 0;
	}
	
	// Update is called once per frame
	void Update () {

		// isText stops Update from overwriting a string set through SetText. textTime grows each
		// frame and Mathf.Lerp clamps it at 1, so the shown value reaches count after
		// 1/textUpdateTime seconds, 0.2 s with the default 5, easing out on the way.
		if (countsText && !isText) {

			//Timer.
            textTime += Time.deltaTime * textUpdateTime;

			//Incrementa o counter do texto
            previousCount = Mathf.Lerp(previousCount, count, textTime);
		
			//Mostra o valor na tela
            countsText.text = appendFront + ((int)previousCount).ToString() + appendBack;
		}

	}

	/// <summary>
	/// Determines whether this instance is disabled.
	/// </summary>
	/// <returns><c>true</c> if this instance is disabled; otherwise, <c>false</c>.</returns>
	public bool IsDisabled(){
        return !gameObject.activeSelf;
	}

	/// <summary>
	/// Gets the count.
	/// </summary>
	/// <returns>The count.</returns>
    public int GetCount(){
        return (int) count;
	}

	/// <summary>
	/// Sets if the element is enabled or not.
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public void SetEnabled(bool enable){
        gameObject.SetActive(enable);
	}

	/// <summary>
	/// Sets the count.
	/// </summary>
	/// <param name="count">Count.</param>
    public void SetCount(int count){
        this.count = count;
        // Restarts the easing from the value on screen, not from zero.
        textTime = 0;
		isText = false;
	}

	/// <summary>
	/// Sets the text of the component.
	/// </summary>
	/// <param name="text">Text.</param>
	public void SetText(string text){
		// Zeroes the target, so a later SetCount counts from the last number shown.
		SetCount (0);
		isText = true;
		if (countsText) {
			countsText.text = text;
		}
	}

	/// <summary>
	/// Appends a text in front or behind original text.
	/// </summary>
	/// <param name="side">Side. If side is smaller then 0 it is set in front. If side is greater than 0(It is when side is 0) set behind.</param>
	/// <param name="text">Text.</param>
	public void AppendText(int side, string text){

		//Se o lado for menor que 0, seta o texto à frente
		if (side < 0) {
			// Replaces the earlier front text rather than adding to it. Any negative side goes
			// here; zero and positive go behind.
			appendFront = text;
		} else {
			appendBack = text;
		}
	}

}
