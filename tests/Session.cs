using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the example with its own PlayerPrefs file, driven by typed commands.
/// </summary>
public abstract class Session
{
    protected readonly StringWriter Log = new StringWriter();
    protected GameManager GM;
    protected ATM Atm;
    protected CashRegisterManager CRM;

    protected Session()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS", Path.GetTempFileName());
        Console.SetOut(Log);
        Launch();
    }

    protected void Launch()
    {
        Scene.Build();
        GM = GameManager.Instance;
        Atm = ATM.Instance;
        CRM = GM.GetComponent<CashRegisterManager>();
    }

    protected void Run(params string[] Lines)
    {
        foreach (string Line in Lines)
        {
            Commands.Run(Line);
        }
    }

    /// <summary>
    /// What was printed since the last call.
    /// </summary>
    protected string Printed()
    {
        string All = Log.ToString();
        Log.GetStringBuilder().Clear();
        return All;
    }

    protected static GameObject Find(string Name)
    {
        return Commands.Find(Name);
    }

    protected static string TextOf(string Name)
    {
        return Find(Name).GetComponent<UnityEngine.UI.Text>().text;
    }

    protected void Play()
    {
        Run("click GameManager StartGame", "wait 1.5");
    }

    protected void Type(string Method, string Digits)
    {
        foreach (char Digit in Digits)
        {
            Run("click GameManager " + Method + " " + Digit);
        }
    }

    /// <summary>
    /// Card in, the shown pincode and amount, card out; the notes are left to tap.
    /// </summary>
    protected void AtmToMoney()
    {
        Run("tap CardTarget", "wait 1.2");
        Type("AddToInsertPincode", Atm.CurrentPincode);
        Run("click GameManager AcceptPinCode");
        Type("AddToInsertWithdraw", Atm.CurrentWithdrawalAmount.ToString());
        Run("click GameManager AcceptWithdraw", "tap CardTarget", "wait 1.2");
    }

    /// <summary>
    /// Picks the items, goes to the register and types each price.
    /// </summary>
    protected void RingUp(params string[] Items)
    {
        Run("click GameManager GotoPickItems");
        foreach (string Item in Items)
        {
            Run("tap " + Item);
        }
        Run("click GameManager GoToRegister");
        for (int i = 0; i < Items.Length; i++)
        {
            Type("AddToCurrentCost", CRM.CentsToString(CRM.CurrentItem.Price));
            Run("click GameManager SubmitItem");
        }
    }

    /// <summary>
    /// Item1 (1,25) rung up, paid, changed (0,75) and bagged; the level finishes.
    /// </summary>
    protected void RegisterRound()
    {
        RingUp("Item1");
        Run("click GameManager SubmitItem", "tap ClientMoney", "click GameManager SendCashBack 75", "click GameManager SubmitItem", "wait 1", "tap Item1", "wait 1.5");
    }
}
