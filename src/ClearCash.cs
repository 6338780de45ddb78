/*
 * Turns a mesh PressedColor when Pressed is called and returns it to ResetColor one second later.
 */
using UnityEngine;

public class ClearCash : MonoBehaviour {
    private float tim;
    public Color PressedColor = Color.yellow, ResetColor = Color.red;
	// Use this for initialization
	void Start ()
    {
        // Disabled until Pressed, so Update's timer only runs after a press.
        this.enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
    {
        tim += Time.deltaTime;
        if(tim > 1.0f)
        {
            this.GetComponent<MeshRenderer>().material.color = ResetColor;
        }
    }

    public void Pressed()
    {
        this.enabled = true;
        tim = 0;
        this.GetComponent<MeshRenderer>().material.color = PressedColor;
    }
}
