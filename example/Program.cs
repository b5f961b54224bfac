using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the host's part (scenes, frames, and the cart's entering of trigger zones) and
/// plays the user. Lines starting with "> " tell what the user sees.
/// </summary>
public static class Program
{
    static readonly HashSet<string> entered = new();

    public static void Main(string[] args)
    {
        Scenes.Register();
        Show("Editor preview of the ride's paths:");
        SceneManager.LoadScene(Scenes.Ride);
        Scenes.Objects["RideGame"].SendMessage("OnDrawGizmos");
        Scenes.Objects["GameScreen"].SendMessage("OnDrawGizmos");

        SceneManager.LoadScene("VrCode");
        Engine.RunFrames(1);
        if (!CodeScreen(args.FirstOrDefault())) return;
        Ride();
        Show("End page: the user taps the Facebook button");
        Scenes.Objects["EndPage"].SendMessage("OpenFacebook");
        Engine.RunFrames(61);
        Show("The user taps Restart");
        Scenes.Objects["EndPage"].SendMessage("Restart");
        Engine.RunFrames(1);
        if (!CodeScreen(null)) return;
        Engine.RunFrames(1);
        Show($"Ride again: the tutorial popup shows: {Scenes.Objects["TutorialPopup"].activeSelf}; the user closes it (Btn2)");
        Scenes.Objects["TutorialPopup"].SendMessage("Btn2");
        Show($"Popup shows: {Scenes.Objects["TutorialPopup"].activeSelf}, screen shows: {Scenes.Objects["GameScreen"].activeSelf}; the user taps exit");
        Scenes.Objects["ExitLevel"].SendMessage("BeginExit");
        RunUntil(() => Scenes.Objects.ContainsKey("EndPage"));
        Show("Back on the end page");
    }

    static void Show(string text) => Console.WriteLine("> " + text);

    static void Click(string button) => Scenes.Objects["Canvas"].SendMessage(button);

    /// <summary>Activates the typed code when the code panel shows, then starts the ride.</summary>
    static bool CodeScreen(string typed)
    {
        var code = Scenes.Get<VRCode>("Canvas");
        Show($"Code screen: \"{code.txtCode.text}\", button \"{code.txtActive.text}\"");
        if (code.pnlStart.activeSelf)
        {
            Show($"A card is stored ({PlayerPrefs.GetString("vrcode")}): the start panel shows \"{code.txtCardDesc.text}\"");
            if (typed != null && typed.ToLower() != PlayerPrefs.GetString("vrcode"))
            {
                Click("ClearData");
                Show($"Another code was given: the stored card is cleared; code panel shows: {code.pnlCode.activeSelf}");
            }
            else
            {
                Click("btnBackToVrCode");
                Show($"Back: code panel shows: {code.pnlCode.activeSelf}");
                Click("btnReplayClick");
                Show($"Replay: start panel shows: {code.pnlStart.activeSelf}");
            }
        }
        if (code.pnlCode.activeSelf)
        {
            if (typed == null)
            {
                Show("Give a card code as the argument to activate it.");
                return false;
            }
            Scenes.Objects["Canvas"].SendMessage("onTextChanged", typed);
            Show($"Typed {typed}: the field reads {code.txtCodeEntered.text}; the user taps \"{code.txtActive.text}\"");
            Click("btnActiveClick");
            Engine.RunFrames(2);
            if (code.objError.activeSelf) Show("Error: " + code.txtError.text);
            if (!code.pnlStart.activeSelf) return false;
            Show($"Activated: the start panel shows \"{code.txtCardDesc.text}\", button \"{code.txtStart.text}\"");
        }
        Click("btnStartClick");
        Click("ActivateScene");
        Engine.RunFrames(1);
        return true;
    }

    static void Ride()
    {
        var fade = Scenes.Get<MeshRenderer>("FadeSphere").sharedMaterial;
        Engine.RunFrames(1);
        Show($"Ride: the sign reads \"{Scenes.Get<TextMesh>("WelcomeSign").text}\", the tutorial popup shows: {Scenes.Objects["TutorialPopup"].activeSelf}");
        Engine.RunFrames(65);
        Show($"Faded in: sphere alpha {fade.color.a}, sphere shows: {Scenes.Objects["FadeSphere"].activeSelf}; the user taps the popup (Btn1)");
        Scenes.Objects["TutorialPopup"].SendMessage("Btn1");
        Show($"Screen shows: {Scenes.Objects["GameScreen"].activeSelf}; the user taps btn_1");
        Scenes.Objects["GameScreen"].SendMessage("btn_1");
        RunUntil(() => Scenes.Objects["Menu"].activeSelf);
        Show($"Arrived at {Scenes.Objects["Player"].transform.position}; screen shows: {Scenes.Objects["GameScreen"].activeSelf}");
        Engine.RunFrames(1);
        var photo = Scenes.Get<SpriteRenderer>("Photo").sprite;
        Show("The menu's message:\n" + Scenes.Get<TextMesh>("MessageText").text);
        Show(photo == null ? "No photo" : $"Photo: {photo.texture.width}x{photo.texture.height}");
        RunUntil(() => Scenes.Objects["Cart"].activeSelf);
        Show($"Fell into the cart: player at {Scenes.Objects["Player"].transform.position}");
        RunUntil(() => Scenes.Objects.ContainsKey("EndPage"));
        Show($"The fade sphere reached alpha {fade.color.a}");
    }

    /// <summary>Runs frames until done; the cart enters each trigger zone that it reaches.</summary>
    static void RunUntil(Func<bool> done)
    {
        entered.Clear();
        for (int frame = 0; frame < 5000 && !done(); frame++)
        {
            Engine.RunFrames(1);
            if (!Scenes.Objects.TryGetValue("Cart", out var cart) || !cart.activeSelf) continue;
            foreach (var zone in new[] { "Trigger", "Balloon", "CloseAnimation", "Beach", "ExitLevel" })
            {
                if (entered.Contains(zone) || cart.transform.position.z < Scenes.Objects[zone].transform.position.z) continue;
                entered.Add(zone);
                Show($"The cart enters {zone}");
                Scenes.Objects[zone].SendMessage("OnTriggerEnter", cart.GetComponent<Collider>());
                var shown = new[] { "WelcomeSign", "DrinkStand", "FloatingBalloon", "Cart", "EndVrMode" }.Where(n => Scenes.Objects[n].activeSelf);
                Show($"Shown: {string.Join(", ", shown)}; player at {Scenes.Objects["Player"].transform.position}, balloon at {Scenes.Objects["FloatingBalloon"].transform.position}");
            }
        }
    }
}
