/*
 * Swaps scene objects when a collider whose name contains "Cart" enters this trigger: the listed
 * objects are activated first, then the others are deactivated.
 */
using UnityEngine;

public class Balloon : MonoBehaviour
{
    public GameObject[] enableObjects;
    public GameObject[] disableObjects;
    public Transform Player;

    private void OnTriggerEnter(Collider col)
    {
        if (col.name.Contains("Cart"))
        {
            // Enabling runs before disabling, so an object listed in both arrays ends up inactive.
            foreach (GameObject enableObj in enableObjects)
            {
                enableObj.SetActive(true);
            }
            foreach (GameObject disableObj in disableObjects)
            {
                disableObj.SetActive(false);
            }
        }
    }
}
