using UnityEngine;

/// <summary>
/// One of the vehicle selection arrows.
/// </summary>
public class ButtonBlink : MonoBehaviour
{
	/// <summary>
	/// Shows or hides the arrow.
	/// </summary>
	public void Show(bool show)
	{
		gameObject.SetActive(show);
	}
}
