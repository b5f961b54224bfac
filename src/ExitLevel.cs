/*
 * Fades FadeSphere to opaque over one second and then loads the level named in NextLevel; it
 * starts when a collider named exactly "Cart" enters the trigger or when BeginExit is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExitLevel : MonoBehaviour
{
    public GameObject FadeSphere;
    public Color color;
    const float duration = 1f;

    public string NextLevel;
    private void OnTriggerEnter(Collider other)
    {
        // This is an exact name match, unlike the Contains checks in the other trigger scripts.
        if (other.name == "Cart")
        {
            StartCoroutine(Exit());
        }
    }

    public void BeginExit()
    {
        StartCoroutine(Exit());
    }

    IEnumerator Exit()
    {
        FadeSphere.SetActive(true);
        // Writes to the shared material, so every renderer using it shows the fade.
        Material mat = FadeSphere.GetComponent<MeshRenderer>().sharedMaterial;
        float t = 0.0f;
        color.a = 0;
        mat.color = color;
        yield return null;
        while (t < duration)
        {
            t += Time.deltaTime / duration;
            color.a = t;
            mat.color = color;
            yield return null;
        }

        color.a = 1.0f;
        mat.color = color;
        yield return null;
        Application.LoadLevel(NextLevel);
    }
}
