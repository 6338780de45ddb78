using UnityEngine;

public class ArrowCollider : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // eulerAngles.z lies in 0–360, so this range wraps through 0: from just above 342 round to
        // just below 17.
        if (transform.eulerAngles.z > 342 || transform.eulerAngles.z < 17)
        {
            Debug.Log("SPOT");
        }
    }
}
