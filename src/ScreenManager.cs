/*
 * Entry point for the scene. Awake sets Instance for StartGame and GameScreen to use and hides all
 * screens. Finishing the tutorial popup, or having no popup, shows only the first screen.
 */
using UnityEngine;

public class ScreenManager : MonoBehaviour
{
	public static ScreenManager Instance;
	public GameScreen[] screens;

	public Popup tutorialPopup;

	public string[] tutorialTexts;
	int tutorialPage = 0;

	public GameObject player;

	void Awake()
	{
		Instance = this;
		if(tutorialPopup!=null)
			tutorialPopup.OnClicked_1+= OnTutorialNext;

		foreach(var screen in screens)
		{
			screen.gameObject.SetActive(false);
		}

	}

	public void ShowTutorial()
	{

		if(tutorialPopup!=null)
			tutorialPopup.gameObject.SetActive(true);
		else
			OnTutorialNext();

	}


	void OnTutorialNext()
	{
		// Needs at least one screen. Only index 0 is left active.
		for(int i=0;i< screens.Length; i++){
			screens[i].gameObject.SetActive((i==0));
		}

		screens[0].gameObject.SetActive(true);
	}


}
