/*
 * Animates a card sliding into or out of the ATM. At Start the card registers itself as the ATM's
 * PC, stores its position, and hides. InsertCard or GetCard shows the card and sets one flag, and
 * each is ignored while a slide runs. Update moves the card for about one second, then hides it.
 * If the ATM's current step matches the action, it calls ATM.NextStep.
 */
using UnityEngine;

public class PinCard : MonoBehaviour {

    private float tim;

    private bool CardIn;
    private bool CardOut;

    private Vector3 StartPos;

    private ATM Atm;

    // Use this for initialization
    void Start () {
        Atm = FindObjectOfType<ATM>();
        Atm.PC = this;
        StartPos = transform.position;
        gameObject.SetActive(false);
    }

    public void InsertCard()
    {
        if (CardIn || CardOut)
        {
            return;
        }
        Atm.GM.SM.PinCardSound();
        // Insertion restarts from the stored position, while removal continues from wherever the
        // card is.
        transform.position = StartPos;
        CardIn = true;
        gameObject.SetActive(true);
    }

    public void GetCard()
    {
        if (CardIn || CardOut)
        {
            return;
        }

        Atm.GM.SM.PinCardSound();
        CardOut = true;
        gameObject.SetActive(true);
    }

    void Update()
    {
        if (CardIn || CardOut)
        {
            tim += Time.deltaTime;

            if (CardIn)
            {
                // Moves 1 unit per second along local z, so the one-second slide covers about 1
                // unit.
                transform.Translate(0, 0, -1 * Time.deltaTime);
            }

            if (CardOut)
            {
                transform.Translate(0, 0, 1 * Time.deltaTime);
            }

            if (tim > 1)
            {
                tim = 0;
                gameObject.SetActive(false);

                // Advances the ATM only when it is waiting for this action, so an out-of-step
                // slide just hides the card.
                if (CardIn && Atm.CurrentStep == ATM.Steps.InsertPinCard)
                {
                    Atm.NextStep();
                }
                if (CardOut && Atm.CurrentStep == ATM.Steps.GetPinCard)
                {
                    Atm.NextStep();
                }
                CardIn = false;
                CardOut = false;
            }
        }
    }
}
