/*
 * Base for Unity UI menus that open and close through an Animator "IsOpen" bool and a CanvasGroup
 * on the same object. Subclasses bind option numbers to callbacks; Awake caches both components,
 * so it must run before IsOpen or ShowMenu is used.
 */
using UnityEngine;

public abstract class Menu : MonoBehaviour {
  private Animator animator;
  private CanvasGroup canvasGroup;
  private MenuType menuType;

  public bool IsOpen {
    get {
      return animator.GetBool("IsOpen");
    }
    set {
      animator.SetBool("IsOpen", value);
    }
  }

  public virtual void Awake () {
    animator = GetComponent<Animator> ();
    canvasGroup = GetComponent<CanvasGroup> ();
	}
	
	public virtual void Start () {
		
	}
	
	public virtual void Update () {
		
	}

  public MenuType GetMenuType() {
    return this.menuType;
  }

  public void SetMenuType(MenuType menuType) {
    this.menuType = menuType;
  }

  public void SetEnabled(bool enable) {
    gameObject.SetActive(enable);
  }

  /// <summary>
  /// Showing runs the init callback first; hiding also stops raycast blocking and input, so a
  /// closed menu can't catch clicks.
  /// </summary>
  public void ShowMenu(bool show) {
    if (show) {
      // Only initialize the menu is when it is showing
      Initialize();
    }
    IsOpen = show;
    canvasGroup.blocksRaycasts = show;
    canvasGroup.interactable = show;
  }

  private MENU_SELECTION_CALLBACK initCallback;

  /// <summary>
  /// A later registration replaces the earlier one; with none registered, Initialize does nothing.
  /// </summary>
  public void RegisterInitCallback(MENU_SELECTION_CALLBACK initCallback) {
    this.initCallback = initCallback;
  }

  protected void Initialize() {
    if (initCallback != null) {
      initCallback();
    }
  }

  public abstract void RegisterCallback(int option, MENU_SELECTION_CALLBACK callback);
}
