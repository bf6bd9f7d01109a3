// The start program: it does Unity's part (scene files, player loop, input) for the game's scripts.
// This file holds what a scene file wires to its buttons, and whether a player can tap one now.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>A button's wiring, as a scene file holds it: a tap calls the handler named method on
/// the target component. On a text box the method is null: it takes what is typed.</summary>
public class Tap : Component
{
	public Component target;
	public string method;

	/// <summary>Shown, interactable, on a panel on show, with no loading screen over it.</summary>
	public bool CanTap()
	{
		if (target == null || !gameObject.activeInHierarchy) return false;
		Selectable selectable = GetComponent<Selectable>();
		if (selectable != null && !selectable.interactable) return false;
		for (Transform t = transform; t != null; t = t.parent)
		{
			CanvasGroup group = t.GetComponent<CanvasGroup>();
			Panel panel = t.GetComponent<Panel>();
			if ((group != null && !group.interactable) || (panel != null && !panel.OnShow)) return false;
		}
		return !Object.FindObjectsOfType<LevelLoader>().Any(l => l.GetComponent<CanvasGroup>().blocksRaycasts);
	}
}

/// <summary>A panel that an animator state shows: what is on it can be tapped only in those states.</summary>
public class Panel : Component
{
	public Animator animator;
	public string[] states;

	public bool OnShow { get { return states.Contains(animator.CurrentState); } }
}
