using UnityEngine;

/// <summary>
/// Gives the asteroid a slow random drift and spin once, then leaves physics to carry it.
/// </summary>
public class M_Asteroid : MonoBehaviour
{
    private Rigidbody myRigidbody;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        myRigidbody = GetComponent<Rigidbody>();
        myRigidbody.useGravity = false;
        myRigidbody.angularDamping = 0;
        // Speed up to 0.3 units per second; zero angular damping keeps it spinning forever.
        myRigidbody.linearVelocity = Random.Range(0.1f, 0.3f) * Random.insideUnitSphere;
        myRigidbody.angularVelocity = Random.Range(0.1f, 0.3f) * Random.insideUnitSphere;

        // No Update is needed after setup.
        enabled = false;
    }
}
