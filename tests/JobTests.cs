/*
 * Drives the game with typed commands through the Session helpers and checks the resulting scene
 * objects, PlayerPrefs values and printed log lines. Each test starts from the launch done in the
 * Session constructor, which uses its own PlayerPrefs file, so saved choices carry over only when
 * a test calls Launch again itself. Printed returns the log and clears it, so tests call it before
 * an action to drop earlier output and after the action to see only what it printed. Commands take
 * the forms "click Object Method args", "tap Object", "key Name" and "wait seconds", and the waits
 * let timed fades, tweens and coroutines finish before the next assertion.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job, typed into the example as a player would.
/// </summary>
public class JobTests : Session
{
    [Fact]
    public void LaunchShowsMainMenuAndRestoresSavedSkinAndCurrency()
    {
        // This holds everything logged during the constructor's launch, and the banner must be
        // hidden after it was last shown.
        string Launched = Printed();
        Assert.True(GM.UI_MainMenu.activeSelf);
        Assert.True(GM.PauseGame);
        Assert.True(Launched.LastIndexOf("Ad: banner hidden") > Launched.LastIndexOf("Ad: banner shown"));
        // A fresh PlayerPrefs file already reports skin 0 and currency 0 as unlocked.
        Assert.Equal(1, PlayerPrefs.GetInt("VendingMachineSkin_0_Unlocked"));
        Assert.Equal(1, PlayerPrefs.GetInt("Currency_0_Unlocked"));

        Play();
        // Escape opens the skins menu. Skin2 and Currency3 are chosen, and then Launch rebuilds
        // the scene on the same PlayerPrefs file, so both choices must be restored rather than
        // reset.
        Run("key Escape", "click Skin2 SelectOrUnlockVendingMachineSkin", "click GameManager ShowCurrencyMenu", "click Currency3 SwitchCurrency");
        Launch();
        Assert.Same(GM.VendingMachineMaterials[1], GM.VendingMachineRenderer.materials[0]);
        Assert.Equal(ATM.MoneyTypes.Pound, Atm.MoneyType);
        // Currency3 is the pound, and the balance starts at zero after the relaunch.
        Assert.Equal("£0", TextOf("Balance"));
    }

    [Fact]
    public void StartGameFadesToTheLevel()
    {
        Run("click GameManager StartGame");
        // Until the 1.5 second fade ends, the game stays paused on the main menu.
        Assert.True(GM.PauseGame);
        Assert.True(GM.UI_MainMenu.activeSelf);
        Run("wait 1.5");
        Assert.True(GM.UI_InGame.activeSelf);
        Assert.False(GM.UI_MainMenu.activeSelf);
        Assert.False(GM.PauseGame);
        Assert.Equal("Tap to insert your card!", TextOf("ATMInfo"));
        // An alpha of zero means the fader has fully faded out.
        Assert.Equal(0, Find("ScreenFader").GetComponent<Image>().color.a);
        Assert.Contains("Ad: banner shown", Printed());
    }

    [Fact]
    public void Menus()
    {
        Play();
        Run("click GameManager PauseTheGame");
        Assert.True(GM.PauseGame && GM.UI_PauseMenu.activeSelf);
        Run("click GameManager PauseTheGame");
        Assert.False(GM.PauseGame || GM.UI_PauseMenu.activeSelf);
        Assert.True(GM.UI_InGame.activeSelf);
        Run("click GameManager ShowLevelSelection");
        Assert.True(GM.UI_LevelSelection.activeSelf);
        Run("click GameManager BackToMainMenu");
        Assert.True(GM.UI_MainMenu.activeSelf && GM.PauseGame);
        // Six NextLevel clicks are enough to reach the end, and the index must stop at the last
        // level instead of wrapping or running past it.
        for (int i = 0; i < 6; i++)
        {
            Run("click GameManager NextLevel");
        }
        Assert.Equal(GM.Levels.Length - 1, GM.CurrentLevel);
    }

    [Fact]
    public void SkinsUnlockByVideoAndEachButtonReadsItsOwnKey()
    {
        Play();
        Run("key Escape");
        Assert.True(GM.UI_SkinsMenu.activeSelf);
        Assert.Equal("Select", TextOf("Skin1Label"));
        Assert.Equal("Unlock", TextOf("Skin2Label"));
        GameObject Skin2 = Find("Skin2");
        // Clears the log so the rewarded-video check sees only the next click.
        Printed();
        // Clicking a locked skin shows a rewarded video. When it completes, the skin is applied,
        // saved as SelectedMaterial 1, and the menu closes.
        Run("click Skin2 SelectOrUnlockVendingMachineSkin");
        Assert.Contains("Ad: rewarded video", Printed());
        Assert.Same(GM.VendingMachineMaterials[1], GM.VendingMachineRenderer.materials[0]);
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedMaterial"));
        Assert.False(GM.UI_SkinsMenu.activeSelf);

        // The button is renamed to the "Skin (2)" form before the menu reopens, and its label must
        // still read Select from the unlock saved for this skin.
        Skin2.name = "Skin (2)";
        Run("key Escape");
        Assert.Equal("Select", TextOf("Skin2Label"));
        Assert.True(GM.NewSkinsTextObject.activeSelf);
        // Unlocking Skin3 hides the new-skins notice.
        Run("click Skin3 SelectOrUnlockVendingMachineSkin");
        Assert.False(GM.NewSkinsTextObject.activeSelf);
    }

    [Fact]
    public void CurrenciesUnlockByVideoAndPayOutInTheirNotes()
    {
        Play();
        Run("click GameManager ShowCurrencyMenu");
        Assert.Equal("Unlock", TextOf("Currency2Label"));
        GameObject Currency2 = Find("Currency2");
        // As with skins, a locked currency is unlocked through the video, selected, saved as index
        // 1, and the menu closes.
        Run("click Currency2 SwitchCurrency");
        Assert.Equal(ATM.MoneyTypes.Euro, Atm.MoneyType);
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedCurrency"));
        Assert.False(GM.UI_CurrencyMenu.activeSelf);

        // The ATM now lays out euro notes instead of dollar notes, and tapping them credits the
        // balance with the euro sign.
        AtmToMoney();
        Assert.True(Atm.CM.Euros[0].activeSelf);
        Assert.False(Atm.CM.Dollars[0].activeSelf);
        Run("tap ClientMoney");
        Assert.StartsWith("€", TextOf("Balance"));

        // Does the same renaming check as for skins.
        Currency2.name = "Currency (2)";
        Run("click GameManager ShowCurrencyMenu");
        Assert.Equal("Select", TextOf("Currency2Label"));
        Run("click Currency1 SwitchCurrency");
        Assert.Equal(ATM.MoneyTypes.Dollar, Atm.MoneyType);
    }

    [Fact]
    public void InstantCashAddsToTheCounterShownAtMost9999()
    {
        Play();
        // Each InstantCash adds 9999. After two clicks the stored total is 19998, while the
        // counter text caps at 9999.
        Run("click GameManager InstantCash");
        Assert.Equal(9999, GM.MoneyInWOF);
        Run("click GameManager InstantCash");
        Assert.Equal(19998, GM.MoneyInWOF);
        Assert.Equal("9999", TextOf("MoneyCounter"));
    }

    [Fact]
    public void CoinsFlyInAndPayTheirValueUntilThePoolIsUsedUp()
    {
        // Before Play the game is paused, so this key must not launch a coin from its pool.
        Run("key Alpha1");
        Assert.False(GM.Pool_Coins_1d[0].activeSelf);

        Play();
        // Alpha2 sends a 10 coin. After one second it has landed, added 10, gone back to its pool,
        // played InsertCash and moved the tutorial from step one to step two.
        Run("key Alpha2", "wait 1");
        Assert.Equal(10, GM.MoneyInWOF);
        Assert.False(GM.Pool_Coins_10c[0].activeSelf);
        Assert.Contains("Sound: InsertCash", Printed());
        Assert.True(GM.UI_Tut_2.activeSelf);
        Assert.False(GM.UI_Tut_1.activeSelf);

        Run("key Alpha3", "key Alpha3", "key Alpha3", "key Alpha3", "wait 1", "key Alpha1", "wait 1");
        // Four Alpha3 presses pay only 3 × 50 because the fourth finds that coin pool used up;
        // Alpha1 then adds 100, giving 10 + 150 + 100 = 260.
        Assert.Equal(10 + 3 * 50 + 100, GM.MoneyInWOF);
    }

    [Fact]
    public void AtmRoundPaysTheAmountAndEverySecondRoundEndsTheLevel()
    {
        Play();
        AtmToMoney();
        Assert.Equal(ATM.Steps.CollectMoney, Atm.CurrentStep);
        int Amount = Atm.CurrentWithdrawalAmount;
        // The note count depends on the amount: under 10 shows one note, under 20 shows two,
        // otherwise six. For example, 15 shows two.
        Assert.Equal(Amount < 10 ? 1 : Amount < 20 ? 2 : 6, Array.FindAll(Atm.CM.Dollars, D => D.activeSelf).Length);
        Run("tap ClientMoney");
        // Tapping the notes credits exactly the withdrawn amount and returns the ATM to its first
        // step.
        Assert.Equal("$" + Amount, TextOf("Balance"));
        Assert.Equal(ATM.Steps.InsertPinCard, Atm.CurrentStep);
        Assert.False(GM.UI_LevelFinished.activeSelf);

        // A second round on the same level finishes it once the 1.5 second delay has passed.
        AtmToMoney();
        Run("tap ClientMoney", "wait 1.5");
        Assert.True(GM.UI_LevelFinished.activeSelf);
    }

    [Fact]
    public void ShopSellsAffordableItemsWhichFlyToTheTargetAndReturn()
    {
        Play();
        // Inserts the card so the ATM is active before the shop opens, then sets the money
        // directly to 50.
        Run("tap CardTarget", "wait 1.2");
        Atm.CurrentMoney = 50;
        Run("click GameManager GoToShop");
        Assert.False(Atm.UI_Numbers.activeSelf || Atm.ShopButton.activeSelf);
        Assert.True(Atm.ReturnButton.activeSelf);

        Vector3 Start = Find("ShopItem1").transform.position;
        Run("tap ShopItem1");
        // The balance drops from 50 to 40 at the tap, so ShopItem1 costs 10.
        Assert.Equal("$40", TextOf("Balance"));
        Printed();
        Run("wait 2");
        // After two seconds the item has flown to its target, fired the CoinRemover particles and
        // returned to its start position.
        Assert.Contains("Particles CoinRemover", Printed());
        Assert.Equal(Start, Find("ShopItem1").transform.position);

        Run("click GameManager CloseShop");
        Assert.True(Atm.UI_Numbers.activeSelf && Atm.ShopButton.activeSelf);
        // CloseShop brings back the keypad and the shop button and leaves the camera at position
        // 2.
        Assert.Equal(2, Atm.CurrentCameraPosition);
    }

    [Fact]
    public void PickItemsThenGoToTheRegister()
    {
        Play();
        // Tapping Item2 twice picks it and then unpicks it, so only Item1 stays picked, with its
        // arrow shown.
        Run("click GameManager GotoPickItems", "tap Item1", "tap Item2", "tap Item2");
        Assert.Equal(new[] { CRM.Items[0] }, CRM.PickedItems);
        Assert.True(CRM.Items[0].PickedArrow.activeSelf);
        Assert.False(CRM.Items[1].PickedArrow.activeSelf);
        Run("click GameManager GoToRegister");
        Assert.True(CRM.CashRegisterUI.activeSelf);
        // The register starts on the first picked item.
        Assert.Same(CRM.Items[0], CRM.CurrentItem);
    }

    [Fact]
    public void RingUpEachPickedItem()
    {
        Play();
        // The wait lets Item1 move into position and show its price.
        Run("click GameManager GotoPickItems", "tap Item1", "tap Item2", "click GameManager GoToRegister", "wait 2");
        Assert.Equal("$1,25", CRM.Items[0].TXT.text);
        Assert.True(CRM.Items[0].InPosition);
        // Type sends one click per character, including the comma.
        Type("AddToCurrentCost", "1,25");
        Run("click GameManager SubmitItem");
        Assert.False(CRM.Items[0].InPosition);
        // After the first of two items the button reads TOTAL. After the last it reads OPEN with
        // 1,25 + 1,99 = 3,24, and the customer's money can then be tapped.
        Assert.Equal("TOTAL", TextOf("RegisterButton"));
        Assert.Same(CRM.Items[1], CRM.CurrentItem);
        Type("AddToCurrentCost", "1,99");
        Run("click GameManager SubmitItem");
        Assert.Equal("OPEN", TextOf("RegisterButton"));
        Assert.Equal("3,24", TextOf("RegisterTotal"));
        Assert.True(Atm.CM.GetComponent<Collider>().enabled);
    }

    [Fact]
    public void PaymentTakesTheMoneyAndGivesTheChange()
    {
        Play();
        RingUp("Item1");
        Run("click GameManager SubmitItem");
        Assert.Equal("CLOSE", TextOf("RegisterButton"));
        Assert.Contains("Animator CashDrawer: Open", Printed());
        // Sending change before the customer has paid is refused with ACCEPT.
        Run("click GameManager SendCashBack 25");
        Assert.Equal("ACCEPT", TextOf("RegisterPrice"));

        // A payment for Item1 at 1,25 leaves 0,75 to give back.
        Run("tap ClientMoney");
        Assert.Equal("RETURN", TextOf("RegisterTitle"));
        Assert.Equal("0,75", TextOf("RegisterTotal"));
        Run("click GameManager SubmitItem");
        Assert.Equal("GIVE", TextOf("RegisterPrice"));
        // 100 is more than the 75 due, so it is refused and CashBack stays at 75.
        Run("click GameManager SendCashBack 100");
        Assert.Equal("TOO MUCH", TextOf("RegisterPrice"));
        Assert.Equal(75, CRM.CashBack);
        // 50 + 25 settles the 75 exactly. SubmitItem then closes the drawer and starts bagging.
        Run("click GameManager SendCashBack 50", "click GameManager SendCashBack 25");
        Assert.Equal("0,00", TextOf("RegisterTotal"));
        Printed();
        Run("click GameManager SubmitItem");
        Assert.Contains("Animator CashDrawer: Close", Printed());
        Assert.True(CRM.PutItemsInBag);
    }

    [Fact]
    public void BaggingEveryItemResetsTheRegisterAndFinishesTheLevel()
    {
        Play();
        RingUp("Item1", "Item2");
        // Item1 + Item2 come to 3,24, and the 76 sent matches 4,00 − 3,24.
        Run("click GameManager SubmitItem", "tap ClientMoney", "click GameManager SendCashBack 76", "click GameManager SubmitItem", "wait 1");
        Run("tap Item1");
        Assert.True(CRM.Items[0].InBag);
        Assert.False(GM.UI_LevelFinished.activeSelf);
        // Bagging the last item finishes the level, empties PickedItems and sets the button to
        // NEXT.
        Run("tap Item2", "wait 1.5");
        Assert.True(GM.UI_LevelFinished.activeSelf);
        Assert.Empty(CRM.PickedItems);
        Assert.Equal("NEXT", TextOf("RegisterButton"));
    }

    [Fact]
    public void LevelFinishRatePromptAndInterstitialsCycle()
    {
        Play();
        // Holds the log of each of the four finished levels.
        string[] Seen = new string[4];
        for (int i = 0; i < 4; i++)
        {
            if (i > 0)
            {
                Run("click GameManager NextLevel");
            }
            Printed();
            RegisterRound();
            // Each finish plays the Finish sound, logs an analytics event with level index i, and
            // relabels the next button.
            Seen[i] = Printed();
            Assert.Contains("Sound: Finish", Seen[i]);
            Assert.Contains("Analytics: Gameplay / Level / Finished: " + i, Seen[i]);
            Assert.Equal("Next Customer", TextOf("NextButtonLabel"));
        }
        // Interstitials show on the 2nd and 4th finishes, and the rate prompt opens a URL only on
        // the 3rd.
        Assert.Equal(new[] { false, true, false, true }, Array.ConvertAll(Seen, S => S.Contains("Ad: interstitial")));
        Assert.Equal(new[] { false, false, true, false }, Array.ConvertAll(Seen, S => S.Contains("OpenURL: ")));
    }

    [Fact]
    public void RegisterCurrencySwitchesSymbolsDrawerAndPrice()
    {
        Play();
        Run("click GameManager GotoPickItems", "tap Item4", "click GameManager GoToRegister", "click GameManager SwitchMoneyType Euro");
        Assert.Equal("€", TextOf("RegisterSymbol"));
        // Switching to Euro shows drawer 2 instead of drawer 1, prices Item4 with the euro sign
        // and leaves the currency menu closed.
        Assert.True(CRM.MoneyDrawers[2].activeSelf);
        Assert.False(CRM.MoneyDrawers[1].activeSelf);
        Assert.Equal("€3,49", CRM.Items[3].TXT.text);
        Assert.False(GM.UI_CurrencyMenu.activeSelf);
    }

    [Fact]
    public void EachSoundPlaysItsClip()
    {
        Printed();
        // Clicks every public method declared on SoundManager, and each one logs its clip name
        // after "Sound: ".
        foreach (MethodInfo M in typeof(SoundManager).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            Run("click SoundManager " + M.Name);
        }
        HashSet<string> Played = new HashSet<string>();
        foreach (Match Line in Regex.Matches(Printed(), "Sound: (\\w+)"))
        {
            Played.Add(Line.Groups[1].Value);
        }
        // Every public field name must appear among the logged names, so each clip field is played
        // by some method.
        foreach (FieldInfo F in typeof(SoundManager).GetFields())
        {
            Assert.Contains(F.Name, Played);
        }
    }

    [Fact]
    public void SmallParts()
    {
        // Clicking ClearKey turns it yellow, and it becomes red after 1.1 seconds.
        Run("click ClearKey");
        Material Key = Find("ClearKey").GetComponent<MeshRenderer>().material;
        Assert.Equal(Color.yellow, Key.color);
        Run("wait 1.1");
        Assert.Equal(Color.red, Key.color);

        // CardTarget's renderer is hidden but its collider stays on, so it can be tapped while
        // invisible.
        Assert.False(Find("CardTarget").GetComponent<MeshRenderer>().enabled);
        Assert.True(Find("CardTarget").GetComponent<Collider>().enabled);

        Assert.DoesNotContain("SPOT", Printed());
        // Enabling Arrow starts its motion. Within 3.5 seconds it prints SPOT, and its z angle
        // ends between 17 and 342 degrees.
        Run("click Arrow set_enabled true", "wait 3.5");
        Assert.Contains("SPOT", Printed());
        Assert.InRange(Find("Arrow").transform.eulerAngles.z, 17, 342);
    }

    [Fact]
    public void RewardedVideoCallbacks()
    {
        bool Done = false;
        bool Failed = false;
        // The default result finishes the video, so the success callback runs.
        VideoAdHandler.instance.ShowAdvertisement(() => Done = true);
        Assert.True(Done);

        // A failed result runs only the failure callback, so Done stays true from before. The
        // finally block restores the finished result for later calls.
        Advertisement.NextResult = ShowResult.Failed;
        try
        {
            VideoAdHandler.instance.ShowAdvertisement(() => Done = false, () => Failed = true);
        }
        finally
        {
            Advertisement.NextResult = ShowResult.Finished;
        }
        Assert.True(Failed && Done);
    }

    [Fact]
    public void IsSameOrSubclassOfHoldsForTheTypeAndItsBases()
    {
        // Atm is a MonoBehaviour but not a GameManager.
        Assert.True(Atm.IsSameOrSubclassOf<MonoBehaviour>());
        Assert.False(Atm.IsSameOrSubclassOf<GameManager>());
    }
}
