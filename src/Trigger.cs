/*
 * When a collider whose object name contains "Cart" enters, turns on enableObjects and then turns
 * off disableObjects. An object in both lists ends up inactive.
 */
using UnityEngine;

public class Trigger : MonoBehaviour
{

	public GameObject[]	enableObjects;
	public GameObject[]	disableObjects;

	void OnTriggerEnter(Collider col)
	{
		if(col.name.Contains("Cart")){
			foreach(var obj in enableObjects){
				obj.SetActive(true);
			}
			foreach(var obj in disableObjects){
				obj.SetActive(false);
			}
		}

	}
	
}
