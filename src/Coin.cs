/*
 * Moves a coin in two legs: first toward Target with its rotater running, then toward Target2 with
 * the rotater off while turning to Target2's angles. On arrival it adds CoinValueInCents to GM's
 * money, plays a sound, restarts the tutorial count and deactivates itself.
 */
using UnityEngine;

public class Coin : MonoBehaviour {
    public Transform Target, Target2;
    private Transform Tr;
    public bool ToFinalTarget;
    private GameManager GM;
    public int CoinValueInCents = 1;

	// Use this for initialization
	void Start ()
    {
        GM = FindObjectOfType<GameManager>();
        Tr = this.transform;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (ToFinalTarget)
        {
            Tr.position = Vector3.MoveTowards(Tr.position, Target2.position, 8.0f * Time.deltaTime);
            Tr.eulerAngles = Vector3.MoveTowards(Tr.eulerAngles, Target2.eulerAngles, 10.0f * Time.deltaTime);
            if (Vector3.Distance(Tr.position, Target2.position) < 0.1f)
            {
                GM.SM.InsertCashSound();
                GM.AddMoney(CoinValueInCents);
                GM.tutorialint = 0;
                GM.NextTutorial();
                this.GetComponent<ObjectRotater>().enabled = true;
                // Clearing the flag before deactivating makes a reactivated coin start again with
                // the first leg.
                ToFinalTarget = false;
                this.gameObject.SetActive(false);
            }
        }
        else
        {
            Tr.position = Vector3.MoveTowards(Tr.position, Target.position, 8.0f * Time.deltaTime);
            if (Vector3.Distance(Tr.position, Target.position) < 0.1f)
            {
                ToFinalTarget = true;
                this.GetComponent<ObjectRotater>().enabled = false;
            }
        }
	}
}
