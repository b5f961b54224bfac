/*
 * Drives the VrCode screen through its message handlers and checks what it shows and what it keeps
 * in PlayerPrefs. OpenCodeScreen resets the UI culture and PlayerPrefs, optionally seeds a stored
 * code, points web requests at the Host server and loads the scene, so each test starts from a
 * known state. Activate then types a code and presses the activate button. The tests cover the
 * localized texts, how an accepted code is lowered and stored with the server's data, each kind of
 * activation error, the start, back, replay and clear actions, and the Ride menu that shows the
 * stored message and photo.
 */
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Host;

public class CodeScreenTests
{
    /// <summary>
    /// Culture and PlayerPrefs are set before Open because, as the first test shows, both shape the
    /// freshly loaded screen. A null storedCode leaves no "vrcode" entry, so the code panel shows.
    /// </summary>
    static VRCode OpenCodeScreen(string language, string storedCode = null)
    {
        CultureInfo.CurrentUICulture = new CultureInfo(language);
        PlayerPrefs.DeleteAll();
        if (storedCode != null) PlayerPrefs.SetString("vrcode", storedCode);
        // The proxy is a static default, so it is reset here; otherwise a case that points it at
        // an unreachable address would leak into later tests.
        UseProxy(Server);
        Open("VrCode");
        return Scenes.Get<VRCode>("Canvas");
    }

    static void Activate(string typed)
    {
        // The text change is sent before the click so the button acts on the typed code, and the
        // checks after Activate rely on two frames being enough for the request to finish.
        Obj("Canvas").SendMessage("onTextChanged", typed);
        Obj("Canvas").SendMessage("btnActiveClick");
        Engine.RunFrames(2);
    }

    [Fact]
    public void OpensInTheDeviceLanguageAndShowsTheStartPanelForAStoredCode()
    {
        var code = OpenCodeScreen("de-DE");
        Assert.Equal("Gib den Code deiner VR-Karte ein", code.txtCode.text);
        Assert.Equal("Aktivieren", code.txtActive.text);
        Assert.True(code.pnlCode.activeSelf);
        Assert.False(code.pnlStart.activeSelf);

        // Opening again with a stored code skips the code panel and fills the input with that
        // code.
        code = OpenCodeScreen("de-DE", "vco123");
        Assert.False(code.pnlCode.activeSelf);
        Assert.True(code.pnlStart.activeSelf);
        Assert.Equal("vco123", code.inputField.text);
    }

    [Fact]
    public void TypedCodeIsLoweredAndAKnownCodeIsStoredWithTheServersAnswer()
    {
        var code = OpenCodeScreen("en-US");
        // Uppercase input is shown and stored lowercased, and the "data" key keeps the server's
        // JSON answer, checked here through one photo entry.
        Activate("VCO123");
        Assert.Equal("vco123", code.txtCodeEntered.text);
        Assert.Equal("vco123", PlayerPrefs.GetString("vrcode"));
        Assert.Contains("\"photo-1\":\"http://127.0.0.1:8090/photos/birthday.png\"", PlayerPrefs.GetString("data"));
        Assert.True(code.pnlStart.activeSelf);
        Assert.False(code.objError.activeSelf);
    }

    /// <summary>
    /// The rows cover an unknown code, a code the screen calls not valid, an unreachable proxy and
    /// an unreachable server URL. The last two expect the same texts whatever the language.
    /// </summary>
    [Theory]
    [InlineData("de-DE", "vco999", Server, "Dieser Code ist unbekannt.")]
    [InlineData("en-US", "abc123", Server, "This code is not valid.")]
    [InlineData("en-US", "vco123", "http://127.0.0.1:9", "Zorg dat je een internet verbinding hebt.")]
    [InlineData("en-US", "vco123", Server, "Oeps er ging iets mis.", "http://127.0.0.1:9/vrcard")]
    public void ActivationErrorsShowTheirTextAndKeepTheActivateButton(string language, string typed, string proxy, string error, string serverUrl = Server + "/vrcard")
    {
        var code = OpenCodeScreen(language);
        // strURL is private, so reflection swaps the request URL for this case; OpenCodeScreen has
        // already run, so the new value only affects the coming activation.
        typeof(VRCode).GetField("strURL", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(code, serverUrl);
        UseProxy(proxy);
        Activate(typed);
        Assert.True(code.objError.activeSelf);
        Assert.Equal(error, code.txtError.text);
        Assert.True(code.btnActivate.activeSelf);
        Assert.False(code.objtxtLoad.activeSelf);
        // A failed activation must not store the code; GetString returns an empty string for a
        // missing key.
        Assert.Equal("", PlayerPrefs.GetString("vrcode"));
    }

    [Fact]
    public void StartLoadsTheRide()
    {
        OpenCodeScreen("en-US", "vco123");
        Obj("Canvas").SendMessage("btnStartClick");
        // btnStartClick hides the start panel, and ActivateScene asks for the Ride scene, whose
        // load is logged only on the next frame.
        Obj("Canvas").SendMessage("ActivateScene");
        Assert.False(Shown("pnlStart"));
        Assert.Contains("Scene loaded: Ride", Log(() => Engine.RunFrames(1)));
    }

    [Fact]
    public void BackAndReplaySwitchPanels()
    {
        var code = OpenCodeScreen("en-US", "vco123");
        Obj("Canvas").SendMessage("btnBackToVrCode");
        Assert.True(code.pnlCode.activeSelf);
        Assert.False(code.pnlStart.activeSelf);
        Obj("Canvas").SendMessage("btnReplayClick");
        Assert.False(code.pnlCode.activeSelf);
        Assert.True(code.pnlStart.activeSelf);
    }

    [Fact]
    public void ClearDataForgetsTheCardAndShowsTheCodePanel()
    {
        var code = OpenCodeScreen("en-US", "vco123");
        Obj("Canvas").SendMessage("ClearData");
        Assert.Equal("", PlayerPrefs.GetString("vrcode"));
        Assert.Equal("", code.inputField.text);
        Assert.True(code.pnlCode.activeSelf);
        Assert.False(code.pnlStart.activeSelf);
    }

    [Fact]
    public void MenuShowsTheStoredMessageWrappedAndThePhoto()
    {
        // The "data" key is seeded in the shape the server answers with, so the Ride menu can be
        // tested without activating a code.
        PlayerPrefs.DeleteAll();
        const string text = "A message that is much longer than thirty characters, so it wraps";
        PlayerPrefs.SetString("data", "{\"success\":\"1\",\"details\":{\"message\":\"" + text + "\",\"photo-1\":\"" + Server + "/photos/beach.png\"}}");
        Open(Scenes.Ride);
        Obj("Menu").SetActive(true);
        Engine.RunFrames(1);
        var lines = Scenes.Get<TextMesh>("MessageText").text.Split('\n');
        // Every line must hold 1 to 30 characters, and joining the lines with spaces must rebuild
        // the text, so wrapping only turned spaces into newlines and dropped no words.
        Assert.All(lines, line => Assert.InRange(line.Length, 1, 30));
        Assert.Equal(text, string.Join(" ", lines));
        var photo = Scenes.Get<SpriteRenderer>("Photo").sprite.texture;
        // The photo URL points at the Host server, so the sprite must come from the downloaded 4
        // by 3 picture.
        Assert.Equal((4, 3), (photo.width, photo.height));
    }
}
