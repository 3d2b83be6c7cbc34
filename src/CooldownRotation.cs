using UnityEngine;

/// <summary>
/// Spins its transform around the Z axis by RotateSpeed degrees per second.
/// </summary>
public class CooldownRotation : MonoBehaviour
{
    public float RotateSpeed;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Scaling by deltaTime keeps the spin rate the same at any frame rate.
        transform.Rotate(Vector3.forward * Time.deltaTime * RotateSpeed);
    }
}
