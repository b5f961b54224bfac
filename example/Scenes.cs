/*
 * Builds each scene's objects in code and records every created object by name in the shared
 * Objects map, which Program reads to drive the session. Register hands Engine one builder per
 * scene name. When Engine loads a scene it runs that builder, and each builder first clears
 * Objects so lookups only find objects of the current scene. Objects are created only through Obj
 * and Add, so each one sits both in the engine's scene and in the map. VrCode's fields are wired
 * to its panels, and the ride's behaviours are linked to each other and to trigger zones placed
 * along the z axis.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's scenes, built as the editor would have saved them: "VrCode", the ride and "End".
/// Objects holds the objects of the scene built last, by name.
/// </summary>
public static class Scenes
{
    public const string Ride = "Ride";
    /// <summary>
    /// Keyed by name, so a later object with the same name would replace the earlier entry; names
    /// are unique within each builder below.
    /// </summary>
    public static readonly Dictionary<string, GameObject> Objects = new();

    public static void Register()
    {
        Engine.RegisterScene("VrCode", BuildVrCode);
        Engine.RegisterScene(Ride, BuildRide);
        Engine.RegisterScene("End", () =>
        {
            Objects.Clear();
            Add<EndPage>("EndPage");
        });
    }

    /// <summary>
    /// Throws KeyNotFoundException for a name not in the current scene, and gives null when the
    /// object has no T.
    /// </summary>
    public static T Get<T>(string name) => Objects[name].GetComponent<T>();

    /// <summary>
    /// Position is set before parenting, and SetParent keeps world positions by default, so
    /// position is a world position, not one relative to the parent. Activity is set last. While a
    /// builder runs, Engine.Wake does nothing, and the loader wakes active behaviours once the
    /// build is done.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true, Vector3 position = default)
    {
        var obj = new GameObject(name);
        obj.transform.position = position;
        obj.transform.SetParent(parent?.transform);
        obj.SetActive(active);
        Objects[name] = obj;
        return obj;
    }

    /// <summary>
    /// Creates the named object and adds one T. Any component that T asks for through
    /// RequireComponent is added first.
    /// </summary>
    static T Add<T>(string name, GameObject parent = null, bool active = true, Vector3 position = default) where T : Component =>
        Obj(name, parent, active, position).AddComponent<T>();

    static void BuildVrCode()
    {
        // Cleared here because the engine destroys the old scene's objects, but this map is kept
        // apart from the engine's lists.
        Objects.Clear();
        var code = Add<VRCode>("Canvas");
        code.NextScene = Ride;
        // Only pnlCode starts active; the load, start and error panels start hidden.
        code.pnlCode = Obj("pnlCode");
        code.pnlLoad = Obj("pnlLoad", active: false);
        code.pnlStart = Obj("pnlStart", active: false);
        code.objError = Obj("objError", active: false);
        code.txtError = Add<Text>("txtError", code.objError);
        code.txtCode = Add<Text>("txtCode", code.pnlCode);
        code.inputField = Add<InputField>("inputField", code.pnlCode);
        // The same Text is both VRCode's txtCodeEntered and the field's textComponent, so setting
        // inputField.text also updates txtCodeEntered.
        code.txtCodeEntered = code.inputField.textComponent = Add<Text>("txtCodeEntered", code.inputField.gameObject);
        code.btnActivate = Obj("btnActivate", code.pnlCode);
        code.txtActive = Add<Text>("txtActive", code.btnActivate);
        // objtxtLoad and txtLoadingScene start hidden even though their parent panels are active.
        code.objtxtLoad = Obj("objtxtLoad", code.pnlCode, false);
        code.txtLoading = Add<Text>("txtLoading", code.pnlLoad);
        code.txtCardDesc = Add<Text>("txtCardDesc", code.pnlStart);
        code.btnstart = Obj("btnstart", code.pnlStart);
        code.txtStart = Add<Text>("txtStart", code.btnstart);
        code.txtLoadingScene = Obj("txtLoadingScene", code.pnlStart, false);
    }

    /// <summary>
    /// The tutorial; the trip to the location, whose menu shows the card and where the player falls
    /// into the cart; the cart's path past the trigger zones to the beach. ExitLevel is an exit button.
    /// </summary>
    static void BuildRide()
    {
        Objects.Clear();
        // The sphere starts hidden. InitLevel, ExitLevel and EndVrMode share this one object and
        // its material, whose alpha Program reads.
        var fadeSphere = Obj("FadeSphere", active: false);
        fadeSphere.AddComponent<MeshRenderer>().sharedMaterial = new Material();
        Add<InitLevel>("Level").FadeSphere = fadeSphere;
        // ExitLevel doubles as a zone at z 90 in Program.RunUntil, beyond the last ride point at z
        // 60.
        var exit = Add<ExitLevel>("ExitLevel", position: new Vector3(0, 0, 90));
        exit.FadeSphere = fadeSphere;
        exit.NextLevel = "End";
        var endVrMode = Add<EndVrMode>("EndVrMode", active: false);
        endVrMode.FadeSphere = fadeSphere;
        endVrMode.delay = 3;
        var sign = Add<TextMeshLocalizer>("WelcomeSign");
        (sign.en, sign.nl, sign.de) = ("Welcome to the ride", "Welkom bij de rit", "Willkommen zur Fahrt");

        var player = Obj("Player");
        // The cart starts hidden at z 30, the z of the first ride point. Its Collider is what
        // RunUntil passes to each zone.
        var cart = Obj("Cart", active: false, position: new Vector3(0, 0, 30));
        cart.AddComponent<Collider>();
        // Placed at world (0, 1, 30) and parented to the cart, so moving the cart moves it by the
        // same amount.
        var cameraHolder = Obj("CameraHolder", cart, position: new Vector3(0, 1, 30));
        var cartScript = cart.AddComponent<Cart>();
        (cartScript.CameraHolder, cartScript.Player) = (cameraHolder.transform, player.transform);

        var popup = Add<Popup>("TutorialPopup", active: false);
        var screen = Add<GameScreen>("GameScreen");
        // Menu starts hidden, and MessageText, Photo and Fall are its children, so they stay
        // inactive with it until it is shown.
        var menu = Obj("Menu", active: false);
        var message = menu.AddComponent<Message>();
        message.message = Add<TextMesh>("MessageText", menu);
        message.photoRenderer = Add<SpriteRenderer>("Photo", menu);
        var ride = Add<Game>("RideGame", active: false);
        ride.pathRoot = Obj("RidePath").transform;
        ride.Cam = cart;
        ride.speed = 10;
        // R1..R4 sit at z 30, 40, 50 and 60 (20 + 10 * i) under RidePath.
        for (int i = 1; i <= 4; i++) Obj("R" + i, ride.pathRoot.gameObject, position: new Vector3(0, 0, 20 + 10 * i));
        var fall = Add<Fall>("Fall", menu);
        (fall.Cart, fall.CameraHolder, fall.Player) = (cart, cameraHolder.transform, player.transform);
        (fall.DisableObjects, fall.EnableObjects) = (new[] { menu }, new[] { ride.gameObject });
        // A single location. Its button is a child of GameScreen, so hiding the screen hides btn_1
        // too.
        screen.locations = new[]
        {
            new Location
            {
                button = Obj("btn_1", screen.gameObject),
                pathRoot = Obj("LocationPath"),
                Menu = menu,
                animator = Add<Animator>("LocationSign"),
            },
        };
        // P1..P3 sit at z 10, 20 and 30 under LocationPath, so the location path ends at the
        // cart's starting z of 30.
        for (int i = 1; i <= 3; i++) Obj("P" + i, screen.locations[0].pathRoot, position: new Vector3(0, 0, 10 * i));
        var manager = Add<ScreenManager>("ScreenManager");
        (manager.screens, manager.tutorialPopup, manager.player) = (new[] { screen }, popup, player);
        Add<StartGame>("StartGame");

        // The zones below are handed objects in path order. Trigger (z 35) gets the drink stand to
        // enable and the sign to disable, and Balloon (45) swaps the stand for the balloon.
        // CloseAnimation (55) gets the gate's animator, and Beach (60) swaps the balloon for
        // EndVrMode.
        var drink = Add<OfferDrink>("DrinkStand", active: false);
        drink.animator = Add<Animator>("Waiter", drink.gameObject);
        // The balloon is placed 5 units to the side of the path, at the z of the Balloon zone.
        var balloon = Add<FloatingBalloon>("FloatingBalloon", active: false, position: new Vector3(5, 0, 45));
        var trigger = Add<Trigger>("Trigger", position: new Vector3(0, 0, 35));
        (trigger.enableObjects, trigger.disableObjects) = (new[] { drink.gameObject }, new[] { sign.gameObject });
        var balloonZone = Add<Balloon>("Balloon", position: new Vector3(0, 0, 45));
        (balloonZone.enableObjects, balloonZone.disableObjects, balloonZone.Player) = (new[] { balloon.gameObject }, new[] { drink.gameObject }, player.transform);
        Add<CloseAnimation>("CloseAnimation", position: new Vector3(0, 0, 55)).animator = Add<Animator>("Gate");
        // Beach is at z 60, the same as R4, so RunUntil fires it only if the cart gets all the way
        // to the path's end.
        var beach = Add<Beach>("Beach", position: new Vector3(0, 0, 60));
        (beach.enableObjects, beach.disableObjects, beach.Player) = (new[] { endVrMode.gameObject }, new[] { balloon.gameObject }, player.transform);
    }
}
