/*
 * Opens the store address in StoreURL when RateGame is called.
 */
using UnityEngine;

public class Socials : MonoBehaviour
{
    public string StoreURL = "market://details?id=com.company.game";

    public void RateGame()
    {
        Application.OpenURL(StoreURL);
    }
}
