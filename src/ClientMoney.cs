/*
 * Shows the client's payment as money stacks and makes it clickable. ShowMoney chooses how many
 * stacks of the ATM's currency to show from the amount, and CloseAll hides every stack and
 * disables the collider again.
 */
using UnityEngine;

public class ClientMoney : MonoBehaviour
{
    public GameObject[] Dollars, Euros, Pounds, Stacks;
    public GameObject CreditCard;
    public bool CreditCardActive;
    private ATM Atm;


    // Use this for initialization
    void Start()
    {
        Atm = FindObjectOfType<ATM>();

        CloseAll();
    }

    public void CloseAll()
    {
        CloseAllMoneyStacks();
        // With the collider off, the money cannot be clicked until ShowMoney enables it.
        this.GetComponent<Collider>().enabled = false;
    }


    public void CloseAllMoneyStacks()
    {
        // A count of ten covers up to ten entries of each array.
        ActivateStacks(Stacks, 10, false);
        ActivateStacks(Dollars, 10, false);
        ActivateStacks(Euros, 10, false);
        ActivateStacks(Pounds, 10, false);
    }

    /// <summary>
    /// An amount below 10 shows one stack, below 20 two, otherwise six. The currency comes from the
    /// ATM's MoneyType, not from the register's. If that type matches none of the three branches,
    /// no stack is shown but the collider is still enabled.
    /// </summary>
    public void ShowMoney(int Amount)
    {
        Debug.Log(Amount);
        CloseAllMoneyStacks();

        if (Atm.MoneyType == ATM.MoneyTypes.Dollar)
        {
            if(Amount < 10)
            {
                ActivateStacks(Dollars, 1);
            }else if (Amount < 20)
            {
                ActivateStacks(Dollars, 2);
            }
            else
            {
                ActivateStacks(Dollars, 6);
            }

        }
        if (Atm.MoneyType == ATM.MoneyTypes.Euro)
        {

            if (Amount < 10)
            {
                ActivateStacks(Euros, 1);
            }
            else if (Amount < 20)
            {
                ActivateStacks(Euros, 2);
            }
            else
            {
                ActivateStacks(Euros, 6);
            }

        }
        if (Atm.MoneyType == ATM.MoneyTypes.Pound)
        {
            if (Amount < 10)
            {
                ActivateStacks(Pounds, 1);
            }
            else if (Amount < 20)
            {
                ActivateStacks(Pounds, 2);
            }
            else
            {
                ActivateStacks(Pounds, 6);
            }

        }

        this.GetComponent<Collider>().enabled = true;
    }

    /// <summary>
    /// Sets up to Count entries of Objects and stops early once Count exceeds the array length.
    /// </summary>
    public void ActivateStacks(GameObject[] Objects, int Count, bool Active = true)
    {
        for (int i = 0; i < Count; i++)
        {
            if(i < Objects.Length)
            {
                Objects[i].SetActive(Active);
            }
            else
            {
                return;
            }
        }
    }
}
