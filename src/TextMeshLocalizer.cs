/*
 * In Awake, sets the TextMesh text to the field that matches the system language name. Any
 * language other than German, English or Dutch gets the Dutch string.
 */
using UnityEngine;



[RequireComponent(typeof(TextMesh))]
public class TextMeshLocalizer : MonoBehaviour
{
	public string en = "English";
	public string nl = "Dutch";
	public string de = "German";
	void Awake () {
		TextMesh text = gameObject.GetComponent<TextMesh>();
		switch(Application.systemLanguage.ToString()){
		case "German": text.text = de; break;
		case "English": text.text = en; break;
		case "Dutch": text.text = nl; break;
		default:
			text.text = nl; break;
		}
	
	}
	

}
