/*
 * Coin-purchase menu that forwards button clicks to callbacks registered per option, and lets
 * callers set or read the coin balance and each bag's amount and price labels. Callbacks live in a
 * dictionary of lists created in Awake, so registering before Awake has nothing to add to.
 * Clicking a bag runs its callbacks in registration order, while OK first hides the menu and then
 * runs its callbacks. The count and text methods dispatch by option and an isPrice flag to one of
 * nine TextCountController fields.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PurchaseCoinsMenu : Menu {
    [SerializeField]
    private TextCountController coins;

    [SerializeField]
    private TextCountController CoinBag1Coins;
    [SerializeField]
    private TextCountController CoinBag2Coins;
    [SerializeField]
    private TextCountController CoinBag3Coins;
    [SerializeField]
    private TextCountController CoinBag4Coins;

    [SerializeField]
    private TextCountController CoinBag1Price;
    [SerializeField]
    private TextCountController CoinBag2Price;
    [SerializeField]
    private TextCountController CoinBag3Price;
    [SerializeField]
    private TextCountController CoinBag4Price;
    
    [SerializeField]
    private Button coinBag1Button;
    [SerializeField]
    private Button coinBag2Button;
    [SerializeField]
    private Button coinBag3Button;
    [SerializeField]
    private Button coinBag4Button;
 
    /// <summary>
    /// Each option maps to a list; registering the same callback twice makes it run twice.
    /// </summary>
    private Dictionary<PurchaseCoinsMenuOptions, List<MENU_SELECTION_CALLBACK>> optionCallbacks;

    public override void Awake()
    {
        base.Awake();
        SetMenuType(MenuType.PurchaseCoinsMenu);
        this.optionCallbacks = new Dictionary<PurchaseCoinsMenuOptions, List<MENU_SELECTION_CALLBACK>>();
    }

    /// <summary>
    /// This empty override replaces the base Start, so whatever Menu.Start does is skipped for this
    /// menu.
    /// </summary>
    public override void Start()
    { }

    /// <summary>
    /// An option with nothing registered does nothing.
    /// </summary>
    private void CallCallbacks(PurchaseCoinsMenuOptions option)
    {
        List<MENU_SELECTION_CALLBACK> callbacks = GetCallbackList(option);
        if(null != callbacks)
        {
            foreach(MENU_SELECTION_CALLBACK cb in callbacks)
            {
                cb();
            }
        }
    }

    #region Click Handlers
    public void OnCoinBag1Selected()
    {
        CallCallbacks(PurchaseCoinsMenuOptions.CoinBag1);
    }

    public void OnCoinBag2Selected()
    {
        CallCallbacks(PurchaseCoinsMenuOptions.CoinBag2);
    }

    public void OnCoinBag3Selected()
    {
        CallCallbacks(PurchaseCoinsMenuOptions.CoinBag3);
    }

    public void OnCoinBag4Selected()
    {
        CallCallbacks(PurchaseCoinsMenuOptions.CoinBag4);
    }    

    public void OnOkSelected()
    {
        // The menu is hidden before the callbacks run, so they see it already closed.
        ShowMenu(false);
        CallCallbacks(PurchaseCoinsMenuOptions.OkButton);
    }
    #endregion

    /// <summary>
    /// The int comes from the shared Menu signature; values not defined in PurchaseCoinsMenuOptions
    /// are silently dropped.
    /// </summary>
    public override void RegisterCallback(int option, MENU_SELECTION_CALLBACK callback)
    {
        if (System.Enum.IsDefined(typeof(PurchaseCoinsMenuOptions), option))
        {
            AddToCallbackList((PurchaseCoinsMenuOptions)option, callback);
        }
    }

    /// <summary>
    /// A list is created the first time an option gets a callback.
    /// </summary>
    private void AddToCallbackList(PurchaseCoinsMenuOptions option, MENU_SELECTION_CALLBACK callback)
    {
        List<MENU_SELECTION_CALLBACK> callbacks;
        if (this.optionCallbacks.ContainsKey(option))
        {
            callbacks = optionCallbacks[option];
        }
        else
        {
            callbacks = new List<MENU_SELECTION_CALLBACK>();
            optionCallbacks.Add(option, callbacks);
        }
        callbacks.Add(callback);
    }

    /// <summary>
    /// Returns the stored list itself rather than a copy, or null when the option has none.
    /// </summary>
    private List<MENU_SELECTION_CALLBACK> GetCallbackList(PurchaseCoinsMenuOptions option)
    {
        if (this.optionCallbacks.ContainsKey(option))
        {
            return optionCallbacks[option];
        }

        return null;
    }

    #region EndGameTextModifiers
    /// <summary>
    /// isPrice is ignored for Coins; options without a case here, such as OkButton, change nothing.
    /// </summary>
    public void SetCount(PurchaseCoinsMenuOptions option, int count, bool isPrice)
    {
        switch (option)
        {
            case PurchaseCoinsMenuOptions.Coins:
                coins.SetCount(count);
                break;
            case PurchaseCoinsMenuOptions.CoinBag1:
                if(isPrice)
                {
                    CoinBag1Price.SetCount(count);
                }
                else
                {
                    CoinBag1Coins.SetCount(count);
                }
                break;
            case PurchaseCoinsMenuOptions.CoinBag2:
                if (isPrice)
                {
                    CoinBag2Price.SetCount(count);
                }
                else
                {
                    CoinBag2Coins.SetCount(count);
                }
                break;
            case PurchaseCoinsMenuOptions.CoinBag3:
                if (isPrice)
                {
                    CoinBag3Price.SetCount(count);
                }
                else
                {
                    CoinBag3Coins.SetCount(count);
                }
                break;
            case PurchaseCoinsMenuOptions.CoinBag4:
                if (isPrice)
                {
                    CoinBag4Price.SetCount(count);
                }
                else
                {
                    CoinBag4Coins.SetCount(count);
                }
                break;
        }
    }

    /// <summary>
    /// Uses the same dispatch as SetCount, but replaces the label text instead of the count.
    /// </summary>
    public void SetText(PurchaseCoinsMenuOptions option, string text, bool isPrice)
	{
		switch (option) 
		{
            case PurchaseCoinsMenuOptions.Coins:
                coins.SetText(text);
                break;
            case PurchaseCoinsMenuOptions.CoinBag1:
                if (isPrice)
                {
                    CoinBag1Price.SetText(text);
                }
                else
                {
                    CoinBag1Coins.SetText(text);
                }
                break;
            case PurchaseCoinsMenuOptions.CoinBag2:
                if (isPrice)
                {
                    CoinBag2Price.SetText(text);
                }
                else
                {
                    CoinBag2Coins.SetText(text);
                }
                break;
            case PurchaseCoinsMenuOptions.CoinBag3:
                if (isPrice)
                {
                    CoinBag3Price.SetText(text);
                }
                else
                {
                    CoinBag3Coins.SetText(text);
                }
                break;
            case PurchaseCoinsMenuOptions.CoinBag4:
                if (isPrice)
                {
                    CoinBag4Price.SetText(text);
                }
                else
                {
                    CoinBag4Coins.SetText(text);
                }
                break;
        }
	}

	/// <summary>
	/// side is passed through unchanged; its meaning belongs to TextCountController.AppendText.
	/// </summary>
	public void AppendText(PurchaseCoinsMenuOptions option, string text, int side, bool isPrice)
	{
		switch (option) 
		{
            case PurchaseCoinsMenuOptions.Coins:
                coins.AppendText(side, text);
                break;
            case PurchaseCoinsMenuOptions.CoinBag1:
                if (isPrice)
                {
                    CoinBag1Price.AppendText(side, text);
                }
                else
                {
                    CoinBag1Coins.AppendText(side, text);
                }
                break;
            case PurchaseCoinsMenuOptions.CoinBag2:
                if (isPrice)
                {
                    CoinBag2Price.AppendText(side, text);
                }
                else
                {
                    CoinBag2Coins.AppendText(side, text);
                }
                break;
            case PurchaseCoinsMenuOptions.CoinBag3:
                if (isPrice)
                {
                    CoinBag3Price.AppendText(side, text);
                }
                else
                {
                    CoinBag3Coins.AppendText(side, text);
                }
                break;
            case PurchaseCoinsMenuOptions.CoinBag4:
                if (isPrice)
                {
                    CoinBag4Price.AppendText(side, text);
                }
                else
                {
                    CoinBag4Coins.AppendText(side, text);
                }
                break;
        }
	}

    /// <summary>
    /// Returns 0 for options with no label, such as OkButton, which cannot be told apart from a
    /// real zero.
    /// </summary>
    public int GetCount(PurchaseCoinsMenuOptions option, bool isPrice)
    {
        switch (option)
        {
            case PurchaseCoinsMenuOptions.Coins:
                return coins.GetCount();
            case PurchaseCoinsMenuOptions.CoinBag1:
                if(isPrice)
                {
                    return CoinBag1Price.GetCount();
                }                
                return CoinBag1Coins.GetCount();
            case PurchaseCoinsMenuOptions.CoinBag2:
                if (isPrice)
                {
                    return CoinBag2Price.GetCount();
                }
                return CoinBag2Coins.GetCount();
            case PurchaseCoinsMenuOptions.CoinBag3:
                if (isPrice)
                {
                    return CoinBag3Price.GetCount();
                }
                return CoinBag3Coins.GetCount();
            case PurchaseCoinsMenuOptions.CoinBag4:
                if (isPrice)
                {
                    return CoinBag4Price.GetCount();
                }
                return CoinBag4Coins.GetCount();
        }
        return 0;
    }
    #endregion
}
