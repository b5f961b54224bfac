/*
 * When a collider whose name contains "Cart" enters, toggles the listed objects, detaches Player
 * from its parent and deactivates the object that entered.
 */
using UnityEngine;

public class Beach : MonoBehaviour
{
    public GameObject[] enableObjects;
    public GameObject[] disableObjects;
    public Transform Player;

    private void OnTriggerEnter(Collider col)
    {
        if (col.name.Contains("Cart"))
        {
            foreach (GameObject enableObj in enableObjects)
            {
                enableObj.SetActive(true);
            }
            foreach (GameObject disableObj in disableObjects)
            {
                disableObj.SetActive(false);
            }
            // Passing true keeps Player's world position and rotation, so leaving the cart does
            // not make it jump.
            Player.SetParent(null, true);
            col.gameObject.SetActive(false);
        }
    }
}
