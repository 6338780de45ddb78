using UnityEngine;

/// <summary>
/// Turns its object by RotationSpeed degrees a second while enabled.
/// </summary>
public class ObjectRotater : MonoBehaviour
{
    public Vector3 RotationSpeed = new Vector3(0, 180, 0);

    void Update()
    {
        transform.Rotate(RotationSpeed * Time.deltaTime);
    }
}
