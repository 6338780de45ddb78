/*
 * Moves an item toward a target and shows its price. Awake caches its start position and rotation,
 * sets the price text, and disables the component so Update does not run. MoveToPosition sets a
 * target and enables it. Update eases the item toward the target each frame and turns itself off
 * on arrival, setting the InPosition or InFinishPosition flags. Reset restores the start state.
 */
using UnityEngine;
using TMPro;

public class Item : MonoBehaviour {

    public string Name;
    public int Price;

    [HideInInspector]
    public TextMeshPro TXT;

    public bool InBag;
    public bool InPosition;
    public bool InFinishPosition;
    public bool MoveToFinishPosition;
    public bool InUse;
    public bool Picked;

    public float Speed = 5;

    public Vector3 FinishPosition;
    public Vector3 CurrentTarget;

    private Vector3 StartPos;
    private CashRegisterManager CRM;
    private Transform Tr;

    public GameObject PickedArrow;

    void Awake()
    {
        Tr = GetComponent<Transform>();
        TXT = GetComponentInChildren<TextMeshPro>();
        CRM = FindObjectOfType<CashRegisterManager>();
        PickedArrow.SetActive(false);
        StartPos = transform.position;
        SetPrice();
        StartRot = Tr.eulerAngles;

        // Update runs only while the item is moving.
        enabled = false;
    }

    void Update()
    {
        // Each frame covers a share of the remaining distance. At 60 fps with Speed 5 that is
        // about 8%, so the motion slows near the target.
        Tr.position = Vector3.Lerp(Tr.position, CurrentTarget, Time.deltaTime*Speed);

        // Arrival is judged on x and z only, so height differences do not block it.
        if (Vector3.Distance(new Vector3(Tr.position.x,0,Tr.position.z), new Vector3(CurrentTarget.x,0, CurrentTarget.z)) < 0.15f)
        {
            enabled = false;
            InPosition = true;



            if (MoveToFinishPosition)
            {
                InFinishPosition = true;
            }
        }

    }

    public void Reset()
    {
        InBag = false;
        InPosition = false;
        InFinishPosition = false;
        MoveToFinishPosition = false;
        Picked = false;
        Tr.position = StartPos;
        Tr.eulerAngles = StartRot;
        InUse = false;
        enabled = false;
        SetPrice();
        HidePrice();
        PickedArrow.SetActive(false);
    }

    public void SetPrice()
    {
        // Price is read when the item wakes and again on Reset. The currency icon comes from
        // CashRegisterManager at that moment.
        TXT.text = CRM.GetMoneyIcon() + CRM.CentsToString(Price);
    }

    private Vector3 StartRot;

    public void MoveToPosition(Transform Target, bool ToFinishPosition = false)
    {
        // Keeps the x and z angles but zeroes the y rotation before moving.
        Tr.eulerAngles = new Vector3( Tr.eulerAngles.x, 0 ,Tr.eulerAngles.z);

        CurrentTarget = Target.position;
        InPosition = false;
        InFinishPosition = false;

        PickedArrow.SetActive(false);        
      
        Debug.Log("MTP");

        MoveToFinishPosition = ToFinishPosition;

        InUse = true;
        enabled = true;
        if (ToFinishPosition)
        {
            // Moves to the finish position also blank the price text; SetPrice in Reset restores
            // it.
            TXT.text = string.Empty;
        }
    }

    /// <summary>
    /// Snaps back to the start position without changing enabled or InUse.
    /// </summary>
    public void PutInBag()
    {
        transform.position = StartPos;
        InBag = true;
    }

    public void ShowPrice()
    {
        TXT.gameObject.SetActive(true);
    }

    public void HidePrice()
    {
        Debug.Log("hide");
        TXT.gameObject.SetActive(false);
    }

}
