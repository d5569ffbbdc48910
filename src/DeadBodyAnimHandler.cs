/*
 * Plays a death clip on the object's Animation component, choosing the headshot clip for headshots
 * and falling back to the simple clip when no headshot clip is set.
 */
using UnityEngine;

public class DeadBodyAnimHandler : MonoBehaviour
{
    public AnimationClip simpleDeathAnim;
    public AnimationClip headshotDeathAnim;

    public void SetDeathAnim(bool isHeadshot)
    {
        if (!isHeadshot)
        {
            SetSimpleDeathAnim();
        }
        else
        {
            if (headshotDeathAnim != null)
            {
                SetHeadshotDeathAnim();
            }
            else
            {
                SetSimpleDeathAnim();
            }
        }
    }

    private void SetSimpleDeathAnim()
    {
        // If no simple clip is assigned, nothing plays, and that includes the headshot fallback.
        if (simpleDeathAnim != null)
        {
            var anim = GetComponent<Animation>();
            anim.clip = simpleDeathAnim;
            anim.Play();
        }
    }

    private void SetHeadshotDeathAnim()
    {
        if (headshotDeathAnim != null)
        {
            var anim = GetComponent<Animation>();
            anim.clip = headshotDeathAnim;
            anim.Play();
        }
    }
}
