/*
 * Each time the object is enabled, shows the card message and photo from the JSON that activation
 * stored under the PlayerPrefs key "data". The text is word-wrapped and the photo is downloaded,
 * then shown as a sprite.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
public class Message : MonoBehaviour {

	public TextMesh message;
	public SpriteRenderer photoRenderer;
	public Vector3 startPoint;
	public Vector3 endPoint;
	public float duration = 10;
	public float Delay =5;
	void OnEnable () {
		var json = JSON.Parse (PlayerPrefs.GetString ("data"));
		if(json!=null){
			// Wraps lines at 30 characters.
			message.text = Wrap(json["details"]["message"],30);	
			StartCoroutine(DownloadPhoto(json["details"]["photo-1"]));
		}
	}


	
	IEnumerator DownloadPhoto(string url)
	{
		WWW www = new WWW(url);
		yield return www;
		Texture2D texture = www.texture;
		www.Dispose();

		// The sprite covers the whole texture, with its pivot at the centre.
		photoRenderer.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f,0.5f));
	}

	/// <summary>
	/// Fills lines greedily. For example, "the quick brown fox" at length 10 builds " the
	/// quick\nbrown fox". The first word is joined to an empty temp, which adds a leading space, so
	/// Substring(1) removes it.
	/// </summary>
	string Wrap(string input, int lineLength)
	{
		string[] lines = input.Split(' ');
		string output = string.Empty;
		string temp = string.Empty;

		foreach (string s in lines)
		{
			string t = temp + " " + s;
			if (t.Length > lineLength)
			{
				output += temp + "\n";
				temp = s;

			}
			else
			{
				temp = t;
			}
		}
		output += temp;
		return output.Substring(1,output.Length-1);
	}


}
