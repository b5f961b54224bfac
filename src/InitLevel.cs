/*
 * Fades FadeSphere from opaque to transparent over about one second when the level starts, then
 * hides it.
 */
using UnityEngine;
using System.Collections;

public class InitLevel : MonoBehaviour
{
	const float duration=1;
	public GameObject FadeSphere;
	public Color color;
	IEnumerator Start ()
	{
		FadeSphere.SetActive(true);

		// Changing sharedMaterial affects every renderer that uses this material.
		Material mat = FadeSphere.GetComponent<MeshRenderer>().sharedMaterial;
		float t=0;
		while(t<duration){
			t+=Time.deltaTime/duration;	
			color.a = 1-t;
			mat.color = color;
			yield return null;
		}
		// The last step can push t past 1 and alpha below 0, so alpha is set to exactly 0 here.
		color.a = 0;
		mat.color = color;
		yield return null;
		FadeSphere.SetActive(false);

	}
	
}
