using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class CurrencyButton : MonoBehaviour {
    public Text SelectUnlockButtonText;
    public int Num = 0;
    private GameManager GM;
    private ATM Atm;
    private bool Unlocked;
    // Use this for initialization
    void OnEnable ()
    {
        // Currency 0 is always marked unlocked so there is always one currency to select.
        PlayerPrefs.SetInt("Currency_0_Unlocked", 1);

        GM = FindObjectOfType<GameManager>();
        Atm = FindObjectOfType<ATM>();

        // Num ends up as the last run of digits in the object's name; button numbers start at 1
        // while currency indexes start at 0. Empty pieces before or after the digits are skipped.
        string[] numbers = Regex.Split(this.transform.name, @"\D+");
        foreach (string value in numbers)
        {
            if (value.Length > 0)
            {
                int.TryParse(value, out Num);
            }
        }

        if (PlayerPrefs.GetInt("Currency_" + (Num-1) + "_Unlocked") == 1)
        {
            Unlocked = true;
            SelectUnlockButtonText.text = "Select";
        }
        else
        {
            Unlocked = false;
            SelectUnlockButtonText.text = "Unlock";
        }
    }


	
	public void SwitchCurrency()
    {
        GM.SelectOrUnlockCurrency(Num -1);
    }
}
