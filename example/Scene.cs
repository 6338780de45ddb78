/*
 * Builds the whole game scene in code and wires it into the scripts' public fields. Every object
 * comes from Make, whose GameObject registers itself with the engine, and starts active or hidden
 * exactly as passed. Engine.Clear must run first and the single Engine.Frame last: nothing is
 * woken while building, so every reference is in place before any Awake, OnEnable or Start reads
 * it.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene in code, as the editor would have: every component of src/ on its
/// object, every field that the scripts read wired, blank placeholders for art; then launches it.
/// The world lies in the plane z = 0 and the camera looks at it from z = -10.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Root of all menus, whose plain descendants Commands.Show lists as panels; it is null until
    /// Build has run.
    /// </summary>
    public static GameObject Canvas;

    public static void Build()
    {
        // Clears the engine's object and coroutine lists, frame count and input, and sets Loaded
        // to false, so none of the SetActive calls below wakes a script.
        Engine.Clear();

        GameObject MainCamera = Make("MainCamera", null, 0, 0);
        // Tagged so Camera.main finds it; placed at z = -10, it faces the world plane at z = 0.
        MainCamera.tag = "MainCamera";
        MainCamera.transform.position = new Vector3(0, 0, -10);
        MainCamera.AddComponent<Camera>();

        GameObject Controller = Make("GameManager", null, 0, 0);
        GameManager GM = Controller.AddComponent<GameManager>();
        CashRegisterManager CRM = Controller.AddComponent<CashRegisterManager>();
        ATM Atm = Controller.AddComponent<ATM>();

        GameObject Sound = Make("SoundManager", null, 0, 0);
        Sound.AddComponent<AudioSource>();
        GM.SM = Sound.AddComponent<SoundManager>();
        // Each public field of SoundManager gets a clip named after that field, so a played sound
        // prints the field's name. A public field of any other type would make SetValue throw.
        foreach (FieldInfo F in typeof(SoundManager).GetFields())
        {
            F.SetValue(GM.SM, new AudioClip { name = F.Name });
        }
        GM.S = Add<Socials>("Socials", null, 0, 0);

        // Menus and in-game UI
        Canvas = Make("Canvas", null, 0, 0);
        GM.UI_MainMenu = Make("MainMenu", Canvas);
        GM.NewSkinsTextObject = Label("NewSkins", GM.UI_MainMenu, "New skins!").gameObject;
        // Among the top menus only MainMenu and Tutorial start active, so Show lists just those
        // and their active children at first.
        GM.UI_InGame = Make("InGame", Canvas, false);
        GM.MoneyInWOFTxt = Label("MoneyCounter", GM.UI_InGame, "0");
        GM.UI_PauseMenu = Make("PauseMenu", Canvas, false);
        GM.UI_LevelFinished = Make("LevelFinished", Canvas, false);
        GM.NextContinueLevelButton = Label("NextButtonLabel", GM.UI_LevelFinished, "Next");
        GM.UI_LevelFailed = Make("LevelFailed", Canvas, false);
        GM.UI_LevelSelection = Make("LevelSelection", Canvas, false);
        GM.UI_Tutorial = Make("Tutorial", Canvas);
        GM.UI_Tut_1 = Make("Tutorial1", GM.UI_Tutorial);
        GM.UI_Tut_2 = Make("Tutorial2", GM.UI_Tutorial, false);
        GM.UI_Tut_3 = Make("Tutorial3", GM.UI_Tutorial, false);
        GM.Levels = new[] { 1, 2, 3, 4, 5 };

        // Skins and currencies
        GM.UI_SkinsMenu = Make("SkinsMenu", Canvas, false);
        GM.VendingMachineMaterials = new Material[3];
        for (int i = 0; i < 3; i++)
        {
            // Material i belongs to button Skin(i+1), so index 0 is Skin1, which is also the
            // vending machine's starting look set below.
            GM.VendingMachineMaterials[i] = new Material { name = "MachineSkin" + i };
            VendingMachineSkinButton Skin = Add<VendingMachineSkinButton>("Skin" + (i + 1), GM.UI_SkinsMenu, 0, 0);
            Skin.SelectUnlockButtonText = Label("Skin" + (i + 1) + "Label", Skin.gameObject);
        }
        GM.UI_CurrencyMenu = Make("CurrencyMenu", Canvas, false);
        for (int i = 1; i <= 3; i++)
        {
            CurrencyButton Currency = Add<CurrencyButton>("Currency" + i, GM.UI_CurrencyMenu, 0, 0);
            Currency.SelectUnlockButtonText = Label("Currency" + i + "Label", Currency.gameObject);
        }
        GM.VendingMachineRenderer = Add<MeshRenderer>("VendingMachine", null, -4, -6);
        GM.VendingMachineRenderer.materials = new[] { GM.VendingMachineMaterials[0], new Material { name = "Glass" } };

        // Coins
        GM.CoinRemover = Add<ParticleSystem>("CoinRemover", null, 0, -10);
        GM.CoinSpawnPos = Make("CoinSpawn", null, -8, -6).transform;
        Transform CoinTarget = Make("CoinTarget", null, -6, -6).transform;
        Transform CoinSlot = Make("CoinSlot", null, -6, -8).transform;
        GM.Pool_Coins_1d = Coins("Coin1d", 100, CoinTarget, CoinSlot);
        GM.Pool_Coins_10c = Coins("Coin10c", 10, CoinTarget, CoinSlot);
        GM.Pool_Coins_50c = Coins("Coin50c", 50, CoinTarget, CoinSlot);

        // ATM
        Atm.TopText = Tmp("ATMTopText", null, 0, 1);
        Atm.InsertPinCodeTextField = Tmp("PincodeField", null, 0, 0.5f);
        Atm.InsertWithdrawTextField = Tmp("AmountField", null, 0, 0.25f);
        Atm.TimedText = Tmp("TimedText", null, 0, -0.5f);
        Atm.TopInfoText = Label("ATMInfo", GM.UI_InGame);
        Atm.UI_Numbers = Make("Keypad", GM.UI_InGame, false);
        Atm.ShopButton = Make("ShopButton", GM.UI_InGame);
        Atm.ReturnButton = Make("CloseShopButton", GM.UI_InGame);
        Atm.CurrentMoneyText = Label("Balance", GM.UI_InGame);
        Atm.TutorialsGo = Many("ATMTutorial", 4, null, 0, -1);
        Atm.TransCard = Make("CardTarget", null, 2, 0);
        Atm.TransCard.tag = "PinCard";
        Atm.TransCard.AddComponent<MeshRenderer>();
        Atm.TransCard.AddComponent<Collider>();
        Atm.TransCard.AddComponent<DisableOnStart>();
        Atm.PC = Add<PinCard>("PinCard", null, 2, 0);
        Atm.CameraPositions = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            Atm.CameraPositions[i] = Make("ATMView" + i, null, i, 0).transform;
            // Make puts each view at (i, 0, 0); this second assignment moves it to the camera's
            // depth, so ATMView2 ends at (2, 0, -10).
            Atm.CameraPositions[i].position = new Vector3(i, 0, -10);
        }
        Atm.BuyItemMovetarget = Make("ShopTarget", null, 8, -3).transform;
        for (int i = 1; i <= 3; i++)
        {
            // Shop items sit at x = 6, 8 and 10, and i - 1 indexes the price table, so ShopItem1
            // costs 10 and ShopItem3 costs 1000.
            ShopItem Item = Add<ShopItem>("ShopItem" + i, null, 4 + 2 * i, 0);
            Item.gameObject.tag = "ShopItem";
            Item.gameObject.AddComponent<Collider>();
            Item.Price = new[] { 10, 100, 1000 }[i - 1];
            Item.Text = Tmp("ShopItem" + i + "Price", Item.gameObject, 4 + 2 * i, 0);
        }

        // The client's money, shown by the ATM and the register
        GameObject Money = Make("ClientMoney", null, 0, -3);
        Money.tag = "ClientMoney";
        Money.AddComponent<Collider>();
        ClientMoney CM = Money.AddComponent<ClientMoney>();
        // Dollar1 to Dollar6, Euro1 to Euro6 and Pound1 to Pound6, all hidden children of
        // ClientMoney at its position.
        CM.Dollars = Many("Dollar", 6, Money, 0, -3);
        CM.Euros = Many("Euro", 6, Money, 0, -3);
        CM.Pounds = Many("Pound", 6, Money, 0, -3);
        CM.Stacks = new GameObject[0];
        Atm.CM = CM;

        // Cash register
        CRM.CashRegisterUI = Make("Register", GM.UI_InGame);
        CRM.TopTextTitle = Label("RegisterTitle", CRM.CashRegisterUI);
        CRM.TotalPriceText = Label("RegisterTotal", CRM.CashRegisterUI);
        CRM.CurrentPriceText = Label("RegisterPrice", CRM.CashRegisterUI);
        CRM.TotalOrNexttext = Label("RegisterButton", CRM.CashRegisterUI);
        CRM.MoneySymbols = new[] { Label("RegisterSymbol", CRM.CashRegisterUI, "$") };
        // RegisterStep1 to RegisterStep5, all hidden. StepsArray[1] is RegisterStep2, so the hint
        // label below lives under the second step and is active in the hierarchy only while that
        // step is.
        CRM.StepsArray = Many("RegisterStep", 5, CRM.CashRegisterUI, 0, 0);
        CRM.TutText_1 = Label("RegisterHint", CRM.StepsArray[1]);
        CRM.GotoRegisterBtn = Make("GoToRegisterButton", GM.UI_InGame);
        CRM.PickItemTut = Make("PickItemsHint", GM.UI_InGame, false);
        // Drawers in the order coins, dollar, euro, pound, with only the dollar drawer starting
        // active.
        CRM.MoneyDrawers = new[] { Make("DrawerCoins", null, false), Make("DrawerDollar", null), Make("DrawerEuro", null, false), Make("DrawerPound", null, false) };
        CRM.CashDrawer = Add<Animator>("CashDrawer", null, 0, 0);
        CRM.GameCamera = Make("CameraRig", null, 0, 0).transform;
        CRM.CameraPos_PickItems = Make("ShelfView", null, 0, 3).transform;
        CRM.CameraPos_Register = Make("RegisterView", null, 0, 5).transform;
        CRM.ItemSubmitPosition = Make("Counter", null, 0, 5).transform;
        CRM.ItemFinishPositions = new Transform[8];
        CRM.Items = new Item[8];
        // Prices pair with Item1 to Item8 in order. Items are spaced 2 apart at x = 2i - 7, from
        // -7 to 7, on y = 3, and each finish point sits straight above its item at y = 7.
        int[] Prices = { 125, 199, 250, 349, 75, 1000, 45, 1234 };
        for (int i = 0; i < 8; i++)
        {
            CRM.ItemFinishPositions[i] = Make("Finish" + i, null, 2 * i - 7, 7).transform;
            Item Item = Add<Item>("Item" + (i + 1), null, 2 * i - 7, 3);
            Item.gameObject.tag = "Item";
            Item.gameObject.AddComponent<Collider>();
            Item.Price = Prices[i];
            Tmp("Item" + (i + 1) + "Price", Item.gameObject, 2 * i - 7, 3);
            Item.PickedArrow = Make("Item" + (i + 1) + "Arrow", Item.gameObject);
            CRM.Items[i] = Item;
        }

        // Services and small parts
        GameObject Fader = Make("ScreenFader", null, 0, 0);
        Image FadeImage = Fader.AddComponent<Image>();
        // Transparent black, so the screen starts uncovered. ScreenFader's target alpha also
        // starts at 0, so nothing changes until StartFadeIn is called.
        FadeImage.color = new Color(0, 0, 0, 0);
        Fader.AddComponent<ScreenFader>().FadeImage = FadeImage;
        // AdsHandler and GoogleAnalyticsV4 set their static instance in Awake, which runs only in
        // the Engine.Frame at the end of Build, not here.
        Add<vg_interstitial>("Interstitial", null, 0, 0);
        Add<VideoAdHandler>("VideoAdHandler", null, 0, 0);
        Add<AdsHandler>("AdsHandler", null, 0, 0);
        Add<GoogleAnalyticsV4>("Analytics", null, 0, 0);

        GameObject Key = Make("ClearKey", null, 0, -12);
        Key.AddComponent<MeshRenderer>().material = new Material { name = "KeyMaterial" };
        ClearCash Clear = Key.AddComponent<ClearCash>();
        OnPointerUpDown Pointer = Key.AddComponent<OnPointerUpDown>();
        Pointer.PointerDownEvent = new UnityEvent();
        // Pointer down on the key runs ClearCash.Pressed; the up event is created empty, so it
        // exists but triggers nothing.
        Pointer.PointerDownEvent.AddListener(Clear.Pressed);
        Pointer.PointerUpEvent = new UnityEvent();

        GameObject Arrow = Make("Arrow", null, 4, -12);
        Arrow.transform.eulerAngles = new Vector3(0, 0, 90);
        // At 90 degrees a second the arrow would turn 1.5 degrees per 1/60 s frame, but the
        // rotater starts disabled, so the engine skips its Update until it is enabled.
        ObjectRotater Spin = Arrow.AddComponent<ObjectRotater>();
        Spin.RotationSpeed = new Vector3(0, 0, 90);
        Spin.enabled = false;
        Arrow.AddComponent<ArrowCollider>();

        // The one frame of Build: Awake and OnEnable for scripts on active objects, then Start and
        // one Update for each enabled one, then coroutines. Scripts on hidden objects wake later,
        // when SetActive shows them.
        Engine.Frame();
    }

    static GameObject Make(string Name, GameObject Parent, bool Active = true)
    {
        return Make(Name, Parent, 0, 0, Active);
    }

    static GameObject Make(string Name, GameObject Parent, float X, float Y, bool Active = true)
    {
        GameObject Go = new GameObject(Name);
        Go.transform.parent = Parent != null ? Parent.transform : null;
        Go.transform.position = new Vector3(X, Y, 0);
        Go.SetActive(Active);
        return Go;
    }

    static T Add<T>(string Name, GameObject Parent, float X, float Y) where T : Component, new()
    {
        return Make(Name, Parent, X, Y).AddComponent<T>();
    }

    static Text Label(string Name, GameObject Parent, string Value = "")
    {
        Text Label = Add<Text>(Name, Parent, 0, 0);
        Label.text = Value;
        return Label;
    }

    static TextMeshPro Tmp(string Name, GameObject Parent, float X, float Y)
    {
        return Add<TextMeshPro>(Name, Parent, X, Y);
    }

    /// <summary>
    /// Inactive objects Name1, Name2, ...
    /// </summary>
    static GameObject[] Many(string Name, int Count, GameObject Parent, float X, float Y)
    {
        // Names are 1-based, so Many("Dollar", 6, ...) yields Dollar1 to Dollar6, every one
        // inactive.
        GameObject[] All = new GameObject[Count];
        for (int i = 0; i < Count; i++)
        {
            All[i] = Make(Name + (i + 1), Parent, X, Y, false);
        }
        return All;
    }

    static GameObject[] Coins(string Name, int Cents, Transform Target, Transform Slot)
    {
        // Three hidden entries per coin value, such as Coin1d_1 to Coin1d_3, all at the spawn
        // point (-8, -6). Each also spins at ObjectRotater's default 180 degrees a second about y.
        GameObject[] Pool = Many(Name + "_", 3, null, -8, -6);
        foreach (GameObject Go in Pool)
        {
            Coin C = Go.AddComponent<Coin>();
            C.Target = Target;
            C.Target2 = Slot;
            C.CoinValueInCents = Cents;
            Go.AddComponent<ObjectRotater>();
        }
        return Pool;
    }
}
