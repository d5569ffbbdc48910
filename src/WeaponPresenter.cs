/*
 * Spins the object about its local down axis at rotationSpeed degrees per second.
 */
using UnityEngine;

public class WeaponPresenter : MonoBehaviour
{
    public float rotationSpeed = 1;

    private void Update()
    {
        transform.Rotate(Vector3.down * Time.deltaTime * rotationSpeed);
    }
}
