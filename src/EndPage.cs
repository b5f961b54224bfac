/*
 * Handles the end-screen buttons: one reloads the "VrCode" scene, and the other opens a page in a
 * native app, falling back to a web address if the app did not take focus within one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndPage : MonoBehaviour
{

    public void Restart()
    {
        SceneManager.LoadScene("VrCode");
    }

    bool leftApp;
    public void OpenFacebook()
    {
        StartCoroutine(OpenFacebookPage());
    }

    IEnumerator OpenFacebookPage()
    {
        // The flag is cleared before opening, so only a pause raised after this call counts as the
        // app having opened.
        leftApp = false;
        Application.OpenURL("fb://page/100000000000001");
        yield return new WaitForSeconds(1);
        if (leftApp)
        {
            leftApp = false;
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/examplepage");
        }
    }

    void OnApplicationPause()
    {
        // Sets the flag that the coroutine checks after its one-second wait.
        leftApp = true;
    }
}
