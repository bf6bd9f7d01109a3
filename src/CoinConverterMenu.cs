using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Store menu that turns coins into shield and exploder packs: shows the coins, shields and
/// exploders held and each pack's size and coin price, and runs callbacks registered per option.
/// </summary>
public class CoinConverterMenu : Menu
{
	[SerializeField] private TextCountController coins;
	[SerializeField] private TextCountController shield;
	[SerializeField] private TextCountController exploder;

	[SerializeField] private TextCountController shieldPack;
	[SerializeField] private TextCountController shieldPackPrice;
	[SerializeField] private TextCountController exploderPack;
	[SerializeField] private TextCountController exploderPackPrice;

	/// <summary>
	/// Filled only by RegisterCallback; options with none registered have no entry.
	/// </summary>
	private Dictionary<CoinConverterMenuOptions, List<MENU_SELECTION_CALLBACK>> optionCallbacks;

	public override void Awake()
	{
		base.Awake();
		SetMenuType(MenuType.CoinConverterMenu);
		// Made in Awake, so callbacks must be registered after Awake has run.
		this.optionCallbacks = new Dictionary<CoinConverterMenuOptions, List<MENU_SELECTION_CALLBACK>>();
	}

	private void CallCallbacks(CoinConverterMenuOptions option)
	{
		// Callbacks run in the order they were added.
		if (optionCallbacks.ContainsKey(option))
		{
			foreach (MENU_SELECTION_CALLBACK cb in optionCallbacks[option])
			{
				cb();
			}
		}
	}

	#region Click Handlers
	public void OnShieldSelected()
	{
		CallCallbacks(CoinConverterMenuOptions.Shield);
	}

	public void OnExploderSelected()
	{
		CallCallbacks(CoinConverterMenuOptions.Exploder);
	}

	public void OnOkSelected()
	{
		// The menu is hidden before callbacks run, so a callback can show it again.
		ShowMenu(false);
		CallCallbacks(CoinConverterMenuOptions.OkButton);
	}

	public void OnPurchaseCoinsSelected()
	{
		CallCallbacks(CoinConverterMenuOptions.PurchaseCoinsButton);
	}
	#endregion

	/// <summary>
	/// Option numbers not defined in CoinConverterMenuOptions are ignored.
	/// </summary>
	public override void RegisterCallback(int option, MENU_SELECTION_CALLBACK callback)
	{
		if (System.Enum.IsDefined(typeof(CoinConverterMenuOptions), option))
		{
			CoinConverterMenuOptions menuOption = (CoinConverterMenuOptions)option;
			if (!optionCallbacks.ContainsKey(menuOption))
			{
				optionCallbacks.Add(menuOption, new List<MENU_SELECTION_CALLBACK>());
			}
			// The same callback added twice runs twice.
			optionCallbacks[menuOption].Add(callback);
		}
	}

	/// <summary>
	/// Sets the count held of Coins, Shield or Exploder.
	/// </summary>
	public void SetCount(CoinConverterMenuOptions option, int count)
	{
		SetCount(option, count, false, false);
	}

	/// <summary>
	/// With isPack, isPrice picks the pack's coin price, otherwise its size; without isPack it is
	/// the count held. Coins ignores both; options without counts do nothing.
	/// </summary>
	public void SetCount(CoinConverterMenuOptions option, int count, bool isPack, bool isPrice)
	{
		TextCountController counter = GetCounter(option, isPack, isPrice);
		if (counter != null)
		{
			counter.SetCount(count);
		}
	}

	public int GetCount(CoinConverterMenuOptions option)
	{
		return GetCount(option, false, false);
	}

	/// <summary>
	/// Same routing as SetCount; options without counts, such as OkButton, give 0.
	/// </summary>
	public int GetCount(CoinConverterMenuOptions option, bool isPack, bool isPrice)
	{
		TextCountController counter = GetCounter(option, isPack, isPrice);
		if (counter != null)
		{
			return counter.GetCount();
		}
		return 0;
	}

	private TextCountController GetCounter(CoinConverterMenuOptions option, bool isPack, bool isPrice)
	{
		switch (option)
		{
			case CoinConverterMenuOptions.Coins:
				return coins;
			case CoinConverterMenuOptions.Shield:
				if (!isPack)
				{
					return shield;
				}
				return isPrice ? shieldPackPrice : shieldPack;
			case CoinConverterMenuOptions.Exploder:
				if (!isPack)
				{
					return exploder;
				}
				return isPrice ? exploderPackPrice : exploderPack;
		}
		return null;
	}
}
