/*
 * Each time this component is enabled, moves Player under CameraHolder and keeps its world pose.
 */
using UnityEngine;

public class Cart : MonoBehaviour
{
    public Transform CameraHolder;
    public Transform Player;
    void OnEnable()
    {
        Player.SetParent(CameraHolder);
    }
}
