using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controla os elementos UI da tela.
/// </summary>
public class UIElementController : MonoBehaviour {

	/// <summary>
	/// Animador.
	/// </summary>
	private Animator animator;

	/// <summary>
	/// Tipo do elemento.
	/// </summary>
	[SerializeField]
	private UIElement elementType;

	/// <summary>
	/// Botão.
	/// </summary>
	private Button button;

	/// <summary>
	/// Texto.
	/// </summary>
	[SerializeField]
	private Text countsText;
	
	/// <summary>
	/// Count.
	/// </summary>

    private float count;
	/// <summary>
	/// Previous count, used for interpolation.
	/// </summary>
    private float previousCount;

	/// <summary>
	/// The UI Controller.
	/// </summary>
	private UIController uiController;

	bool pressed;

	/// <summary>
	/// The sprite of the toggle on button.
	/// </summary>
	public Sprite toggleOnSprite;
	/// <summary>
	/// The sprite of the toggle off button.
	/// </summary>
	public Sprite toggleOffSprite;

	bool glowText;
	int colorCount;
	bool colorGlowReached;
	Color textColor;

	/// <summary>
	/// The text time, used for text update time interpolation.
	/// </summary>
	float textTime;
	/// <summary>
	/// The color time, used for color update interpolation.
	/// </summary>
	float colorTime;

	/// <summary>
	/// The show time. Element is being shown until this time is reached.
	/// </summary>
	float showTime;

	/// <summary>
	/// Time to update text and count.
	/// </summary>
	[SerializeField] private float textUpdateTime = 5f;

	/// <summary>
	/// Time to shift the color of the text(glow text effect).
	/// </summary>
	[SerializeField] private float colorUpdateTime = 0.000002f;

	/// <summary>
	/// Amount of shifts of the glow text.
	/// </summary>
	[SerializeField] private int colorTransitionCount = 5;

	/// <summary>
	/// Glowing color of the text.
	/// </summary>
	[SerializeField] private Color textUpdateColor = Color.green;

	/// <summary>
	/// The animator show variable name.
	/// </summary>
	[SerializeField] private string showVariable = "Show";
	/// <summary>
	/// The time that the element is being shown.
	/// </summary>
	private float showMaxTime = 1;

	/// <summary>
	/// Overrides must call base.Awake(), or animator stays null and the show and glow logic behave
	/// as if no animator existed.
	/// </summary>
	public virtual void Awake(){

		animator = GetComponent<Animator>();
	}

	// Use this for initialization
	void Start () {
		
		count = previousCount = 0f;
		textTime = 0f;
		// Needs an object tagged UIController.TAG that carries a UIController; otherwise
		// GetComponent is called on null and Start throws.
		uiController = GameObject.FindGameObjectWithTag (UIController.TAG).GetComponent<UIController> ();
		button = GetComponent<Button> ();

		//Sets the color of the text.
		if (countsText) {

			// The colour at Start is the one every glow returns to.
			textColor = countsText.color;
		}
	}
	
	/// <summary>
	/// Reads and writes the animator bool named by showVariable. Without an animator it reads false
	/// and writes are ignored.
	/// </summary>
	private bool Show{

		get{
			if(animator != null){
				return animator.GetBool(showVariable);
			}
			return false;
		}
		set{
			if(animator != null){
				animator.SetBool(showVariable, value);
			}
		}
	}

	void Update(){

		if (countsText) {

			//Timer.
			textTime += Time.deltaTime * textUpdateTime;

			//Incrementa o counter do texto
			previousCount = Mathf.Lerp (previousCount, count, textTime);

			//Mostra o valor na tela
			countsText.text = ((int)previousCount).ToString ();

			// Each pass fades one colour into the other as colorTime climbs from 0 to 1. After
			// colorTransitionCount passes (5 by default), a last pass fades back to the original
			// colour and the glow stops.
			if (glowText) {

				//Timer.
				colorTime += Time.deltaTime * colorUpdateTime;

				if (colorCount < colorTransitionCount) {

					if(!colorGlowReached){
						countsText.color = Color.Lerp (textColor, textUpdateColor, colorTime);
					}
					else{
						countsText.color = Color.Lerp (textUpdateColor, textColor, colorTime);
					}
					// A finished pass flips direction, so passes alternate toward and away from
					// the highlight colour.
					if(colorTime > 1){
						colorTime = 0;
						colorCount++;

						colorGlowReached = !colorGlowReached;
					}
				} else {
					countsText.color = Color.Lerp (textUpdateColor, textColor, colorTime);
					
					if(colorTime > 1){
						glowText = false;
					}
				}
			}
		}

		// ButtonHold is sent every frame between OnPressed and OnReleased.
		if (pressed) {
			uiController.NotifyEvent (elementType, UIElementEvent.ButtonHold);
		}

		//If the show animation was not reseted.
		if (animator != null && Time.time > showTime && Show == true) {
			
			// SetCount keeps pushing showTime forward, so Show stays on until showMaxTime (1 s)
			// has passed since the last count change.
			Show = false;
		}
	}

	/// <summary>
	/// Raises the button pressed event.
	/// </summary>
	public void OnPressed(){
		
		pressed = true;
		uiController.NotifyEvent (elementType, UIElementEvent.ButtonPressed);
	}

	/// <summary>
	/// Raises the button released event.
	/// </summary>
	public void OnReleased(){
		
		pressed = false;
		uiController.NotifyEvent (elementType, UIElementEvent.ButtonReleased);
	}

	/// <summary>
	/// Determines whether this instance is disabled.
	/// </summary>
	/// <returns><c>true</c> if this instance is disabled; otherwise, <c>false</c>.</returns>
	public bool IsDisabled(){
		return !button.interactable;
	}

	/// <summary>
	/// Gets the count.
	/// </summary>
	/// <returns>The count.</returns>
    public int GetCount(){

        return (int) count;
	}

	/// <summary>
	/// Glows the text count.
	/// </summary>
	public void GlowTextCount(){

		//If the object have a animator, dont glow the text.
		if (animator != null) {
			// Elements with an animator use the show animation in place of the glow.
			return;
		}

		glowText = true;
		colorGlowReached = false;
		colorCount = 0;
		colorTime = 0;
	}

	/// <summary>
	/// Gets the type of the element.
	/// </summary>
	/// <returns>The element type.</returns>
	public UIElement GetElementType(){
		return elementType;
	}

	/// <summary>
	///  Toggle the button sprite.
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public void Toggle(bool enable){

		//If the toggle sprite is enabled.
		if (enable && toggleOnSprite) {
			
			//Changes the sprite.
			GetComponent<Button> ().image.sprite = toggleOnSprite;
		}
		//If the toggle sprite is disabled.
		else{
			//Changes the sprite.
			GetComponent<Button> ().image.sprite = toggleOffSprite;
		}
	}

	/// <summary>
	/// Sets if the element is enabled or not.
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	/// <param name="visible">If set to <c>true</c> visible.</param>
	public void SetEnabled(bool enable, bool visible){
		button.interactable = enable;
		gameObject.SetActive (visible);
	}

	/// <summary>
	/// Sets the count.
	/// </summary>
	/// <param name="count">Count.</param>
    public void SetCount(int count){
        this.count = count;
        textTime = 0;

		if (animator != null) {
			if (!Show) {
				// The bool is only set on a change from false. Every call still extends showTime.
				Show = true;
			}
			showTime = Time.time + showMaxTime;
		}

	}

}
