/*
 * Fires the animator trigger "OfferDrink" every time this object is enabled.
 */
using UnityEngine;

public class OfferDrink : MonoBehaviour
{
	public Animator animator;
	void OnEnable()
	{
		animator.SetTrigger("OfferDrink");

	}
	
}
