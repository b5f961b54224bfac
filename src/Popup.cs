/*
 * A two-button popup. Each handler raises its own event if anything has subscribed, then hides the
 * popup. ScreenManager listens to OnClicked_1.
 */
using UnityEngine;

public class Popup : MonoBehaviour
{
	public delegate void ClickAction();

	public event ClickAction OnClicked_1;
	public event ClickAction OnClicked_2;

	void Btn1()
	{
		if(OnClicked_1!=null)
			OnClicked_1();

		gameObject.SetActive(false);
	}

	void Btn2()
	{
		if(OnClicked_2!=null)
			OnClicked_2();
		
		gameObject.SetActive(false);
	}

}
