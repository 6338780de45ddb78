/*
 * Checks the rejection paths and arithmetic of the ATM and the register with the same Session
 * helpers: wrong pincodes and amounts, price parsing and formatting, change, the pick limit, shop
 * purchase conditions and pause over the results screen. The parsing and change tests call CRM
 * methods directly, without starting play.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the ATM and register rounds rest on.
/// </summary>
public class RuleTests : Session
{
    [Fact]
    public void AtmRejectsAWrongPincodeAndAWrongOrEmptyAmount()
    {
        Play();
        Run("tap CardTarget", "wait 1.2");
        // Makes a wrong pincode by raising the first digit by one modulo 10. For example, 4821
        // becomes 5821 and 9821 becomes 0821.
        string Wrong = (Atm.CurrentPincode[0] - '0' + 1) % 10 + Atm.CurrentPincode.Substring(1);
        // The extra 7 goes past the pincode's length and is dropped, so input stops at that
        // length.
        Type("AddToInsertPincode", Wrong + "7");
        Assert.Equal(Wrong, Atm.InsertPinCodeText);
        Run("click GameManager AcceptPinCode");
        Assert.Equal("Wrong pincode!", Atm.TimedText.text);
        Assert.Equal(ATM.Steps.InsertPinCode, Atm.CurrentStep);
        // The error text clears after two seconds.
        Run("wait 2.1");
        Assert.Equal(string.Empty, Atm.TimedText.text);

        Run("click GameManager ClearInsertPincode");
        Type("AddToInsertPincode", Atm.CurrentPincode);
        // Accepting with no amount typed is rejected, and so is the right amount plus one.
        Run("click GameManager AcceptPinCode", "click GameManager AcceptWithdraw");
        Assert.Equal("Wrong amount!", Atm.TimedText.text);
        Type("AddToInsertWithdraw", (Atm.CurrentWithdrawalAmount + 1).ToString());
        Run("wait 2.1", "click GameManager AcceptWithdraw");
        Assert.Equal("Wrong amount!", Atm.TimedText.text);
        Assert.Equal(ATM.Steps.InsertWithdraw, Atm.CurrentStep);
    }

    [Fact]
    public void RegisterParsesAndFormatsPrices()
    {
        // "12,5" parses as 12 and 5 cents, 1205, not 1250. Input with no comma or two commas
        // yields -1.
        Assert.Equal(1205, CRM.ConvertStringToCents("12,5"));
        Assert.Equal(345, CRM.ConvertStringToCents("3,45"));
        Assert.Equal(-1, CRM.ConvertStringToCents("12"));
        Assert.Equal(-1, CRM.ConvertStringToCents("1,2,3"));
        Assert.Equal("12,05", CRM.CentsToString(1205));
        Assert.Equal("0,07", CRM.CentsToString(7));
    }

    [Fact]
    public void ChangeIsTheTotalRoundedUpToAWhole100Less()
    {
        // 1234 rounds up to 1300, so 66 is due, and an exact 1300 needs none.
        CRM.TotalCost = 1234;
        Assert.Equal(66, CRM.CalculateClientMoney());
        CRM.TotalCost = 1300;
        Assert.Equal(0, CRM.CalculateClientMoney());

        // Paying for Item6 alone completes the cash exchange at once.
        Play();
        RingUp("Item6");
        Run("click GameManager SubmitItem", "tap ClientMoney");
        Assert.True(CRM.CashExchangeDone);
    }

    [Fact]
    public void AtMostSevenItemsArePickedAndTheRegisterNeedsOne()
    {
        Play();
        // With nothing picked, GoToRegister does not open the register.
        Run("click GameManager GoToRegister");
        Assert.False(CRM.CashRegisterUI.activeSelf);
        for (int i = 1; i <= 8; i++)
        {
            Run("tap Item" + i);
        }
        // Eight taps pick only seven items, and the eighth stays unpicked.
        Assert.Equal(7, CRM.PickedItems.Count);
        Assert.False(CRM.Items[7].Picked);
    }

    [Fact]
    public void RegisterRejectsAWrongPriceAndOneWithoutAComma()
    {
        Play();
        Run("click GameManager GotoPickItems", "tap Item1", "tap Item2", "click GameManager GoToRegister");
        // 1,24 is one cent under Item1's 1,25 and shows WRONG. 125 has no comma and shows ERROR.
        // Neither counts as an added item.
        Type("AddToCurrentCost", "1,24");
        Run("click GameManager SubmitItem");
        Assert.Equal("WRONG", TextOf("RegisterPrice"));
        Type("AddToCurrentCost", "125");
        Run("click GameManager SubmitItem");
        Assert.Equal("ERROR", TextOf("RegisterPrice"));
        Assert.Equal(0, CRM.TotalItemsAdded);

        // The P key moves on to the next item.
        Run("key P");
        Assert.Same(CRM.Items[1], CRM.CurrentItem);
    }

    [Fact]
    public void ShopItemIsBoughtOnlyWhenAffordableAndNotAlreadyBought()
    {
        Play();
        Atm.CurrentMoney = 50;
        // ShopItem2 costs more than 50, so nothing is deducted. ShopItem1 tapped twice deducts its
        // 10 only once.
        Run("click GameManager GoToShop", "tap ShopItem2");
        Assert.Equal(50, Atm.CurrentMoney);
        Assert.False(Find("ShopItem2").GetComponent<ShopItem>().Bought);
        Run("tap ShopItem1", "tap ShopItem1");
        Assert.Equal(40, Atm.CurrentMoney);
    }

    [Fact]
    public void PauseIsIgnoredOverTheResultsScreen()
    {
        Play();
        // Starts the finish coroutine directly. Once the results screen shows, PauseTheGame leaves
        // the pause menu hidden.
        GM.StartCoroutine(GM.LevelFinished());
        Run("wait 1.5", "click GameManager PauseTheGame");
        Assert.True(GM.UI_LevelFinished.activeSelf);
        Assert.False(GM.UI_PauseMenu.activeSelf);
    }
}
