/*
 * Drives one scripted session against the stub engine and prints each step: it registers the
 * scenes, previews the ride's paths outside play mode, then goes through the code screen, the
 * ride, the end page and a second ride that is left early. CodeScreen, Ride and RunUntil all read
 * and poke objects through the Scenes.Objects map. Each scene load refills that map, so a name
 * only resolves while its scene is the one built last. User actions are SendMessage calls into
 * behaviours, and Engine.RunFrames advances time between them. RunUntil stands in for physics by
 * firing trigger zones from the cart's z position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Scenes;

/// <summary>
/// The start: does the host's part (scenes, frames, and the cart's entering of trigger zones) and
/// plays the user. Lines starting with "> " tell what the user sees.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Register();
        Show("Editor preview of the ride's paths:");
        // Written as Scenes.Ride because inside Program the bare name Ride means the Ride method.
        // No frame is running, so the scene is built at once. The two preview messages below
        // therefore arrive before any RunFrames call, while Application.isPlaying is still false.
        SceneManager.LoadScene(Scenes.Ride);
        // RideGame is built inactive, yet the stub's SendMessage still delivers the call, since it
        // does not check whether the object is active.
        Objects["RideGame"].SendMessage("OnDrawGizmos");
        Objects["GameScreen"].SendMessage("OnDrawGizmos");

        // Loading VrCode destroys the ride's objects. The single frame after it gives the code
        // screen's behaviours their first Start and Update before the panels are read.
        SceneManager.LoadScene("VrCode");
        Engine.RunFrames(1);
        // Ends the run if no card gets activated; with no argument, typed is null, and this
        // happens whenever the code panel is showing.
        if (!CodeScreen(args.FirstOrDefault())) return;
        Ride();
        Show("End page: the user taps the Facebook button");
        Objects["EndPage"].SendMessage("OpenFacebook");
        // 61 frames is just over a second of game time (61 / 60 ≈ 1.02 s) at the stub's fixed 1/60
        // s step before the restart tap.
        Engine.RunFrames(61);
        Show("The user taps Restart");
        Objects["EndPage"].SendMessage("Restart");
        Engine.RunFrames(1);
        // No code is passed here. If the start panel shows a stored card, CodeScreen goes back and
        // replays it; if only the code panel shows, null makes it return false and the run stops.
        if (!CodeScreen(null)) return;
        Engine.RunFrames(1);
        Show($"Ride again: the tutorial popup shows: {Objects["TutorialPopup"].activeSelf}; the user closes it (Btn2)");
        Objects["TutorialPopup"].SendMessage("Btn2");
        Show($"Popup shows: {Objects["TutorialPopup"].activeSelf}, screen shows: {Objects["GameScreen"].activeSelf}; the user taps exit");
        // After the exit tap, RunUntil waits for the End scene, whose builder is the only one that
        // adds EndPage.
        Objects["ExitLevel"].SendMessage("BeginExit");
        RunUntil(() => Objects.ContainsKey("EndPage"));
        Show("Back on the end page");
    }

    static void Show(string text) => Console.WriteLine("> " + text);

    /// <summary>
    /// Every button handler is a method found by name on Canvas's behaviours, so a click is a
    /// SendMessage to Canvas.
    /// </summary>
    static void Click(string button) => Objects["Canvas"].SendMessage(button);

    /// <summary>Activates the typed code when the code panel shows, then starts the ride.</summary>
    static bool CodeScreen(string typed)
    {
        // The VRCode behaviour on Canvas holds every panel and text read below.
        var code = Get<VRCode>("Canvas");
        Show($"Code screen: \"{code.txtCode.text}\", button \"{code.txtActive.text}\"");
        if (code.pnlStart.activeSelf)
        {
            Show($"A card is stored ({PlayerPrefs.GetString("vrcode")}): the start panel shows \"{code.txtCardDesc.text}\"");
            // A differing code clears the stored card. Only the typed code is lower-cased: typing
            // ABC matches a stored abc but not a stored ABC.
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
        // Reached whenever the code panel is showing, whether it was showing from the start or
        // after the branch above. A null code cannot be typed, so the method reports failure.
        if (code.pnlCode.activeSelf)
        {
            if (typed == null)
            {
                Show("Give a card code as the argument to activate it.");
                return false;
            }
            // onTextChanged receives the typed text as its single argument, through Engine.Call's
            // one-parameter path.
            Objects["Canvas"].SendMessage("onTextChanged", typed);
            Show($"Typed {typed}: the field reads {code.txtCodeEntered.text}; the user taps \"{code.txtActive.text}\"");
            Click("btnActiveClick");
            // Two frames are given because coroutine steps in the stub engine resume no earlier
            // than the frame after they yield, while WWW fetches finish inside their constructor.
            Engine.RunFrames(2);
            if (code.objError.activeSelf) Show("Error: " + code.txtError.text);
            // Success is judged only by the start panel showing; an error text is printed but does
            // not by itself end the run.
            if (!code.pnlStart.activeSelf) return false;
            Show($"Activated: the start panel shows \"{code.txtCardDesc.text}\", button \"{code.txtStart.text}\"");
        }
        // A scene load requested here, outside a frame, either happens at once or, when
        // asynchronous, waits for the end of the next frame, which RunFrames(1) supplies.
        Click("btnStartClick");
        Click("ActivateScene");
        Engine.RunFrames(1);
        return true;
    }

    static void Ride()
    {
        // Fetched before the ride so the alpha can still be read after the End scene has cleared
        // Scenes.Objects.
        var fade = Get<MeshRenderer>("FadeSphere").sharedMaterial;
        Engine.RunFrames(1);
        Show($"Ride: the sign reads \"{Get<TextMesh>("WelcomeSign").text}\", the tutorial popup shows: {Objects["TutorialPopup"].activeSelf}");
        // 65 frames is about 1.08 s of game time (65 / 60) at the fixed 1/60 s step.
        Engine.RunFrames(65);
        Show($"Faded in: sphere alpha {fade.color.a}, sphere shows: {Objects["FadeSphere"].activeSelf}; the user taps the popup (Btn1)");
        Objects["TutorialPopup"].SendMessage("Btn1");
        Show($"Screen shows: {Objects["GameScreen"].activeSelf}; the user taps btn_1");
        Objects["GameScreen"].SendMessage("btn_1");
        // Waits for the location's menu, which Scenes wires as the Menu of the single location
        // behind btn_1.
        RunUntil(() => Objects["Menu"].activeSelf);
        Show($"Arrived at {Objects["Player"].transform.position}; screen shows: {Objects["GameScreen"].activeSelf}");
        Engine.RunFrames(1);
        var photo = Get<SpriteRenderer>("Photo").sprite;
        Show("The menu's message:\n" + Get<TextMesh>("MessageText").text);
        // A null sprite means no photo; otherwise only the decoded size is printed.
        Show(photo == null ? "No photo" : $"Photo: {photo.texture.width}x{photo.texture.height}");
        // The cart is built inactive and is one of the objects handed to Fall, so it showing marks
        // the fall into the cart.
        RunUntil(() => Objects["Cart"].activeSelf);
        Show($"Fell into the cart: player at {Objects["Player"].transform.position}");
        // Runs until the End scene is built; meanwhile RunUntil fires each trigger zone that the
        // cart reaches.
        RunUntil(() => Objects.ContainsKey("EndPage"));
        Show($"The fade sphere reached alpha {fade.color.a}");
    }

    /// <summary>Runs frames until done; the cart enters each trigger zone that it reaches.</summary>
    static void RunUntil(Func<bool> done)
    {
        // A fresh set on each call, so a zone fires at most once within one wait but can fire
        // again in a later call.
        var entered = new HashSet<string>();
        // Gives up after 5000 frames, about 83 s of game time (5000 / 60), without reporting
        // whether done was reached.
        for (int frame = 0; frame < 5000 && !done(); frame++)
        {
            Engine.RunFrames(1);
            // TryGetValue is used because after the End scene loads, the map holds no Cart. An
            // inactive cart fires no zones.
            if (!Objects.TryGetValue("Cart", out var cart) || !cart.activeSelf) continue;
            // Listed in increasing z (35, 45, 55, 60, 90 in Scenes), so zones crossed within one
            // frame fire in path order.
            foreach (var zone in new[] { "Trigger", "Balloon", "CloseAnimation", "Beach", "ExitLevel" })
            {
                // A zone counts as reached once the cart's z is at least the zone's z, and x and y
                // are ignored. For example, the cart starting at z 30 reaches Trigger at z 35
                // after moving 5 units.
                if (entered.Contains(zone) || cart.transform.position.z < Objects[zone].transform.position.z) continue;
                entered.Add(zone);
                Show($"The cart enters {zone}");
                // Passes the cart's Collider, in the way a physics trigger hands OnTriggerEnter
                // the other collider.
                Objects[zone].SendMessage("OnTriggerEnter", cart.GetComponent<Collider>());
                var shown = new[] { "WelcomeSign", "DrinkStand", "FloatingBalloon", "Cart", "EndVrMode" }.Where(n => Objects[n].activeSelf);
                Show($"Shown: {string.Join(", ", shown)}; player at {Objects["Player"].transform.position}, balloon at {Objects["FloatingBalloon"].transform.position}");
            }
        }
    }
}
