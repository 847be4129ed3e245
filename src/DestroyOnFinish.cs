using UnityEngine;

/// <summary>
/// Destroys this object after 90% of the first pass through layer 0's current state, before it can
/// loop.
/// </summary>
public class DestroyOnFinish : MonoBehaviour
{
    Animator anim;
    private void Awake()
    {
        // This object needs an Animator, because Update reads it every frame.
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        //Checking if the loop has finished AND its not currently in a transition (indicates looping)
        if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.9f && !anim.IsInTransition(0))
        {
            Destroy(gameObject);
        }
    }
}
