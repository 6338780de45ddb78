using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class VendingMachineSkinButton : MonoBehaviour
{
    public Text SelectUnlockButtonText;
    private int Num;
    private GameManager GM;
    private bool Unlocked;

    private void OnEnable()
    {
        GM = FindObjectOfType<GameManager>();

        // Splitting on non-digit runs turns "Skin3" into "" and "3". Empty pieces are skipped, so
        // Num is the last run of digits, also in a name such as "Skin (3)".
        string[] words = Regex.Split(transform.name, @"\D+");
        foreach (string word in words)
        {
            if (word.Length > 0)
            {
                int.TryParse(word, out Num);
            }
        }

        // Skins are numbered from 1 and keys from 0, so Skin3 reads VendingMachineSkin_2_Unlocked. A
        // missing key reads 0 and shows "Unlock".
        if(PlayerPrefs.GetInt("VendingMachineSkin_" + (Num - 1) + "_Unlocked") == 1)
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

    public void SelectOrUnlockVendingMachineSkin()
    {
        GM.SelectOrUnlockVendingMachineSkin(Num -1);
    }
}
