/*
 * Shows the logo and, when its show callback fires, loads the first scene without the loading
 * animation.
 */
using UnityEngine;

public class LogoScene : MonoBehaviour {

	[SerializeField] ShowHideController logo;
	[SerializeField] LevelLoader levelLoader;

	// Use this for initialization
	void Start() {
		logo.ShowMenu(LoadFirstScene);
	}

	public void LoadFirstScene()
	{
		levelLoader.LoadLevel(Level.FirstScene,false);
	}

}
