/*
 * Plays the animator state "Widrawl" when a collider whose name contains "Cart" enters this
 * trigger.
 */
using UnityEngine;

public class CloseAnimation : MonoBehaviour
{
    public Animator animator;

    void OnTriggerEnter(Collider col)
    {
        if (col.name.Contains("Cart"))
        {
            Debug.Log("sign off");
            animator.Play("Widrawl");
        }
    }
}
