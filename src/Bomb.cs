using UnityEngine;

/// <summary>
/// Tells the HUD through static events when the player enters or leaves the bomb's trigger.
/// Explode puts an explosion in the body's place, hides the body and shakes the camera.
/// </summary>
public class Bomb : MonoBehaviour
{
    public delegate void VicinityDelegate();
    public static event VicinityDelegate PlayerEnteredVicinity;
    public static event VicinityDelegate PlayerLeftVicinity;

    public GameObject body;

    [SerializeField] private GameObject explosionPrefab;
    [SerializeField] private float shakeAmount;
    [SerializeField] private float shakeDuration;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (PlayerEnteredVicinity != null)
                PlayerEnteredVicinity();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (PlayerLeftVicinity != null)
                PlayerLeftVicinity();
        }
    }

    public void Explode()
    {
        Instantiate(explosionPrefab, body.transform.position, body.transform.rotation);
        body.SetActive(false);

        // Shake the camera, if the scene has one that can shake
        CameraShake cameraShake = FindObjectOfType<CameraShake>();
        if (cameraShake != null)
            cameraShake.ShakeCamera(shakeAmount, shakeDuration);
    }
}
