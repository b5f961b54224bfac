/*
 * Runs the activation screen. It picks a strings XML by system language, fills the labels and
 * server URL from it, then shows the code panel or, if a code is already stored, the start panel.
 * Activating checks the connection and the code prefix, posts the code in checkCode, and
 * ParseJsonData stores the code and raw response under "vrcode" and "data". Starting loads
 * NextScene asynchronously, and showHide keeps at most one panel visible.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using SimpleJSON;
using System.Xml;

using UnityEngine.SceneManagement;
using System.Net;
using System.IO;

public class VRCode : MonoBehaviour {

	public string NextScene;
	public GameObject pnlCode;

	public GameObject pnlLoad;
	public GameObject pnlStart;
	public GameObject objError;
	public GameObject btnstart;
	public GameObject txtLoadingScene;

	public GameObject btnActivate;
	public GameObject objtxtLoad;
	public Text txtCode;
	public Text txtActive;
	public Text txtStart;
	public Text txtLoading;
	public Text txtCardDesc;
	public Text txtCodeEntered;

	private string strURL;
	public InputField inputField;
	public Slider sldProgress;

	public Text txtError;
	private string errorInvalidCode;
	private string phoneLanguage = "";
	private XmlNode rootNode;



	void Start () {

		// The Dutch strings load first and are kept for any language except German and English.
		// phoneLanguage is sent to the server as "lang".
		TextAsset xmlContentText = (TextAsset)Resources.Load("nl_strings");
		if (Application.systemLanguage.ToString() == "German") {
			xmlContentText = (TextAsset)Resources.Load("de_strings");
			phoneLanguage = "de";
		} else if (Application.systemLanguage.ToString() == "English") {
			xmlContentText = (TextAsset)Resources.Load("en_strings");
			phoneLanguage = "en";
		} else if (Application.systemLanguage.ToString() == "Dutch") {
			xmlContentText = (TextAsset)Resources.Load("nl_strings");
			phoneLanguage = "nl";
		} else {
			phoneLanguage = "nl";
		}
		XmlDocument doc = new XmlDocument();
		// With no resolver, external DTDs or entities named in the strings file are not fetched.
		doc.XmlResolver = null;
		doc.LoadXml(xmlContentText.text);
		// The string elements must be direct children of the document's first node, which is the
		// node LoadDataFromXML walks.
		rootNode = doc.FirstChild; // root node

		// Must run before any activation, because it sets strURL and errorInvalidCode.
		LoadDataFromXML();

		inputField.text = PlayerPrefs.GetString("vrcode");

		// GetString returns "" for a missing key. A fresh install shows the code panel, and a
		// stored code goes straight to the start panel.
		if (PlayerPrefs.GetString ("vrcode") == null || PlayerPrefs.GetString ("vrcode") == "") {
			showHide("code");
		} else if (PlayerPrefs.GetString ("vrcode") != null || PlayerPrefs.GetString ("vrcode") != "") {
			showHide("start");
		}
	}


	private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive) {
	}

	//delete PlayerPref data
	public void ClearData(){
		// Removes every key, including the stored code and the "data" that Message reads. Then
		// deletes the persistent data folder recursively, ignoring any failure, and returns the UI
		// to code entry.
		PlayerPrefs.DeleteAll();
		DirectoryInfo fol = new DirectoryInfo(Application.persistentDataPath);
		try
		{
			fol.Delete(true); }
		catch
		{

		}
		inputField.text = "";
		pnlStart.SetActive(false);
		pnlCode.SetActive(true);
		objtxtLoad.SetActive(false);
		btnActivate.SetActive(true);

	}

	public void btnActiveClick(){
		// Runs synchronously, so the frame waits for the reply. Returns "" on any exception or
		// non-2xx status.
		string checkInternet = GetHtmlFromUri ("http://google.com");
		// Checks run in order: no reply, unexpected page content, then a code not starting with
		// lowercase "vco".
		if (checkInternet == "") {
			objError.SetActive(true);
			txtError.text = "Zorg dat je een internet verbinding hebt.";
		} else if (!checkInternet.Contains("schema.org/WebPage")) {
			objError.SetActive(true);
			txtError.text = "Oeps er ging iets mis.";
		} else if (!txtCodeEntered.text.StartsWith("vco")) {
			objError.SetActive(true);
			txtError.text = errorInvalidCode;
		}
		else{
			// Shows the loading text instead of the activate button during the request. Both
			// failure paths swap them back.
			btnActivate.SetActive(false);
			objtxtLoad.SetActive(true);
			StartCoroutine(checkCode());
		}
	}

	IEnumerator checkCode() {

		WWWForm form = new WWWForm();

		// WWW with a form sends a POST request with these four fields to the URL from the strings
		// file.
		form.AddField( "api_id", "YOUR_API_ID" );
		form.AddField( "api_secret", "YOUR_API_SECRET" );
		form.AddField( "vrcard_id", txtCodeEntered.text);
		form.AddField( "lang", phoneLanguage);
		WWW w = new WWW(strURL, form);
		yield return w;
		// On a transport or HTTP error, the response is not parsed.
		if (!string.IsNullOrEmpty(w.error)) {
			print(w.error);
			objError.SetActive(true);
			txtError.text = "Oeps er ging iets mis.";
			objtxtLoad.SetActive(false);
			btnActivate.SetActive(true);
		}
		else {
			ParseJsonData(w.text);



		}
	}

	private void ParseJsonData(string jsonData){
		print(jsonData);
		JSONNode result = JSON.Parse (jsonData);
		// Counts as success only when "success" holds the string "1". Any other case shows the
		// server's "msg".
		if (result ["success"].Value.Equals ("1")) {

			PlayerPrefs.SetString("vrcode",txtCodeEntered.text);

			// Keeps the whole response so Message can later read details.message and
			// details.photo-1.
			PlayerPrefs.SetString("data",jsonData);

			objError.SetActive(false);
			showHide("start");
		} else {

			objError.SetActive(true);
			txtError.text = result["msg"].Value;
			objtxtLoad.SetActive(false);
			btnActivate.SetActive(true);
		}

	}

	public void btnStartClick(){
		btnstart.SetActive (false);
		txtLoadingScene.SetActive (true);
		StartCoroutine (load());
	}

	public void onTextChanged(string fldText){
		// Stores the typed text in lowercase.
		inputField.text = fldText.ToLower();

	}

	/// <summary>
	/// Set by load and read by ActivateScene.
	/// </summary>
	AsyncOperation async;
	//load the scene 
	IEnumerator load(){
		async = SceneManager.LoadSceneAsync(NextScene);
		// Activation is allowed at once, so the new scene becomes active as soon as it finishes
		// loading.
		async.allowSceneActivation = true;

		yield return async;
		if (async != null && async.isDone) {
			print("done");
			btnstart.SetActive (true);
			txtLoadingScene.SetActive (false);
			hideAll();
		}
	}

	public void ActivateScene ()
	{
		async.allowSceneActivation = true;
		hideAll();
	}

	//go back to the  start screen
	public void btnReplayClick(){
		hideAll();
		showHide("start");
	}

	//hide all pannels
	public void hideAll(){
		pnlCode.SetActive(false);
		pnlLoad.SetActive(false);
		pnlStart.SetActive(false);
	}

	//go beck to the code screen
	public void btnBackToVrCode(){
		showHide("code");
	}

	////////////////////////////////////////////////////////////////////////////////////////
	// functions show/hide panels														//
	/////////////////////////////////////////////////////////////////////////////////////
	private void showHide(string pnlname){
		// Hides all three panels first. An unrecognized name leaves all of them hidden.
		pnlCode.SetActive(false);
		pnlLoad.SetActive(false);
		pnlStart.SetActive(false);

		switch(pnlname){
		case "code":
			pnlCode.SetActive(true);
			break;
		case "load":
			pnlLoad.SetActive(true);
			break;
		case "start":
			pnlStart.SetActive(true);
			break;
		}
	}
	//////////////////////////////////////////////////////////////////////////////////////
	// GetHtmlFromUri 																	//
	// detirmin the internet connection													 //
	/////////////////////////////////////////////////////////////////////////////////////
	public string GetHtmlFromUri(string resource)
	{
		string html = string.Empty;
		
		HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
		try
		{
		using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
		{
			// Accepts status codes 200 through 298.
			bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
			if (isSuccess)
			{
				using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
				{
					// A single Read of at most 80 characters. All 80 array slots are appended, so
					// the check in btnActiveClick sees only the start of the page.
					char[] cs = new char[80];
					reader.Read(cs, 0, cs.Length);
					foreach(char ch in cs)
					{
						html +=ch;
					}
				}
			}
		}
		}
		catch{
			return "";
		}
		return html;
	}

	private void LoadDataFromXML() {
		// Element names not listed are ignored. A missing element leaves its label unchanged, and
		// leaves strURL or errorInvalidCode null.
		foreach (XmlNode childNode in rootNode.ChildNodes) {
			switch (childNode.LocalName) {
			case "server_url":
				strURL = childNode.InnerText;
				break;
			case "start_title":
				txtCode.text = childNode.InnerText;
				break;
			case "btn_active":
				txtActive.text = childNode.InnerText;
				break;
			case "loading":
				txtLoading.text = childNode.InnerText;
				break;
			case "card_desc":
				txtCardDesc.text = childNode.InnerText;
				break;
			case "btn_start":
				txtStart.text = childNode.InnerText;
				break;
			case "error_invaid_code":
				errorInvalidCode = childNode.InnerText;
				break;

			}
		}
	}
	

}
