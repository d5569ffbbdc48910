/*
 * One-shot trigger: the first collider tagged Player raises the static Triggered event with this
 * trigger, then deactivates the object so it does not fire again.
 */
using UnityEngine;

public class SpawnTrigger : MonoBehaviour
{
    public delegate void TriggerDelegate(SpawnTrigger trigger);
    public static event TriggerDelegate Triggered;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (Triggered != null)
                Triggered(this);

            gameObject.SetActive(false);
        }
    }
}
