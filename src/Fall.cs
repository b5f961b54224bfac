/*
 * On enable, tweens Player to CameraHolder's position and rotation over two seconds; when the move
 * finishes, it activates Cart, parents Player under CameraHolder and swaps the listed objects.
 */
using UnityEngine;

public class Fall : MonoBehaviour
{
    public GameObject[] DisableObjects;
    public GameObject[] EnableObjects;
    public GameObject Cart;
    public Transform CameraHolder;
    public Transform Player;
    const float duration = 2f;
    void OnEnable()
    {

        // The target pose is read once, here; only the move tween has the completion callback, and
        // both tweens share one duration, so they finish together.
        LeanTween.move(Player.gameObject, CameraHolder.position, duration).setOnComplete(FellToCart);
        LeanTween.rotate(Player.gameObject, CameraHolder.rotation.eulerAngles, duration);

    }

    void FellToCart()
    {
        Cart.SetActive(true);
        Player.SetParent(CameraHolder);
        // Disabling runs before enabling, so an object listed in both arrays ends up active.
        foreach (GameObject DisableObject in DisableObjects)
        {
            DisableObject.SetActive(false);
        }
        foreach (GameObject EnableObject in EnableObjects)
        {
            EnableObject.SetActive(true);
        }
    }
}
