// The start program: it does Unity's part (scene files, player loop, input) for the game's scripts.
// Scene 0, the logo: the logo shows, and when its animation reaches "Finished" the main menu loads.
using UnityEngine;

public static partial class Scenes
{
	static void BuildLogo()
	{
		LevelLoader loader = NewLevelLoader(false);
		GameObject logo = Obj("Logo");
		Animator animator = Anim(logo);
		animator.Play("Logo");
		animator.SetFollowUp("Logo", "Finished", 2);
		ShowHideController showHide = logo.AddComponent<ShowHideController>();
		Add<LogoScene>(Obj("LogoScene"), "logo", showHide, "levelLoader", loader);
	}
}
