/*
 * Plays the Ride scene and the End page through messages, frame stepping and the engine's log, and
 * checks what each script visibly does. The Cart property gives the cart's collider, which the
 * trigger tests pass to OnTriggerEnter, while colliders on freshly made objects show that other
 * colliders are ignored. Frame counts stand for time: RunUntil steps until a condition holds and
 * fails after its limit, and fixed RunFrames counts check that a delay has not ended yet. Where
 * the scene picks its text by device language, the culture is set before Open.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Host;

public class RideTests
{
    static Collider Cart => Obj("Cart").GetComponent<Collider>();

    [Fact]
    public void TutorialShowsAtTheFirstFrameAndBtn1ShowsTheFirstScreen()
    {
        Open(Scenes.Ride);
        Assert.True(Shown("TutorialPopup"));
        // Btn2 closes the tutorial without showing the game screen, and ShowTutorial reopens it so
        // Btn1 can be tried in the same scene.
        Obj("TutorialPopup").SendMessage("Btn2");
        Assert.False(Shown("TutorialPopup"));
        Assert.False(Shown("GameScreen"));
        Obj("ScreenManager").SendMessage("ShowTutorial");
        Obj("TutorialPopup").SendMessage("Btn1");
        Assert.False(Shown("TutorialPopup"));
        Assert.True(Shown("GameScreen"));
    }

    [Fact]
    public void Btn1TravelsAlongTheLocationPathAndShowsItsMenuOnArrival()
    {
        Open(Scenes.Ride);
        Obj("TutorialPopup").SendMessage("Btn1");
        // The log is captured around the click itself, so the sign animation must start within
        // btn_1's handler and not on a later frame.
        var log = Log(() => Obj("GameScreen").SendMessage("btn_1"));
        Assert.Contains("LocationSign animation plays Widrawl", log);
        Assert.False(Shown("btn_1"));
        // Arrival is detected by the menu appearing. The player must then sit exactly on P3, the
        // last of the P1 to P3 points the gizmo test lists for this path.
        RunUntil(() => Shown("Menu"));
        Assert.Equal(Obj("P3").transform.position, Obj("Player").transform.position);
        Assert.False(Shown("GameScreen"));
    }

    [Fact]
    public void GameMovesItsCamToTheLastPointOfItsPath()
    {
        Open(Scenes.Ride);
        // RideGame hides itself within a frame of being activated, yet the cart must still end
        // exactly on R4, the last of its four points.
        Obj("RideGame").SetActive(true);
        Engine.RunFrames(1);
        Assert.False(Shown("RideGame"));
        RunUntil(() => Obj("Cart").transform.position.Equals(Obj("R4").transform.position));
    }

    [Fact]
    public void GizmosDrawThePathsOnlyInTheEditor()
    {
        // Loading without a frame step and turning Playing off mimic the editor. The gizmo calls
        // log each path point's position, which is how the test sees what was drawn.
        SceneManager.LoadScene(Scenes.Ride);
        Engine.Playing = false;
        var game = Log(() => Obj("RideGame").SendMessage("OnDrawGizmos"));
        var screen = Log(() => Obj("GameScreen").SendMessage("OnDrawGizmos"));
        foreach (var point in new[] { "R1", "R2", "R3", "R4" }) Assert.Contains(Obj(point).transform.position.ToString(), game);
        foreach (var point in new[] { "P1", "P2", "P3" }) Assert.Contains(Obj(point).transform.position.ToString(), screen);
        // Playing is turned back on before the last check, so later tests run in play mode and the
        // screen's gizmos must stay silent.
        Engine.Playing = true;
        Assert.Empty(Log(() => Obj("GameScreen").SendMessage("OnDrawGizmos")));
    }

    [Fact]
    public void CartTriggersSwitchObjectsAndOthersDoNothing()
    {
        Open(Scenes.Ride);
        // A collider on a new object must not switch anything; only the cart's collider counts.
        Obj("Trigger").SendMessage("OnTriggerEnter", new GameObject("Boat").AddComponent<Collider>());
        Assert.False(Shown("DrinkStand"));
        Obj("Trigger").SendMessage("OnTriggerEnter", Cart);
        Assert.True(Shown("DrinkStand"));
        Assert.False(Shown("WelcomeSign"));
        Obj("Balloon").SendMessage("OnTriggerEnter", Cart);
        Assert.True(Shown("FloatingBalloon"));
        Assert.False(Shown("DrinkStand"));
        Assert.Contains("Gate animation plays Widrawl", Log(() => Obj("CloseAnimation").SendMessage("OnTriggerEnter", Cart)));

        // Once the cart is active, the Beach trigger stops it carrying the player: moving the cart
        // afterwards leaves the player in place, the cart hides and EndVrMode shows.
        Obj("Cart").SetActive(true);
        var place = Obj("Player").transform.position;
        Obj("Beach").SendMessage("OnTriggerEnter", Cart);
        Obj("Cart").transform.position = new Vector3(9, 9, 9);
        Assert.Equal(place, Obj("Player").transform.position);
        Assert.False(Shown("Cart"));
        Assert.True(Shown("EndVrMode"));
    }

    [Fact]
    public void FallTakesThePlayerToTheCartWhichCarriesItAndDrinksAreOffered()
    {
        Open(Scenes.Ride);
        Obj("Menu").SetActive(true);
        // 115 frames fall short of the fall's delay, so the cart is still hidden, and it must then
        // appear within the next 10 frames.
        Engine.RunFrames(115);
        Assert.False(Shown("Cart"));
        RunUntil(() => Shown("Cart"), 10);
        Assert.Equal(Obj("CameraHolder").transform.position, Obj("Player").transform.position);
        Assert.False(Shown("Menu"));
        Assert.True(Shown("RideGame"));

        Open(Scenes.Ride);
        Obj("Cart").SetActive(true);
        // With the cart visible, moving it to z 40 must put the player at (0, 0, 10), not on the
        // cart's own position.
        Obj("Cart").transform.position = new Vector3(0, 0, 40);
        Assert.Equal(new Vector3(0, 0, 10), Obj("Player").transform.position);

        // The loop runs twice to show that the waiter offers a drink each time the stand is shown,
        // not only the first time.
        for (int i = 0; i < 2; i++)
        {
            Assert.Contains("Waiter animation trigger OfferDrink", Log(() => Obj("DrinkStand").SetActive(true)));
            Obj("DrinkStand").SetActive(false);
        }
    }

    [Fact]
    public void LevelFadesInAndExitsFadeOutToTheNextLevel()
    {
        Open(Scenes.Ride);
        var fade = Obj("FadeSphere").GetComponent<MeshRenderer>().sharedMaterial;
        // The fade starts nearly opaque and must reach alpha 0 by the time the sphere hides.
        Assert.InRange(fade.color.a, 0.9f, 1f);
        RunUntil(() => !Shown("FadeSphere"));
        Assert.Equal(0, fade.color.a);

        // A collider on an object named "Cart 2" must not start the exit; 70 frames later the
        // sphere is still hidden.
        Obj("ExitLevel").SendMessage("OnTriggerEnter", new GameObject("Cart 2").AddComponent<Collider>());
        Engine.RunFrames(70);
        Assert.False(Shown("FadeSphere"));
        Obj("ExitLevel").SendMessage("OnTriggerEnter", Cart);
        // Only the cart's collider fades out to full opacity and loads End.
        Assert.Contains("Scene loaded: End", Log(() => RunUntil(() => Shown("EndPage"))));
        Assert.Equal(1, fade.color.a);

        Open(Scenes.Ride);
        // BeginExit alone also reaches the end page, without any trigger.
        Obj("ExitLevel").SendMessage("BeginExit");
        RunUntil(() => Shown("EndPage"));
    }

    [Fact]
    public void EndVrModeFadesOutAfterItsDelayAndLoadsTheEndOnce()
    {
        Open(Scenes.Ride);
        Obj("EndVrMode").SetActive(true);
        // After 170 frames EndVrMode has not started its fade yet, since the sphere is still
        // hidden.
        Engine.RunFrames(170);
        var fade = Obj("FadeSphere").GetComponent<MeshRenderer>().sharedMaterial;
        Assert.False(Shown("FadeSphere"));
        var log = Log(() => RunUntil(() => Shown("EndPage")));
        // Splitting on the load line and dropping the first piece leaves one piece per load, so
        // exactly one load of End is allowed.
        Assert.Single(log.Split("Scene loaded: End")[1..]);
        Assert.Equal(1, fade.color.a);
    }

    [Fact]
    public void FloatingBalloonRisesByATenthOfItsSpeedPerSecondOnAverage()
    {
        Open(Scenes.Ride);
        Obj("FloatingBalloon").SetActive(true);
        var start = Obj("FloatingBalloon").transform.position.y;
        // round(2π·60) = 377 frames, and the rise over them must land between 3.0 and 3.3 units,
        // which the test name ties to an average of a tenth of the speed per second.
        Engine.RunFrames((int)Math.Round(2 * Math.PI * 60));
        Assert.InRange(Obj("FloatingBalloon").transform.position.y - start, 3.0f, 3.3f);
    }

    /// <summary>
    /// fr-FR expects the nl-NL text, so a language outside the other rows gets the Dutch text.
    /// </summary>
    [Theory]
    [InlineData("de-DE", "Willkommen zur Fahrt")]
    [InlineData("en-GB", "Welcome to the ride")]
    [InlineData("nl-NL", "Welkom bij de rit")]
    [InlineData("fr-FR", "Welkom bij de rit")]
    public void TextMeshShowsTheTextOfTheDeviceLanguage(string language, string text)
    {
        CultureInfo.CurrentUICulture = new CultureInfo(language);
        Open(Scenes.Ride);
        Assert.Equal(text, Scenes.Get<TextMesh>("WelcomeSign").text);
    }

    [Fact]
    public void EndPageOpensTheAppLinkThenTheWebPageUnlessTheAppPausedAndRestarts()
    {
        Open("End");
        var log = Log(() =>
        {
            // Without a pause after OpenFacebook, the app link opens first and the web page
            // follows within 61 frames.
            Obj("EndPage").SendMessage("OnApplicationPause", false);
            Obj("EndPage").SendMessage("OpenFacebook");
            Engine.RunFrames(61);
        });
        Assert.Contains("Opened URL: fb://page/", log);
        Assert.Contains("Opened URL: https://www.facebook.com/", log);
        log = Log(() =>
        {
            // A pause right after the app link cancels the web page, so no https URL is opened in
            // those 61 frames.
            Obj("EndPage").SendMessage("OpenFacebook");
            Obj("EndPage").SendMessage("OnApplicationPause", true);
            Engine.RunFrames(61);
        });
        Assert.DoesNotContain("https://", log);
        // Restart must send the player back to the VrCode scene.
        Assert.Contains("Scene loaded: VrCode", Log(() => Obj("EndPage").SendMessage("Restart")));
    }
}
