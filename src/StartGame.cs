/*
 * On the first frame, after every Awake has set ScreenManager.Instance, calls ShowTutorial once
 * and then disables itself.
 */
using UnityEngine;

public class StartGame : MonoBehaviour
{
	void Update () {
		ScreenManager.Instance.ShowTutorial();
		enabled = false;
	}
}
