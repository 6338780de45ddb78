/*
 * Flies a bought item to the ATM's BuyItemMovetarget. Update is off until Buy enables it. On
 * arrival it plays the CoinRemover particles there, snaps back to its start position, and disables
 * itself again.
 */
using UnityEngine;
using TMPro;

public class ShopItem : MonoBehaviour {

    public TextMeshPro Text;
    public int Price = 10;
    private Vector3 StartPos;
    private Transform Tr;
    public bool Bought;

    // Use this for initialization
    void Start () {
        Tr = transform;
        StartPos = Tr.position;
        Text.text = Price.ToString();
        enabled = false;
    }

    public void Buy()
    {
        Bought = true;
        enabled = true;
    }

    // Update is called once per frame
    void Update () {
        // Covers a share of the remaining distance each frame, about 3% at 60 fps.
        Tr.position = Vector3.Lerp(Tr.position, ATM.Instance.BuyItemMovetarget.position, Time.deltaTime*2);
        // Stops within 0.5 units of the target, so the eased motion never has to land exactly.
        if (Vector3.Distance(Tr.position, ATM.Instance.BuyItemMovetarget.position) < 0.5f)
        {
            GameManager.Instance.CoinRemover.transform.position = Tr.position;
            GameManager.Instance.CoinRemover.Play();
            Tr.position = StartPos;
            Bought = false;
            enabled = false;
        }
    }
}
