/*
 * Shakes the object's local rotation with random pitch and yaw offsets that shrink linearly to
 * nothing over the given duration, then restores the rotation it had when the shake began.
 * ShakeCamera stores the requested strength and length in fields and starts ShakeCoroutine only if
 * none is running. A call during a shake just overwrites those fields, and the running coroutine
 * keeps its own start values.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    private float shakePercentage = default;
    private float shakeAmount = default;
    private float shakeDuration = default;
    private float startAmount = default;
    private float startDuration = default;
    private bool isShaking = false;

    public void ShakeCamera(float amount, float duration, bool smooth = true, float smoothAmount = 5)
    {
        shakeAmount = amount;
        shakeDuration = duration;

        if (!isShaking)
        {
            StartCoroutine(ShakeCoroutine(smooth, smoothAmount));
        }
    }

    private IEnumerator ShakeCoroutine(bool smooth, float smoothAmount)
    {
        isShaking = true;
        startAmount = shakeAmount;
        startDuration = shakeDuration;
        Quaternion startRotation = transform.localRotation;

        // The strength falls with the time left: strength 2 over 0.5 s drops to 1 after 0.25 s.
        // The loop stops once under 0.01 s remain.
        while (shakeDuration > 0.01f)
        {
            Vector3 rotationAmount = Random.insideUnitSphere * shakeAmount;
            rotationAmount.z = 0;

            shakePercentage = shakeDuration / startDuration;
            shakeAmount = startAmount * shakePercentage;
            shakeDuration -= Time.deltaTime;

            var rotation = startRotation * Quaternion.Euler(rotationAmount);

            if (smooth)
            {
                transform.localRotation = Quaternion.Lerp(transform.localRotation, rotation, Time.deltaTime * smoothAmount);
            }
            else
            {
                transform.localRotation = rotation;
            }

            yield return null;
        }

        // Puts the camera back where it was before the shake.
        transform.localRotation = startRotation;
        isShaking = false;
    }
}
