/*
 * Runs one round of a cash-register game: the player picks items, types each item's price on a
 * keypad, opens the drawer, accepts the client's money, hands back change and bags the items.
 * Update moves the camera and handles clicks on client money and items, while public methods such
 * as AddToCurrentCost, SubmitItem and SendCashBack advance the round. The label in TotalOrNexttext
 * doubles as the round's state ("NEXT", "TOTAL", "OPEN", "CLOSE") alongside the flags
 * RegisterActive, AcceptedClientMoney, CashExchangeDone and PutItemsInBag. Reset returns all of
 * this to the pick-items state, and the round ends there once every finished item is in the bag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CashRegisterManager : MonoBehaviour
{
    public Text TotalPriceText, CurrentPriceText, TotalOrNexttext, TutText_1, TopTextTitle;
    /// <summary>
    /// Text typed on the keypad, in the form dollars, comma, cents; "0" means nothing has been
    /// typed yet.
    /// </summary>
    public string CurrentCost = "0";
    /// <summary>
    /// MaxItems is the number of items to ring up; Reset sets it to 4 to 7 and GoToRegister
    /// overwrites it with the picked count. TotalCost, TotalPaid and CashBack are in cents.
    /// </summary>
    public int TotalCost, TotalPaid, CashBack, MaxItems = 5;
    /// <summary>
    /// TotalItemsAdded counts items whose price was submitted correctly this round.
    /// </summary>
    public int TotalItemsAdded, CurrentStep = -1;
    public Item[] Items;
    public Item CurrentItem;
    public Animator CashDrawer;
    /// <summary>
    /// AcceptedClientMoney is set when the client money is clicked, CashExchangeDone once all
    /// change is returned, and PutItemsInBag after the drawer is closed; RegisterActive gates
    /// keypad and change input.
    /// </summary>
    public bool CashExchangeDone, AcceptedClientMoney, RegisterActive, PutItemsInBag;
    private GameManager GM;
    private ClientMoney CM;

    public Transform ItemSubmitPosition;
    /// <summary>
    /// Indexed by TotalItemsAdded after it is incremented, so entries 1 through MaxItems are used,
    /// and MaxItems can reach 7.
    /// </summary>
    public Transform[] ItemFinishPositions;

    /// <summary>
    /// ShowStep expects at least five entries.
    /// </summary>
    public GameObject[] StepsArray;

    public enum MoneyTypes { Euro, Dollar, Pound, Coins };
    public MoneyTypes MoneyType = MoneyTypes.Dollar;

    public Text[] MoneySymbols;

    /// <summary>
    /// SwitchMoneyType expects four entries, ordered Coins, Dollar, Euro, Pound.
    /// </summary>
    public GameObject[] MoneyDrawers;

    /// <summary>
    /// FinishedItems holds the items rung up this round; PickedItems holds the items clicked in the
    /// pick view, in click order.
    /// </summary>
    public List<Item> FinishedItems = new List<Item>();
    public List<Item> PickedItems = new List<Item>();

    public enum EnumSteps { InsertPrice, SubmitPrice, OpenDrawer, TakeMoney, GiveMoney, CloseDrawer, InsertBag };

    public Transform CameraPos_PickItems, CameraPos_Register;
    public Transform GameCamera;

    public GameObject PickItemTut, CashRegisterUI, GotoRegisterBtn;

    /// <summary>
    /// Target the camera eases toward every frame in Update.
    /// </summary>
    private Transform CurrentCameraPos;

    /// <summary>
    /// Index into PickedItems of the next item NewItem takes; when SubmitItem calls NewItem it
    /// equals TotalItemsAdded, so it stays below the picked count.
    /// </summary>
    private int CurrentItemInPicked;



    // Use this for initialization
    void Start()
    {
        CashRegisterUI.SetActive(false);
        GotoRegisterBtn.SetActive(false);

        CM = FindObjectOfType<ClientMoney>();

        GM = GetComponent<GameManager>();

        // Reset needs CameraPos_PickItems and Items assigned, and it also sets the camera target
        // to the pick view.
        Reset();
    }



    // Update is called once per frame
    void Update()
    {
        //Debug new item
        if (Input.GetKeyDown(KeyCode.P))
        {
            NewItem();
        }

        // Lerping by Time.deltaTime * 2 covers a fraction of the remaining distance each frame, so
        // the camera slows as it nears the target instead of snapping.
        GameCamera.position = Vector3.Lerp(GameCamera.position, CurrentCameraPos.position, Time.deltaTime * 2.0f);
        GameCamera.eulerAngles = Vector3.Lerp(GameCamera.eulerAngles, CurrentCameraPos.eulerAngles, Time.deltaTime * 2.0f);


        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 500))
            {
                // The "CLOSE" label only appears after SubmitItem opens the drawer, so client
                // money can only be taken while the drawer is open.
                if (hit.transform.CompareTag("ClientMoney") && TotalOrNexttext.text == "CLOSE")
                {
                    GM.SM.ClearCashSound();

                    // CloseAll hides the money stacks and disables the ClientMoney collider.
                    CM.CloseAll();
                    AcceptClientMoney();
                    ShowStep(EnumSteps.GiveMoney);
                    TopTextTitle.text = "RETURN";
                    ClearCurrentCost();
                    // From here the total display shows the change still owed instead of the order
                    // total.
                    TotalPriceText.text = CentsToString(CashBack);
                    GM.CoinRemover.transform.position = hit.transform.position;
                    GM.CoinRemover.Play();
                    GM.SM.InsertCashSound();

                    // With no change owed, from an exact amount or a card payment, a zero
                    // hand-back completes the exchange at once.
                    if (CashBack == 0)
                    {
                        SendCashBack(0);
                    }
                }
                if (hit.transform.CompareTag("Item"))
                {
                    // Picking only works while the camera target is the pick view and no menu
                    // panel is open; any other click on an item falls to the bagging branch below.
                    if (CurrentCameraPos == CameraPos_PickItems && !GM.UI_LevelFinished.activeSelf && !GM.UI_LevelFailed.activeSelf && !GM.UI_LevelSelection.activeSelf && !GM.UI_MainMenu.active && !GM.UI_SkinsMenu.activeSelf && !GM.UI_CurrencyMenu.activeSelf)
                    {

                        GM.SM.ClickSound();
                        
                        // At most 7 items may be picked, which matches the upper limit checked in
                        // GoToRegister; a picked item can still be unpicked.
                        if (PickedItems.Count >= 7 && !hit.transform.GetComponent<Item>().Picked)
                        {
                            Debug.Log("Basked Full");
                            return;
                        }

                        // Clicking toggles: an unpicked item is added and shows its arrow, while a
                        // picked one is removed again, matched by instance ID.
                        if (!hit.transform.GetComponent<Item>().Picked)
                        {
                            hit.transform.GetComponent<Item>().Picked = true;
                            AddItemToPickedList(hit.transform.GetComponent<Item>());
                            hit.transform.GetComponent<Item>().PickedArrow.SetActive(true);
                        }else
                        {
                            hit.transform.GetComponent<Item>().Picked = false;

                            hit.transform.GetComponent<Item>().PickedArrow.SetActive(false);

                            for (int i = 0; i < PickedItems.Count; i++)
                            {
                                if (PickedItems[i].GetInstanceID() == hit.transform.GetComponent<Item>().GetInstanceID())
                                {
                                    PickedItems.RemoveAt(i);
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Bagging only accepts items that reached a finish position, and only
                        // after the drawer has been closed.
                        if (hit.transform.GetComponent<Item>().InFinishPosition && PutItemsInBag)
                        {
                            GM.CoinRemover.transform.position = hit.transform.position;
                            GM.CoinRemover.Play();
                            hit.transform.GetComponent<Item>().PutInBag();
                            GM.SM.PushItemSound();
                            // The round is done once every entry in FinishedItems reports InBag;
                            // Reset runs before LevelFinished so the register is back in its pick
                            // state.
                            bool Finished = true;
                            for (int i = 0; i < FinishedItems.Count; i++)
                            {
                                if (!FinishedItems[i].InBag)
                                {
                                    Finished = false;
                                }
                            }
                            if (Finished)
                            {
                                Debug.Log("Round Finished");
                                Reset();
                                GM.StartCoroutine(GM.LevelFinished());
                            }

                        }
                    }
                }

            }
        }


    }

    /// <summary>
    /// Coins shares the dollar sign; an unmatched type gives an empty string.
    /// </summary>
    public string GetMoneyIcon()
    {
        if (MoneyType == MoneyTypes.Dollar || MoneyType == MoneyTypes.Coins)
        {
            return "$";
        }
        if (MoneyType == MoneyTypes.Euro)
        {
            return "€";
        }
        if (MoneyType == MoneyTypes.Pound)
        {
            return "£";
        }
        return string.Empty;
    }

    /// <summary>
    /// Refreshes every currency symbol, shows only the drawer for the chosen type, re-runs SetPrice
    /// on the item at the register and closes the currency menu through GM.
    /// </summary>
    public void SwitchMoneyType(MoneyTypes Type)
    {
        MoneyType = Type;

        for (int i = 0; i < MoneySymbols.Length; i++)
        {
            MoneySymbols[i].text = GetMoneyIcon();
        }

        for (int i = 0; i < MoneyDrawers.Length; i++)
        {
            MoneyDrawers[i].SetActive(false);
        }

        if (MoneyType == MoneyTypes.Coins)
        {
            MoneyDrawers[0].SetActive(true);
        }
        if (MoneyType == MoneyTypes.Dollar)
        {
            MoneyDrawers[1].SetActive(true);
        }
        if (MoneyType == MoneyTypes.Euro)
        {
            MoneyDrawers[2].SetActive(true);
        }
        if (MoneyType == MoneyTypes.Pound)
        {
            MoneyDrawers[3].SetActive(true);
        }

        if(CurrentItem != null)
        {
            CurrentItem.SetPrice();
        }


        GM.CloseCurrencyMenu();
    }


    /// <summary>
    /// Points the camera at the pick view, hides the register UI and shows the go-to-register
    /// button and the pick hint.
    /// </summary>
    public void GotoPickItems()
    {
        CurrentCameraPos = CameraPos_PickItems;
        CashRegisterUI.SetActive(false);
        GotoRegisterBtn.SetActive(true);
        PickItemTut.SetActive(true);
    }

    /// <summary>
    /// Needs 1 to 7 picked items, otherwise nothing happens. MaxItems becomes the picked count, so
    /// the round rings up exactly those items, starting with the first through NewItem.
    /// </summary>
    public void GoToRegister()
    {
        if(PickedItems.Count > 0 && PickedItems.Count < 8)
        {
            MaxItems = PickedItems.Count;
            CurrentCameraPos = CameraPos_Register;
            CashRegisterUI.SetActive(true);
            GotoRegisterBtn.SetActive(false);
            PickItemTut.SetActive(false);
            NewItem();
        }
       

    }

    public void AddItemToPickedList(Item I)
    {
        PickedItems.Add(I);
    }

    /// <summary>
    /// Clears all steps and then shows one; SubmitPrice, OpenDrawer and CloseDrawer share entry 1
    /// and differ only in the TutText_1 text.
    /// </summary>
    public void ShowStep(EnumSteps Step)
    {
        DisableSteps();

        if(Step == EnumSteps.InsertPrice)
        {
            StepsArray[0].SetActive(true);
        }
        if (Step == EnumSteps.SubmitPrice)
        {
            StepsArray[1].SetActive(true);
            TutText_1.text = "Submit the price";
        }
        if (Step == EnumSteps.OpenDrawer)
        {
            StepsArray[1].SetActive(true);
            TutText_1.text = "Open drawer";
        }
        if (Step == EnumSteps.TakeMoney)
        {
            StepsArray[2].SetActive(true);
        }
        if (Step == EnumSteps.GiveMoney)
        {
            StepsArray[3].SetActive(true);
        }
        if (Step == EnumSteps.CloseDrawer)
        {
            StepsArray[1].SetActive(true);
            TutText_1.text = "Close drawer";
        }
        if (Step == EnumSteps.InsertBag)
        {
            StepsArray[4].SetActive(true);
        }
    }

    public void DisableSteps()
    {
        for (int i = 0; i < StepsArray.Length; i++)
        {
            StepsArray[i].SetActive(false);
        }
    }

    /// <summary>
    /// Takes the picked item at CurrentItemInPicked; if that item is InUse it falls back to the
    /// first entry of Items that is not, and CurrentItem stays null when none is free. The index
    /// advances either way, then the keypad is enabled and the insert-price step shown.
    /// </summary>
    public void NewItem()
    {
        Debug.Log("New Item");
        CurrentItem = null;

        if (!PickedItems[CurrentItemInPicked].InUse)
        {
            CurrentItem = PickedItems[CurrentItemInPicked];
            CurrentItem.MoveToPosition(ItemSubmitPosition, false);
            CurrentItem.SetPrice();
            CurrentItem.ShowPrice();
            Debug.Log("ShowPrice");

        }
        else
        {
            for (int i = 0; i < Items.Length; i++)
            {
                if (!Items[i].InUse)
                {
                    CurrentItem = Items[i];
                    CurrentItem.MoveToPosition(ItemSubmitPosition, false);
                    CurrentItem.SetPrice();
                    CurrentItem.ShowPrice();
                    break;
                }
            }
        }

        CurrentItemInPicked++;

        RegisterActive = true;
        ShowStep(EnumSteps.InsertPrice);
    }

    /// <summary>
    /// Zeroes costs and counters, restores the "NEXT" and "TOTAL" labels, clears the flags and both
    /// lists, points the camera at the pick view and resets every item.
    /// </summary>
    public void Reset()
    {
        CurrentCost = "0";
        CurrentPriceText.text = CurrentCost;
        TotalPriceText.text = CurrentCost;
        TotalCost = 0;
        TotalPaid = 0;
        CashBack = 0;
        CurrentStep = -1;
        TotalItemsAdded = 0;
        TotalOrNexttext.text = "NEXT";
        TopTextTitle.text = "TOTAL";

        CashExchangeDone = false;
        AcceptedClientMoney = false;
        RegisterActive = false;
        PutItemsInBag = false;
        FinishedItems.Clear();
        PickedItems.Clear();

        CurrentItemInPicked = 0;

        CurrentCameraPos = CameraPos_PickItems;

        for (int i = 0; i < Items.Length; i++)
        {
            Items[i].Reset();
        }

        // Integer Random.Range excludes its upper bound, so this gives 4 to 7.
        MaxItems = Random.Range(4, 8);

        DisableSteps();
    }

    /// <summary>
    /// Ignored unless RegisterActive is set.
    /// </summary>
    public void AddToCurrentCost(string txt)
    {
        if (!RegisterActive)
        {
            return;
        }

        // A leading "0" is replaced by the first digit typed but kept before a comma, so typing
        // "," first gives "0,".
        if (CurrentCost == "0")
        {
            if (txt == ",")
            {

            }
            else
            {
                CurrentCost = string.Empty;
            }
        }

        CurrentCost += txt;
        CurrentPriceText.text = CurrentCost;

        // Parsed with error messages off so a half-typed price stays silent; when it equals the
        // item's price the submit hint appears. Example: "12,50" gives 1250 cents.
        int num = ConvertStringToCents(CurrentCost, false);

        if (num != -1)
        {
            if (num == CurrentItem.Price)
            {
                ShowStep(EnumSteps.SubmitPrice);
            }
        }

        Debug.Log(CurrentCost + " | " + num + " | " + CurrentItem.Price);
    }

    /// <summary>
    /// Runs the next action for the current TotalOrNexttext label. Branch order matters: with
    /// change fully returned the drawer closes; with money accepted but change still owed it asks
    /// for change; otherwise it asks to accept the money.
    /// </summary>
    public void SubmitItem()
    {
        if (!RegisterActive)
        {
            return;
        }

        // "OPEN" is only set once every item has been rung up.
        if (TotalOrNexttext.text == "OPEN")
        {
            OpenDrawer();
            TotalOrNexttext.text = "CLOSE";
            ShowStep(EnumSteps.TakeMoney);

            //take client money
        }
        else if (TotalOrNexttext.text == "CLOSE" && CashExchangeDone)
        {
            CloseDrawer();
            RegisterActive = false;
            PutItemsInBag = true;
            ShowStep(EnumSteps.InsertBag);
            Debug.Log("Put items in bag");
        }
        else if(TotalOrNexttext.text == "CLOSE" && AcceptedClientMoney)
        {
            Debug.Log("give back change");
            StartCoroutine(ShowErrorBlink("GIVE", "CHANGE"));
        }
        else if (TotalOrNexttext.text == "CLOSE" && !CashExchangeDone)
        {
            Debug.Log("Pick up client money");
            StartCoroutine(ShowErrorBlink("ACCEPT", "MONEY"));
        }
        else
        {

            // Here the label is "NEXT" or "TOTAL", so the typed price is checked against the
            // current item.
            int num = ConvertStringToCents(CurrentCost);

            if (num == CurrentItem.Price)
            {
                TotalCost += num;
                TotalPriceText.text = CentsToString(TotalCost);
                TotalItemsAdded++;

                CurrentItem.MoveToPosition(ItemFinishPositions[TotalItemsAdded], true);

                FinishedItems.Add(CurrentItem);

                GM.SM.RemoveItemSound();

                // Example with MaxItems 3: after the second item the label becomes "TOTAL"; after
                // the third, TotalItemsAdded reaches 3, the label becomes "OPEN" and the client
                // money is shown.
                if (TotalItemsAdded == MaxItems - 1)
                {
                    TotalOrNexttext.text = "TOTAL";
                }
                else
                {
                    TotalOrNexttext.text = "NEXT";
                }


                ClearCurrentCost();

                if (TotalItemsAdded >= MaxItems)
                {
                    Debug.Log("Order Finished!");

                    TotalOrNexttext.text = "OPEN";
                    // Stack sizes follow the change that CalculateClientMoney returns.
                    CM.ShowMoney(CalculateClientMoney());

                    ShowStep(EnumSteps.OpenDrawer);
                }
                else
                {
                    NewItem();
                }

            }
            else if (num != -1)
            {
                // A -1 result already showed "ERROR" inside ConvertStringToCents, so only a parsed
                // but unequal price shows "WRONG".
                Debug.Log("Price incorrect");
                StartCoroutine(ShowError("WRONG"));
            }
        }
    }


    public void ClearCurrentCost()
    {
        CurrentCost = "0";
        CurrentPriceText.text = CurrentCost;
    }

    /// <summary>
    /// The client pays the total rounded up to whole currency units, and the change is the
    /// difference. Example: TotalCost 1250 gives ceil(12.5) = 13, TotalPaid 1300 and change 50. A
    /// card payment still sets TotalPaid but returns 0 change.
    /// </summary>
    public int CalculateClientMoney()
    {
        Debug.Log("CM.CreditCardActive: " + CM.CreditCardActive);

        float amountBehind = Mathf.Ceil((float)TotalCost / 100);
        TotalPaid = (int)(amountBehind * 100);

        if (CM.CreditCardActive)
        {
            return 0;
        }

        return TotalPaid - TotalCost;
    }

    /// <summary>
    /// Fixes the change owed at the moment the client money is accepted.
    /// </summary>
    public void AcceptClientMoney()
    {
        CashBack = CalculateClientMoney();
        AcceptedClientMoney = true;
    }

    /// <summary>
    /// Deducts Amount, in cents, from the change owed; an amount larger than what remains is
    /// refused with "TOO MUCH". Client money must have been accepted first and RegisterActive must
    /// be set.
    /// </summary>
    public void SendCashBack(int Amount)
    {
        if (!AcceptedClientMoney)
        {
            Debug.Log("Pick up client money");
            StartCoroutine(ShowErrorBlink("ACCEPT", "MONEY"));
            return;
        }

        if (!RegisterActive)
        {
            return;
        }

        if (Amount <= CashBack)
        {
            CashBack -= Amount;
            TotalPriceText.text = CentsToString(CashBack);
        }
        else
        {
            Debug.Log("Giving back too much!");
            StartCoroutine(ShowError("TOO MUCH"));
        }

        // Also runs after a refused amount, so the exchange only completes once the change left is
        // already zero.
        if (CashBack <= 0)
        {
            Debug.Log("gave back the change!");
            ShowStep(EnumSteps.CloseDrawer);
            StartCoroutine(ShowErrorBlink("ITEMS","IN BAG"));
            CashExchangeDone = true;
        }
    }

    public void OpenDrawer()
    {
        // The "Open" and "Close" triggers must exist on CashDrawer's animator controller.
        CashDrawer.SetTrigger("Open");
        GM.SM.BuyitemSound();
    }

    public void CloseDrawer()
    {
        CashDrawer.SetTrigger("Close");
        GM.SM.BuyitemSound();
    }

    /// <summary>
    /// Expects exactly one comma: "12,50" splits into 12 and 50 and gives 1250, while input with no
    /// comma or with two returns -1. Cents are added as typed, so "12,5" gives 1205.
    /// </summary>
    public int ConvertStringToCents(string txt, bool CanSendError = true)
    {
        int num = 0;

        string[] arr = txt.Split(',');

        if (arr.Length > 2 || arr.Length == 1)
        {
            if (CanSendError)
            {
                StartCoroutine(ShowError("ERROR"));
            }
            return -1;
        }

        int DollarValue = 0;
        int CentValue = 0;

        // This check and the next only return -1 when CanSendError is true; with it false a failed
        // parse leaves that part at 0 and the sum is still returned. Empty cents, as in "12,",
        // count as 0 either way.
        if (!int.TryParse(arr[0], out DollarValue) && CanSendError)
        {
            StartCoroutine(ShowError("ERROR"));
            return -1;
        }
        if (arr[1].Length > 0 && !int.TryParse(arr[1], out CentValue) && CanSendError)
        {
            StartCoroutine(ShowError("ERROR"));
            return -1;
        }

        num += DollarValue * 100;
        num += CentValue;

        return num;
    }

    /// <summary>
    /// Repeated subtraction splits cents into whole units and remainder, and the remainder is
    /// padded to two digits. Example: 1205 gives "12,05" and 300 gives "3,00".
    /// </summary>
    public string CentsToString(int num)
    {
        int NewCents = num;
        int Dollars = 0;

        while (NewCents >= 100)
        {
            NewCents -= 100;
            Dollars++;
        }

        string centStr = NewCents.ToString();

        if (NewCents < 10)
        {
            centStr = "0" + NewCents.ToString();
        }
        // A remainder of zero or below prints as "00".
        if (NewCents <= 0)
        {
            centStr = "00";
        }

        return Dollars + "," + centStr;
    }


    /// <summary>
    /// Shows a message in the price display for one second, then clears it only if nothing has
    /// replaced it in the meantime.
    /// </summary>
    IEnumerator ShowError(string txt)
    {
        ClearCurrentCost();
        CurrentPriceText.text = txt;
        yield return new WaitForSeconds(1.0f);
        if (CurrentPriceText.text == txt)
        {
            ClearCurrentCost();
        }
    }

    /// <summary>
    /// Alternates two messages every half second for two seconds, then clears the display unless
    /// other text has replaced them.
    /// </summary>
    IEnumerator ShowErrorBlink(string txt, string txt2)
    {
        ClearCurrentCost();
        CurrentPriceText.text = txt;
        yield return new WaitForSeconds(0.5f);
        CurrentPriceText.text = txt2;
        yield return new WaitForSeconds(0.5f);
        CurrentPriceText.text = txt;
        yield return new WaitForSeconds(0.5f);
        CurrentPriceText.text = txt2;
        yield return new WaitForSeconds(0.5f);
        if (CurrentPriceText.text == txt || CurrentPriceText.text == txt2)
        {
            ClearCurrentCost();
        }
    }
}
