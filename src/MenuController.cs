/*
 * Keeps at most one menu from the list shown at a time. Every switch hides the current menu,
 * remembers it as the previous one and shows the new one. Start hides all menus and then shows the
 * one at menuId if that index is in range.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuController : MonoBehaviour
{
	public List<Menu> menuList;

	Menu currentMenu, previousMenu;

	[SerializeField] int menuId;

	// Use this for initialization
	void Start()
	{
		if (menuList != null && menuList.Count > 0)
		{
			foreach (Menu menu in menuList)
			{
				menu.ShowMenu(false);
			}

			if (menuId < 0 || menuId >= menuList.Count)
			{
				return;
			}

			Menu startMenu = menuList[menuId];

			if (startMenu != null)
			{
				ShowMenu(startMenu);
			}
		}
	}

	public void ShowMenu(MenuType menuType)
	{
		foreach (Menu menu in menuList)
		{
			// Every menu of the given type is shown in turn, so with duplicate types the last
			// match becomes current.
			if (menu.GetMenuType() == menuType)
			{
				ShowMenu(menu);
			}
		}
	}

	public Menu GetCurrentMenu()
	{
		if (currentMenu != null)
		{
			return currentMenu;
		}

		return null;
	}

	public Menu GetPreviousMenu()
	{
		return previousMenu;
	}

	public bool IsMenuDisplayed()
	{
		if (currentMenu != null)
		{
			return currentMenu.IsOpen;
		}

		return false;
	}

	public void ShowCurrentMenu(bool show)
	{
		// Requires that a menu has been shown before this is called.
		currentMenu.ShowMenu(show);
	}

	public void ShowMenu(Menu menu)
	{
		if (currentMenu != null)
		{
			previousMenu = currentMenu;
			currentMenu.ShowMenu(false);
		}
		currentMenu = menu;
		currentMenu.ShowMenu(true);
	}

	public Menu GetMenu(MenuType menuType)
	{
		foreach (Menu menu in menuList)
		{
			if (menu.GetMenuType() == menuType)
			{
				return menu;
			}
		}
		return null;
	}

	public void RegisterMenuOptionCallback(MenuType menuType, int menuOption, MENU_SELECTION_CALLBACK callback)
	{
		Menu menu = GetMenu(menuType);
		if (menu != null)
		{
			// Only the first menu of that type receives the callback; the call is ignored if there
			// is no such menu.
			menu.RegisterCallback(menuOption, callback);
		}
	}

	public void EnableMenu(bool enable)
	{
		this.gameObject.SetActive(enable);
	}
}
