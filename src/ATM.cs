/*
 * Runs an ATM minigame as a linear state machine over Steps, then lets the player spend the
 * withdrawn money in a shop. Update raycasts left clicks to shop items, the pin card and the
 * client money, and every frame eases the main camera toward
 * CameraPositions[CurrentCameraPosition]. Keypad buttons fill the pincode and withdrawal buffers.
 * When the entered value matches, NextStep advances one step and reconfigures the texts, keypad,
 * tutorial objects and camera index for that step. Clicking the money in CollectMoney calls
 * Finish, which credits CurrentMoney, calls Reset and counts finished rounds in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Random = UnityEngine.Random;

public class ATM : MonoBehaviour
{
    public enum MoneyTypes
    {Dollar, Euro, Pound}

    /// <summary>
    /// Order matters: NextStep advances by adding one to the enum, and the integer values index
    /// TutorialsGo.
    /// </summary>
    public enum Steps
    {
        InsertPinCard,
        InsertPinCode,
        InsertWithdraw,
        GetPinCard,
        CollectMoney
    }

    // Steps
    public Steps CurrentStep = Steps.InsertPinCard;

    /// <summary>
    /// Set in Awake, so the most recently awoken ATM is the one exposed.
    /// </summary>
    public static ATM Instance;
    public GameObject[] MoneyPools;
    public PinCard PC;
    public MoneyTypes MoneyType = MoneyTypes.Dollar;

    public GameManager GM;

    public ClientMoney CM;
    /// <summary>
    /// Pincode keypad buffer, capped at four characters by AddToInsertPincode.
    /// </summary>
    public string InsertPinCodeText = string.Empty;
    /// <summary>
    /// Withdrawal keypad buffer, capped at five characters; AcceptWithdraw, ShowTheMoney and Finish
    /// all run int.Parse on it.
    /// </summary>
    public string InsertWithdrawText = string.Empty;

    // The current pincode to find on the card
    public string CurrentPincode = "1234";
    public TextMeshPro TopText;
    public TextMeshPro InsertPinCodeTextField;
    public TextMeshPro InsertWithdrawTextField;

    public int CurrentWithdrawalAmount;
    public GameObject UI_Numbers;
    public Text TopInfoText;
    public TextMeshPro TimedText;
    /// <summary>
    /// Keeps the running message coroutine so a new message can stop it before its delayed clear
    /// wipes the newer text.
    /// </summary>
    Coroutine TimedTextRoutine;

    // Tutorial
    public GameObject[] TutorialsGo;
    public GameObject TransCard;

    // Camera positions
    public Transform[] CameraPositions;
    /// <summary>
    /// Indexes CameraPositions; this class uses 0 after collecting money, 1 for the card, 2 for the
    /// keypad, 3 for the money and 4 for the shop, so the array needs at least five entries.
    /// </summary>
    public int CurrentCameraPosition = 0;
    Transform MainCam;
    /// <summary>
    /// Snapshot taken by GoToShop and restored by CloseShop.
    /// </summary>
    int BeforeShopCameraPosition;
    bool BeforeAtmActive;

    // Shop stuff
    public int CurrentMoney;
    public Transform BuyItemMovetarget;
    public GameObject ShopButton; // = buy button
    public GameObject ReturnButton; // = back button
    public Text ShopButtonText; // = buy button
    public Text CurrentMoneyText;

    void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        GM = GetComponent<GameManager>();

        // Concatenating onto a string keeps leading zeros, e.g. digits 0, 7, 3, 9 give "0739",
        // which matters because AcceptPinCode compares strings.
        CurrentPincode = string.Empty + Random.Range(0, 10) + Random.Range(0, 10)
                         + Random.Range(0, 10) + Random.Range(0, 10);

        MainCam = Camera.main.transform;
        ReturnButton.SetActive(false);
        ShopButton.SetActive(true);
        CurrentMoneyText.text = GetMoneyIcon() + CurrentMoney.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        // Raycast so we can interact with the objects
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            // Only colliders within 500 units of the camera are hit.
            if (Physics.Raycast(ray, out hit, 500))
            {
                // SHOP ITEM
                if (hit.transform.CompareTag("ShopItem"))
                {
                    BuyItem(hit.transform.GetComponent<ShopItem>());
                }

                // PIN CARD
                else if (hit.transform.CompareTag("PinCard"))
                {
                    // These are two separate ifs checked on the same click, so if InsertCard moves
                    // the step to GetPinCard, GetCard also runs for that click.
                    if (CurrentStep == Steps.InsertPinCard)
                        PC.InsertCard();

                    if (CurrentStep == Steps.GetPinCard)
                        PC.GetCard();
                }

                else if (hit.transform.CompareTag("ClientMoney"))
                {
                    // Any click on the money closes it and returns the camera to position 0, but
                    // only completes the round during CollectMoney.
                    GM.SM.ClearCashSound();

                    CM.CloseAll();
                    CurrentCameraPosition = 0;

                    GM.CoinRemover.transform.position = hit.transform.position;
                    GM.CoinRemover.Play();
                    GM.SM.InsertCashSound();

                    if(CurrentStep == Steps.CollectMoney)
                        Finish();
                }

            }
        }


        // Using Time.deltaTime as the lerp factor moves the camera a frame-rate-scaled fraction of
        // the remaining distance, so it eases in rather than arriving at a fixed time.
        MainCam.position = Vector3.Lerp(MainCam.position,
            CameraPositions[CurrentCameraPosition].position, Time.deltaTime);
        MainCam.eulerAngles = Vector3.Lerp(MainCam.eulerAngles,
            CameraPositions[CurrentCameraPosition].eulerAngles, Time.deltaTime);
    }

    public void Reset()
    {
        CurrentStep = Steps.InsertPinCard;
        // Camera 1 is the card view, matching the InsertPinCard step.
        CurrentCameraPosition = 1;
        InsertPinCodeText = string.Empty;

        InsertWithdrawText = string.Empty;
        InsertPinCodeTextField.text = string.Empty;
        InsertWithdrawTextField.text = string.Empty;
        TopText.text = "CHIEF GAMER";
        UI_Numbers.SetActive(false);
        DisableTutorialSteps();
        TutorialsGo[0].SetActive(true);
        TopInfoText.text = "Tap to insert your card!";
        TransCard.SetActive(true);
        // The integer overload excludes the maximum, giving 0 to 5998, at most four digits, so it
        // always fits in the five-character withdrawal buffer.
        CurrentWithdrawalAmount = Random.Range(0, 5999);
    }

    void DisableTutorialSteps()
    {
        for (int i = 0; i < TutorialsGo.Length; i++)
        {
            TutorialsGo[i].SetActive(false);
        }
    }

    public void GoToShop()
    {
        BeforeShopCameraPosition = CurrentCameraPosition;
        // Remembers whether the keypad was showing so CloseShop can restore it.
        BeforeAtmActive = UI_Numbers.activeSelf;

        // Go to the shop
        UI_Numbers.SetActive(false);
        CurrentCameraPosition = 4;
        ReturnButton.SetActive(true);
        ShopButton.SetActive(false);
    }

    public void CloseShop()
    {
        // Go back from the shop
        CurrentCameraPosition = BeforeShopCameraPosition;
        UI_Numbers.SetActive(BeforeAtmActive);
        ReturnButton.SetActive(false);
        ShopButton.SetActive(true);
    }

    public void BuyItem(ShopItem item)
    {
        // Does nothing if money is short or the item was already bought, e.g. 100 money and price
        // 150 leaves everything unchanged.
        if (CurrentMoney >= item.Price && !item.Bought)
        {
            // Pay for it
            CurrentMoney -= item.Price;
            CurrentMoneyText.text = GetMoneyIcon() + CurrentMoney.ToString();

            item.Buy();
        }
    }

    public void NextStep()
    {
        CurrentStep += 1;
        TransCard.SetActive(false);
        DisableTutorialSteps();

        // Insert pincard
        if (CurrentStep == Steps.InsertPinCard)
        {
            TopText.text = "Insert card";
            UI_Numbers.SetActive(false);
            // GetPinCard reuses tutorial 0 and CollectMoney uses tutorial 3, so TutorialsGo needs
            // at least four entries.
            TutorialsGo[(int)Steps.InsertPinCard].SetActive(true);
            TransCard.SetActive(true);
            TopInfoText.text = "Tap to insert your card!";
            CurrentCameraPosition = 1;
        }

        // Insert pincode
        if (CurrentStep == Steps.InsertPinCode)
        {
            TopText.text = "Insert pincode";
            UI_Numbers.SetActive(true);
            TutorialsGo[(int)Steps.InsertPinCode].SetActive(true);
            // The required pincode is shown to the player, who must type it back.
            TopInfoText.text = "Insert your pincode: " + CurrentPincode;
            CurrentCameraPosition = 2;
        }

        // Insert withdrawal amount
        if (CurrentStep == Steps.InsertWithdraw)
        {
            TopText.text = "Insert amount";
            UI_Numbers.SetActive(true);
            TutorialsGo[(int)Steps.InsertWithdraw].SetActive(true);
            TopInfoText.text = "Insert withdrawal amount: " + CurrentWithdrawalAmount;
            CurrentCameraPosition = 2;
        }

        // Get bankcard back
        if (CurrentStep == Steps.GetPinCard)
        {
            TopText.text = "Take card";
            UI_Numbers.SetActive(false);
            TutorialsGo[(int)Steps.InsertPinCard].SetActive(true);
            TransCard.SetActive(true);
            TopInfoText.text = "Tap to Collect your card!";
            CurrentCameraPosition = 1;
        }

        if (CurrentStep == Steps.CollectMoney)
        {
            TopText.text = "collect money";
            UI_Numbers.SetActive(false);
            ShowTheMoney();
            TutorialsGo[3].SetActive(true);
            TopInfoText.text = "Tap to collect your money!";
            CurrentCameraPosition = 3; // The money
        }
    }

    public void Finish()
    {
        // Finish the minigame successfully
        Debug.Log("Steps finished");
        // The accepted amount is still in InsertWithdrawText because AcceptWithdraw calls
        // ClearInsertPincode, which does nothing during InsertWithdraw.
        CurrentMoney += int.Parse(InsertWithdrawText);
        CurrentMoneyText.text = GetMoneyIcon() + CurrentMoney.ToString();
        Reset();

        // The counter persists in PlayerPrefs across sessions. The first round takes it from 0 to
        // 1 with no effect; the second takes it to 2, which resets it to 0 and starts
        // GM.LevelFinished.
        PlayerPrefs.SetInt("RoundsFinished", PlayerPrefs.GetInt("RoundsFinished") + 1);

        if (PlayerPrefs.GetInt("RoundsFinished") >= 2) {
            PlayerPrefs.SetInt("RoundsFinished", 0);

        GM.StartCoroutine(GM.LevelFinished());
        }
    }

    public void SwitchMoneyType(MoneyTypes Type)
    {
        MoneyType = Type;
        // GM may not be set yet when this runs before Start.
        if (GM == null)
            GM = GetComponent<GameManager>();
        GM.CloseCurrencyMenu();
    }

    public string GetMoneyIcon()
    {
        if (MoneyType == MoneyTypes.Dollar)
            return "$";

        if (MoneyType == MoneyTypes.Euro)
            return "€";

        if (MoneyType == MoneyTypes.Pound)
            return "£";

        // Returned only for a MoneyType outside the three declared values.
        return string.Empty;
    }


    #region Controls

    // Clears the inserted pincode numbers
    public void ClearInsertPincode()
    {
        if (CurrentStep == Steps.InsertPinCode)
        {
            InsertPinCodeText = string.Empty;
            InsertPinCodeTextField.text = InsertPinCodeText;
        }
    }

    public void AddToInsertPincode(string txt)
    {
        // Digits past the fourth are ignored rather than rejected.
        if (CurrentStep == Steps.InsertPinCode && InsertPinCodeText.Length < 4)
        {
            InsertPinCodeText += txt;
            InsertPinCodeTextField.text = InsertPinCodeText;
        }
    }

    // Is called via the button in the scene
    public void AcceptPinCode()
    {
        if (CurrentStep == Steps.InsertPinCode && InsertPinCodeText == CurrentPincode)
        {
            Debug.Log("Pincode accepted");
            ClearInsertPincode();
            NextStep();
        }
        else if (CurrentStep == Steps.InsertPinCode)
        {
            // Stopping the previous message first keeps its pending clear from blanking this one
            // early.
            if (TimedTextRoutine != null)
                StopCoroutine(TimedTextRoutine);
            TimedTextRoutine = StartCoroutine(ShowTimedText("Wrong pincode!"));
        }
    }


    public void ClearInsertWithdraw()
    {
        if (CurrentStep == Steps.InsertWithdraw)
        {
            InsertWithdrawText = string.Empty;
            InsertWithdrawTextField.text = InsertWithdrawText;
        }
    }

    public void AddToInsertWithdraw(string txt)
    {
        if (CurrentStep == Steps.InsertWithdraw && InsertWithdrawText.Length < 5)
        {
            InsertWithdrawText += txt;
            InsertWithdrawTextField.text = InsertWithdrawText;
        }
    }

    public void AcceptWithdraw()
    {
        // The length test short-circuits before int.Parse, so an empty buffer just shows the
        // error. Leading zeros still match, e.g. "0042" parses to 42.
        if (CurrentStep == Steps.InsertWithdraw && InsertWithdrawText.Length > 0
                                                && int.Parse(InsertWithdrawText) == CurrentWithdrawalAmount)
        {
            Debug.Log("Withdraw accepted");
            ClearInsertPincode();
            NextStep();
        }
        else if (CurrentStep == Steps.InsertWithdraw)
        {
            if (TimedTextRoutine != null)
                StopCoroutine(TimedTextRoutine);
            TimedTextRoutine = StartCoroutine(ShowTimedText("Wrong amount!"));
        }
    }

    public void ShowTheMoney()
    {
        // Parses the same buffer that Finish will later credit.
        CM.ShowMoney(int.Parse(InsertWithdrawText));
    }


    public IEnumerator ShowTimedText(string txt)
    {
        TimedText.text = txt;
        // The message stays visible for two seconds of scaled game time.
        yield return new WaitForSeconds(2);
        TimedText.text = string.Empty;
    }

    #endregion

}
