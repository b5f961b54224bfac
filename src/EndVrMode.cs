/*
 * Adds up frame time and, once delay seconds have passed, fades FadeSphere's material from
 * transparent to opaque over one second, then loads the "End" scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndVrMode : MonoBehaviour
{
    public GameObject FadeSphere;
    public Color color;
    public float timeElapsed;
    public float delay=30f;
    const float duration = 1f;
    bool exiting;
    void Update()
    {
        timeElapsed += Time.deltaTime;
        if (timeElapsed >= delay && !exiting)
        {
            // Set before the coroutine starts, so later frames past delay do not start a second
            // fade.
            exiting = true;
            StartCoroutine(Exit());
        }
    }

    IEnumerator Exit()
    {
        FadeSphere.SetActive(true);
        Material mat = FadeSphere.GetComponent<MeshRenderer>().sharedMaterial;
        float t = 0.0f;
        color.a = 0;
        mat.color = color;
        yield return null;
        while (t < duration)
        {
            // Alpha grows by each frame's share of duration, which takes about 60 frames at 60
            // fps; the last step can pass 1, so alpha is set to exactly 1 after the loop.
            t += Time.deltaTime / duration;
            color.a = t;
            mat.color = color;
            yield return null;
        }

        color.a = 1.0f;
        mat.color = color;
        yield return null;
        SceneManager.LoadScene("End");
    }
}
