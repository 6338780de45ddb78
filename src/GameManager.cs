/*
 * Runs the game flow: a singleton that restores the saved skin and currency at start, swaps UI
 * panels, and gates gameplay with the PauseGame flag, which Update checks before handling coin
 * keys and timers. Every panel switch first calls CloseAllMenus_UI and then turns on one panel,
 * while ad banner calls follow whether play is running. StartGame and LevelFinished are coroutines
 * that cover the screen with a ScreenFader fade, change state while it is covered, then fade back
 * out. Money goes through AddMoney, and each inserted coin also checks the first tutorial step.
 * Locked skins or currencies start a rewarded video after storing a reward code in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake, so the last GameManager to wake is the one other scripts reach, for
    /// example ShopItem using CoinRemover.
    /// </summary>
    public static GameManager Instance;

    /// <summary>
    /// When true, NextLevel leaves CurrentLevel unchanged and StartgameIE sets it to 0.
    /// </summary>
    public bool EndlessMode;

    public Socials S;

    public GameObject UI_LevelFinished;
    public GameObject UI_LevelFailed;
    public GameObject UI_PauseMenu;
    public GameObject UI_MainMenu;
    public GameObject UI_InGame;
    public GameObject UI_Tutorial;
    public GameObject UI_RotatingBG;
    public GameObject UI_LevelSelection;
    public GameObject UI_SkinsMenu;
    public GameObject UI_CurrencyMenu;

    public GameObject UI_Tut_1;
    public GameObject UI_Tut_2;
    public GameObject UI_Tut_3;

    public GameObject NewSkinsTextObject;
    



    public ParticleSystem CoinRemover;

    public ParticleSystem MachineSmoke;
    public ParticleSystem MachineSmoke2;

    public ParticleSystem MachineExplosion;

    public Transform CoinSpawnPos;

    public bool PauseGame;

    public int ItemsWon;
    /// <summary>
    /// Running total shown in MoneyInWOFTxt. It changes only through AddMoney here and is never
    /// zeroed by ShowLevel.
    /// </summary>
    public int MoneyInWOF;

    /// <summary>
    /// Tutorial step that NextTutorial compares against; AddCoin sets it to 0 before each check.
    /// </summary>
    public int tutorialint;
    private int TutorialObjectprice = 5;

    public  int CurrentLevel;
    public int SelectedMaterial;
    public int SelectedCurrency;

    public int[] Levels;

    public Image WOFRenderer;
    public RawImage FinishPriceRender;
    public Text MoneyInWOFTxt;
    public Text NextContinueLevelButton;

    /// <summary>
    /// Pre-made coin objects. An inactive entry counts as free, and SpawnCoin reuses the first one
    /// it finds.
    /// </summary>
    public GameObject[] Pool_Coins_1d;
    public GameObject[] Pool_Coins_10c;
    public GameObject[] Pool_Coins_50c;

    public Sprite[] WOF_Sprites;

    public MeshRenderer VendingMachineRenderer;
    public Material[] VendingMachineMaterials;

    private float GameTimer;
    private float TutorialTimer;

    public SoundManager SM;

    private int CoinInPool;
    private int CanInPool;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // PlayerPrefs.GetInt gives 0 for a missing key, so on first launch the saved selections
        // are 0. Marking skin 0 and currency 0 unlocked makes that default go through the unlocked
        // branch instead of starting a video.
        PlayerPrefs.SetInt("VendingMachineSkin_0_Unlocked", 1);
        PlayerPrefs.SetInt("Currency_0_Unlocked", 1);

        SelectedMaterial = PlayerPrefs.GetInt("SelectedMaterial");
        SelectedCurrency = PlayerPrefs.GetInt("SelectedCurrency");

        Debug.Log("SelectedMaterial: " + SelectedMaterial);
        SelectOrUnlockVendingMachineSkin(SelectedMaterial);

        Debug.Log("SelectedCurrency: " + SelectedCurrency);
        SelectOrUnlockCurrency(SelectedCurrency);



        // The game starts paused on the main menu with the banner hidden.
        CloseAllMenus_UI();
        UI_MainMenu.SetActive(true);
        if (AdsHandler.Instance != null)
        {
            AdsHandler.Instance.HideBanner();
        }

        PauseGame = true;
    }

    void Update()
    {
      

      

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape opens the skins menu only from screens not listed here, such as in-game play
            // or the pause menu.
            if (!UI_LevelFinished.activeSelf && !UI_LevelFailed.activeSelf && !UI_LevelSelection.activeSelf && !UI_MainMenu.active && !UI_SkinsMenu.activeSelf && !UI_CurrencyMenu.activeSelf)
            {
                SM.ClickSound();
                ShowSkinsMenu();
            }
        }

        // Coin keys and timers below run only during unpaused play.
        if (PauseGame)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            SpawnCoin(1);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            SpawnCoin(2);
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            SpawnCoin(3);
        }

        GameTimer += Time.deltaTime;
        TutorialTimer += Time.deltaTime;

        // Paused frames return early, so only play time counts. After more than 12 seconds of it
        // the timer restarts from 0 and the tutorial panel is hidden.
        if (TutorialTimer >= 1.0f)
        {
            if (TutorialTimer > 12.0f)
            {
                TutorialTimer = 0;
                UI_Tutorial.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Advances the tutorial by one panel per call, and only when the shown panel matches
    /// tutorialint. The first step also waits until MoneyInWOF reaches TutorialObjectprice (5).
    /// Calls from AddCoin set tutorialint to 0 first, so only that first branch can pass there.
    /// </summary>
    public void NextTutorial()
    {
        if (UI_Tut_1.activeSelf && tutorialint == 0)
        {
            if (MoneyInWOF >= TutorialObjectprice)
            {
                UI_Tut_1.SetActive(false);
                UI_Tut_2.SetActive(true);
            }
        }
        else if (UI_Tut_2.activeSelf && tutorialint == 1)
        {
            UI_Tut_2.SetActive(false);
            UI_Tut_3.SetActive(true);
        }
        else if (UI_Tut_3.activeSelf && tutorialint == 2)
        {
            UI_Tut_3.SetActive(false);
            UI_Tutorial.SetActive(false);
        }
    }

    /// <summary>
    /// UI_InGame, UI_Tutorial and UI_RotatingBG are not touched, so callers that want the in-game
    /// panel turn it on themselves.
    /// </summary>
    void CloseAllMenus_UI()
    {
        UI_LevelFinished.SetActive(false);
        UI_LevelFailed.SetActive(false);
        UI_PauseMenu.SetActive(false);
        UI_MainMenu.SetActive(false);
        UI_LevelSelection.SetActive(false);
        UI_SkinsMenu.SetActive(false);
        UI_CurrencyMenu.SetActive(false);
    }

    public void ShowLevel()
    {
        // AddMoney(0) only refreshes the money text; the total carries over between levels.
        ItemsWon = 0;
        AddMoney(0);

        Debug.Log("Startlevel");

        // Expects an ATM component on this same GameObject.
        GetComponent<ATM>().Reset();
    }

    public void NextLevel()
    {
        PauseGame = false;
        CloseAllMenus_UI();
        UI_InGame.SetActive(true);
        // Outside endless mode the level advances but stops at the last index. With 5 levels,
        // going from level 4 stays at 4.
        if (!EndlessMode)
        {
            CurrentLevel++;
            if (CurrentLevel >= Levels.Length)
            {
                CurrentLevel = Levels.Length - 1;
            }
        }
        ShowLevel();

        if (AdsHandler.Instance != null)
        {
            AdsHandler.Instance.ShowBanner();
        }
    }

    /// <summary>
    /// Index 1, 2 and 3 pick the three pools. If every coin in a pool is active, nothing spawns.
    /// </summary>
    void SpawnCoin(int index) {

        if (index == 1)
        {
            for (int i = 0; i < Pool_Coins_1d.Length; i++)
            {
                if (!Pool_Coins_1d[i].activeSelf)
                {
                    Pool_Coins_1d[i].SetActive(true);
                    Pool_Coins_1d[i].transform.position = CoinSpawnPos.position;
                    break;
                }
            }
        }

        if (index == 2)
        {
            for (int i = 0; i < Pool_Coins_10c.Length; i++)
            {
                if (!Pool_Coins_10c[i].activeSelf)
                {
                    Pool_Coins_10c[i].SetActive(true);
                    Pool_Coins_10c[i].transform.position = CoinSpawnPos.position;
                    break;
                }
            }
        }

        if (index == 3)
        {
            for (int i = 0; i < Pool_Coins_50c.Length; i++)
            {
                if (!Pool_Coins_50c[i].activeSelf)
                {
                    Pool_Coins_50c[i].SetActive(true);
                    Pool_Coins_50c[i].transform.position = CoinSpawnPos.position;
                    break;
                }
            }
        }
    }

    public void BackToMainMenu()
    {
        PauseGame = true;
        CloseAllMenus_UI();
        UI_MainMenu.SetActive(true);

        if (AdsHandler.Instance != null)
        {
            AdsHandler.Instance.HideBanner();
        }
    }

    public void PauseTheGame()
    {
        // Results screens block the toggle, so pause cannot cover a finished or failed level.
        if (UI_LevelFailed.activeSelf || UI_LevelFinished.activeSelf) { return; }

        PauseGame = !PauseGame;

        // When pausing, UI_InGame stays active underneath the pause menu because CloseAllMenus_UI
        // leaves it alone.
        CloseAllMenus_UI();

        if (PauseGame)
        {
            UI_PauseMenu.SetActive(true);

            if (AdsHandler.Instance != null)
            {
                AdsHandler.Instance.HideBanner();
            }
        }

        if (!PauseGame)
        {
            UI_InGame.SetActive(true);

            if (AdsHandler.Instance != null)
            {
                AdsHandler.Instance.ShowBanner();
            }
        }
    }

    public void ShowLevelSelection()
    {
        CloseAllMenus_UI();
        UI_LevelSelection.SetActive(true);
    }

    public void ShowSkinsMenu()
    {
        if (AdsHandler.Instance != null)
        {
            AdsHandler.Instance.HideBanner();
        }

        PauseGame = true;
        CloseAllMenus_UI();
        UI_SkinsMenu.SetActive(true);

       
    }

    public void ShowCurrencyMenu()
    {
        if (AdsHandler.Instance != null)
        {
            AdsHandler.Instance.HideBanner();
        }

        PauseGame = true;
        CloseAllMenus_UI();
        UI_CurrencyMenu.SetActive(true);
    }

    /// <summary>
    /// Unpauses and returns to play no matter what screen was shown before the menu opened.
    /// </summary>
    public void CloseSkinsMenu()
    {
        PauseGame = false;
        CloseAllMenus_UI();
        UI_InGame.SetActive(true);

        if (AdsHandler.Instance != null)
        {
            AdsHandler.Instance.ShowBanner();
        }
    }

    public void CloseCurrencyMenu()
    {
        PauseGame = false;
        CloseAllMenus_UI();
        UI_InGame.SetActive(true);

        if (AdsHandler.Instance != null)
        {
            AdsHandler.Instance.ShowBanner();
        }
    }

    public void StartGame(bool EndlessModeSelected = false)
    {
        // The IEnumerator must be started with StartCoroutine, and this wrapper lets a plain void
        // call start it.
        StartCoroutine(StartgameIE(EndlessModeSelected));
    }

    /// <summary>
    /// Needs a ScreenFader in the scene. Setup happens only after FadingInDone, so the level reset
    /// and panel swap take place while the screen is covered.
    /// </summary>
    public IEnumerator StartgameIE(bool EndlessModeSelected = false)
    {
        EndlessMode = EndlessModeSelected;

        PauseGame = true;

        ScreenFader Sf = FindObjectOfType<ScreenFader>();
        Sf.StartFadeIn();

        // Polls once per frame until the fade-in reports done.
        while (!Sf.FadingInDone) { yield return null;  }

        if (AdsHandler.Instance != null) {
            AdsHandler.Instance.ShowBanner();
        }

        // Outside endless mode CurrentLevel keeps its previous value.
        if (EndlessMode)
        {
            CurrentLevel = 0;
        }

        ShowLevel();
        CloseAllMenus_UI();
        UI_InGame.SetActive(true);
        PauseGame = false;

        Sf.StartFadeOut();
    }

    /// <summary>
    /// Must be run as a coroutine. It pauses play at once, then after the fade-in picks either the
    /// interstitial or the rate-prompt and advertisement path before showing the finished panel.
    /// </summary>
    public IEnumerator LevelFinished()
    {
         SM.FinishSound();
        PauseGame = true;


        if (EndlessMode)
        {
            if (GoogleAnalyticsV4.instance != null)
            {
                GoogleAnalyticsV4.instance.LogEvent("Gameplay", "Level", "Finished_EndlessMode", 1);
            }

        }
        else
        {
            if (GoogleAnalyticsV4.instance != null)
            {
                GoogleAnalyticsV4.instance.LogEvent("Gameplay", "Level", "Finished: " + CurrentLevel, 1);

            }
        }


        ScreenFader Sf = FindObjectOfType<ScreenFader>();
        Sf.StartFadeIn();

        while (!Sf.FadingInDone) { yield return null;  }

        if (AdsHandler.Instance != null)
        {
            AdsHandler.Instance.HideBanner();
        }


        // On level 3 only the interstitial loads, and the rate and ad counters are skipped for
        // that finish.
        if (CurrentLevel == 3)
        {
            FindObjectOfType<vg_interstitial>().StartCoroutine(FindObjectOfType<vg_interstitial>().loadbanner(0));
        }
        else
        {

            // Counts finishes: values 1 and 2 do nothing, and 3 resets to 0 and opens the rating
            // prompt, so it fires on every third counted finish.
            PlayerPrefs.SetInt("ShowRateMe", PlayerPrefs.GetInt("ShowRateMe") + 1);
            if (PlayerPrefs.GetInt("ShowRateMe") >= 3)
            {
                PlayerPrefs.SetInt("ShowRateMe", 0);

                S.RateGame();
            }



            // Cycles 1, then 2 reset to 0.
            PlayerPrefs.SetInt("showads", PlayerPrefs.GetInt("showads") + 1);
            if (PlayerPrefs.GetInt("showads") >= 2)
            {
                PlayerPrefs.SetInt("showads", 0);
            }

            Sf.ShowAdvertisement();
        }



        // A short wait before the panels swap behind the covered screen.
        yield return new WaitForSeconds(0.1f);



        CloseAllMenus_UI();
        UI_LevelFinished.SetActive(true);


        if (EndlessMode)
        {
            NextContinueLevelButton.text = "Next Customer";
        }
        else
        {
            NextContinueLevelButton.text = "Next Customer";
        }

        Sf.StartFadeOut();
    }

    /// <summary>
    /// Adds to the total, which may go down with a negative argument. The label caps at 9999 while
    /// the value does not: 9998 plus 5 stores 10003 but shows 9999.
    /// </summary>
    public void AddMoney(int Cents)
    {
        MoneyInWOF += Cents;
        MoneyInWOFTxt.text = MoneyInWOF.ToString();
        if (MoneyInWOF > 9999) { MoneyInWOFTxt.text = "9999"; }
    }

    public void InstantCash()
    {
        // Reward code 2 is stored before the video starts. This method itself adds no money.
        PlayerPrefs.SetInt("RewardVideoReward", 2); //money
        VideoAdHandler.instance.ShowAdvertisement();

        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogEvent("Ads", "Reward video", "Called: Instant cash", 1);

        }
    }

    /// <summary>
    /// SelectedMaterial takes the ID even on the locked branch, but only the unlocked branch saves
    /// it to PlayerPrefs and applies the material.
    /// </summary>
    public void SelectOrUnlockVendingMachineSkin(int ID)
    {
        SelectedMaterial = ID;

        if (PlayerPrefs.GetInt("VendingMachineSkin_" + ID + "_Unlocked") == 1)
        {
            Debug.Log("Selected skin: " + ID);

            PlayerPrefs.SetInt("SelectedMaterial", SelectedMaterial);

            // Renderer.materials returns an array, so slot 0 is replaced and the whole array is
            // assigned back for the change to show.
            Material[] MaterialList = VendingMachineRenderer.materials;
            MaterialList[0] = VendingMachineMaterials[SelectedMaterial];
            VendingMachineRenderer.materials = MaterialList;
        }
        else
        {
            PlayerPrefs.SetInt("RewardVideoReward", 1); //skin
            VideoAdHandler.instance.ShowAdvertisement();

            if (GoogleAnalyticsV4.instance != null) {
                GoogleAnalyticsV4.instance.LogEvent("Ads", "Reward video", "Called: Skin", 1);

            }
        }

        // A missing unlock key reads as 0 and counts as locked. The new-skins label is hidden only
        // once every index of VendingMachineMaterials is unlocked, and nothing here shows it
        // again.
        bool AllSkinsUnLocked = true;
        for (int i = 0; i < VendingMachineMaterials.Length; i++)
        {
            if (PlayerPrefs.GetInt("VendingMachineSkin_" + i + "_Unlocked") == 0)
            {
                AllSkinsUnLocked = false;
            }
        }

        if (AllSkinsUnLocked)
        {
            NewSkinsTextObject.SetActive(false);
        }
    }

    public void SelectOrUnlockCurrency(int ID)
    {
        SelectedCurrency = ID;

        if (PlayerPrefs.GetInt("Currency_" + ID + "_Unlocked") == 1)
        {
            Debug.Log("SelectedCurrency: " + ID);

            PlayerPrefs.SetInt("SelectedCurrency", SelectedCurrency);

            // The ID is cast straight to ATM.MoneyTypes, so currency IDs must match that enum's
            // order.
            GetComponent<ATM>().SwitchMoneyType((ATM.MoneyTypes)SelectedCurrency);

        }
        else
        {
            PlayerPrefs.SetInt("RewardVideoReward", 3); //Currency
            VideoAdHandler.instance.ShowAdvertisement();

            if (GoogleAnalyticsV4.instance != null) {
                GoogleAnalyticsV4.instance.LogEvent("Ads", "Reward video", "Called: Currency", 1);

            }

        }


    }

    /// <summary>
    /// One coin adds 1 to the total and checks the first tutorial step.
    /// </summary>
    public void AddCoin()
    {
        SM.InsertCashSound();

        AddMoney(1);
        tutorialint = 0;
        NextTutorial();
    }
}
