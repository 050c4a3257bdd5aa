// A truck stage (Etape_<route>_<stage>, routes 1-4) built the way its scene holds it: the NGUI
// screens Computations, ObjectCar and EventManager look up, the buttons the scene aims at
// "TempTarget", the truck, the route end, the road and the following camera; after the kept objects
// of the first scene. Also the traffic a stage may hold (AI cars, a traffic light).
using System;
using System.Threading;
using UnityEngine;
using Xunit;
using static Scenes;

public class StageScene
{
    /// <summary>
    /// Indexed by route - 1 for the Computations range, so only routes 1 to 4 have an entry.
    /// </summary>
    static readonly Gamme[] Ranges = { Gamme.Transport, Gamme.Livraison, Gamme.Construction, Gamme.ConstructionLourde };
    /// <summary>
    /// Path prefix, under Panel, of the alert widgets that EventManager and its helpers sit among.
    /// </summary>
    public const string Alerts = "InGameUI/MessageEvent/";

    /// <summary>
    /// Panel is the NGUI panel that every screen path below resolves from; OptiRoll is the in-game
    /// button wired to the truck.
    /// </summary>
    public readonly GameObject Panel, OptiRoll;
    public readonly Computations Computations;
    public readonly ObjectCar Truck;
    public readonly Rigidbody Body;
    public readonly UISlider Slider;
    public readonly Camera Camera;
    public readonly BoxCollider Road;

    /// <summary>The kept objects, then the stage (not yet awake); a later load of the stage builds
    /// it again.</summary>
    public static StageScene Load(int route, int stage, float length = 200)
    {
        // The kept objects come first. The builder then rebuilds the stage with the same route,
        // stage and length whenever the scene named by the rates store is loaded.
        GameTest.KeptObjects();
        Host.SceneBuilder = name => { if (name == rates.ConcatParcoursEtapes()) new StageScene(route, stage, length); };
        // The first build happens here at once; the builder only serves later loads.
        return new StageScene(route, stage, length);
    }

    StageScene(int route, int stage, float length)
    {
        // Sets the rates store's current route and stage, which Begin reads to decide on the
        // tutorial.
        rates.currentParcours = route;
        rates.currentEtape = stage;
        // TempTarget receives every screen button's message wired below.
        GameObject temp = Child(null, "TempTarget");
        Panel = Node(Child(null, "UI Root (2D)"), "Camera/Anchor/Panel");
        // Node creates each missing segment of a path, so these calls only build hierarchy; Put
        // does the same and then adds its component at the last segment.
        foreach (string n in "Consumption Livraison Gravas Smileys".Split(' ')) Node("TutoScreen/Bandeau/" + n);
        Put<UITexture>("TutoScreen/background", "StartScreen/Picture", "ResultsScreen/trucks", "ResultScreenFailed/trucks/construction");
        Put<UILocalize>("StartScreen/DescrptionText", "StartScreen/DescrptionTitle", "StartScreen/Titre/Texte", "StartScreen/TruckName");
        Put<UILabel>("InGameUI/Bandeau/Consumption/ConsumptionNum", "InGameUI/Bandeau/Speed/SpeedNum", "InGameUI/Bandeau/Gravas/Num",
            "InGameUI/Bandeau/Livraison/Num", "InGameUI/Bandeau/RemainingKm/RemainingKmNum", "ResultsScreen/Score/ScoreText",
            "Popups/Pseudo/input/texte", Alerts + "AlertesVit/AlerteVitesseLabel");
        Put<UISprite>("InGameUI/Bandeau/Smileys/SmileyRouge", "InGameUI/Bandeau/Smileys/SmileyVert");
        foreach (string n in "Conso Colis Gravas Speed Time Position".Split(' '))
        {
            Put<UILabel>("ResultsScreen/Results/" + n + "/Text", "ResultsScreen/Results/" + n + "/Goal");
            Node("ResultsScreen/Results/" + n + "/GoalTitle");
        }
        for (int i = 1; i <= 5; i++) Put<UILabel>("Popups/Classement/score/Score" + i);
        for (int i = 1; i <= 3; i++) Put<UISprite>("ResultsScreen/Stars/Star" + i, "ResultsScreen/Stars/Star" + i + "Empty");
        foreach (string n in "Crash Feu Speed Stop Gravas ChocVoiture".Split(' ')) Node("ResultScreenFailed/Failure" + n);
        foreach (string n in "picto texte pictoOff texteOff".Split(' ')) Node("OptionsScreen/Sound/" + n);
        foreach (string n in new[] { "ResultsScreen/ButtonDefier", "ResultScreenFailed/TimeFailed", "Popups/Classement/Spinner" }) Node(n);

        foreach (string n in "FeuRouge FeuVert FeuOrange Traffic Delivery Stop".Split(' ')) Node(Alerts + "AlertesBig/Alerte" + n);
        foreach (string n in "Crash Gravat Feu Speed Stop Livraison".Split(' ')) Node(Alerts + "BadGoodPoints/" + n + "Failure");
        foreach (string n in "Feu Stop Livraison".Split(' ')) Node(Alerts + "BadGoodPoints/" + n + "Success");
        Put<UIAnchor>(Alerts + "AlertesLittle/FondAlertes", Alerts + "AlertesLittle/AlerteDanger", Alerts + "AlertesVit/AlerteVitesse", Alerts + "AlertesVit/AlerteVitesseLabel");
        Put<EventChrono>(Alerts + "AlertesLittle", Alerts + "BadGoodPoints");
        Put<EventProgressBar>(Alerts + "AlertesBig");
        // Put returns components in path order, so index 1 is the in-game slider, not the alert
        // progress bar.
        Slider = Put<UISlider>(Alerts + "AlertesBig/AlerteProgressBar", "InGameUI/Slider")[1];
        Node(Alerts + "SpinnerLivraison");
        Put<EventManager>("InGameUI/MessageEvent");

        // Each entry is "path:method": before the colon is the button, and after it is the
        // function that its UIButtonMessage sends to TempTarget.
        foreach (string b in new[] { "TutoScreen/ButtonOK:OnClickTutoScreen", "StartScreen/ButtonStart:OnClickStartScreen",
            "InGameUI/Options:OnClickOptions", "OptionsScreen/Sound:OnClickSound", "OptionsScreen/Continue:OnClickContinue",
            "ResultsScreen/ButtonNext:onClickNextLevel", "ResultsScreen/ButtonMenu:onClickReturnMenu",
            "ResultsScreen/ButtonParcours:onClickReturnParcours", "ResultsScreen/ButtonEnd:OnClickEndScreen",
            "ResultsScreen/ButtonRetry:OnClickTryAgain", "ResultsScreen/Score/ButtonClassement:OnClickClassement",
            "ResultsScreen/Score/BoutonPartager:OnClickShare", "ResultsScreen/Score/BoutonPartagerFB:OnClickShareFB",
            "Popups/Pseudo/ButtonOK:OnClickShareServer", "Popups/Pseudo/ButtonFB:OnClickConnectFB" })
            Message(Node(b.Split(':')[0]), temp, b.Split(':')[1]);
        // These screens and popups start inactive, which leaves the tutorial screen as the one
        // shown at first.
        foreach (string n in "StartScreen InGameUI OptionsScreen ResultsScreen ResultScreenFailed Popups/BoxColliderDesactivator Popups/Pseudo Popups/Classement Popups/ScoreNom Popups/ScorePartager Popups/AlerteClassement".Split(' '))
            Node(n).SetActive(false);
        // Handled apart because the name holds a space and cannot sit in the space-split list.
        Node("Popups/Erreur internet").SetActive(false);

        GameObject truck = Child(null, "Truck");
        truck.tag = "truck_main";
        Body = truck.AddComponent<Rigidbody>();
        Truck = truck.AddComponent<ObjectCar>();
        // Eight wheel children: front and rear axles, right and left sides, two wheels each.
        foreach (string axle in new[] { "avt", "arr" })
            foreach (string side in new[] { "droite", "gauche" })
                foreach (string n in new[] { "", "_2" }) Child(truck, "truck_roue_" + axle + "_" + side + n);
        Set(Truck, "_numFrontWheels", 8);
        GameObject ray = Child(truck, "rayTransform");
        ray.transform.localRotation = Quaternion.Euler(0, -90, 0); // its right side looks ahead
        Set(Truck, "_rayTransform", ray.transform);
        // The body sprite sits on a nested path built under the truck itself, not under Panel.
        Node(truck, "truck_main/SpriteTruckMainCarrosserie").AddComponent<UISprite>();
        // A point 20 units behind the truck.
        Child(truck, "UnspawnPoint").transform.localPosition = new Vector3(0, 0, -20);
        Child(truck, "Engine").AddComponent<AudioSource>();

        OptiRoll = Node("InGameUI/OptiRoll");
        OptiRoll.tag = "OptiRollButton";
        OptiRoll.AddComponent<UISprite>();
        OptiRoll.AddComponent<UIButtonColor>();
        // Clicking OptiRoll sends OnOptirollClick to the truck; its blinking starts disabled.
        Message(OptiRoll, truck, "OnOptirollClick");
        OptiRoll.AddComponent<UIBoutonClignote>().enabled = false;

        // The route end sits length units along z, 200 by default.
        Child(Child(null, "Parcours"), "End").transform.position = new Vector3(0, 0, length);
        GameObject road = Child(null, "Road");
        road.layer = 10;
        Road = road.AddComponent<BoxCollider>();
        // The traffic removal point is at z 1000 and the spawn point at z 150.
        Child(null, "trafficUnspawnPoint").transform.position = new Vector3(0, 0, 1000);
        Child(null, "SpawnPoint").transform.position = new Vector3(0, 0, 150);
        GameObject camera = Child(null, "MainCamera");
        camera.tag = "MainCamera";
        Camera = camera.AddComponent<Camera>();
        // The camera follows 10 units up and 10 units behind.
        camera.AddComponent<Camera_suivie_plan>().Offset = new Vector3(0, 10, -10);

        // The gravas object is registered with the host under its name and handed to Computations
        // as _gravas.
        GameObject gravas = new GameObject("Gravas");
        gravas.AddComponent<GravasBehavior>();
        gravas.AddComponent<MeshRenderer>();
        Host.Register("Gravas", gravas);
        Computations = Add<Computations>(null, "Computations");
        // OptiRoll is offered only on route 1. The gravas count is 12 on route 3, 6 on route 4 and
        // 0 otherwise.
        Computations.isOptiRollAvailable = route == 1;
        Set(Computations, "_gamme", Ranges[route - 1]);
        Set(Computations, "_gravas", gravas);
        Set(Computations, "_nbGravas", route == 3 ? 12 : route == 4 ? 6 : 0);
        Set(Computations, "_deliveryTimeMax", 3f);
    }

    /// <summary>
    /// A missing path throws a NullReferenceException instead of returning null.
    /// </summary>
    public GameObject this[string path] { get { return Panel.transform.Find(path).gameObject; } }
    public string Text(string path) { return this[path].GetComponent<UILabel>().text; }
    /// <summary>
    /// Uses activeInHierarchy, so a node under an inactive screen counts as hidden.
    /// </summary>
    public bool Shown(string path) { return this[path].activeInHierarchy; }
    /// <summary>
    /// Sends OnClick to the node, which reaches the UIButtonMessage wired to it above.
    /// </summary>
    public void Click(string path) { this[path].SendMessage("OnClick"); }

    /// <summary>Wakes the stage and clicks through its tutorial (stage 1) and start screens.</summary>
    public void Begin()
    {
        // One step wakes the stage before its screens take clicks; the tutorial button exists in
        // the flow only on stage 1.
        Host.Step();
        if (rates.currentEtape == 1) Click("TutoScreen/ButtonOK");
        Click("StartScreen/ButtonStart");
    }

    /// <summary>Rolls the truck at 72 km/h until the result screen shows.</summary>
    public void Finish()
    {
        // 20 m/s along z is 72 km/h.
        Body.velocity = new Vector3(0, 0, 20);
        Until(() => Shown("ResultsScreen"));
    }

    /// <summary>Steps frames (sleeping between them while waiting on the network) until done.</summary>
    public static void Until(Func<bool> done, int sleep = 0)
    {
        // Runs at most 1000 frames, sleeping the given milliseconds between them (0 by default).
        for (int i = 0; i < 1000 && !done(); i++) { Host.Step(); Thread.Sleep(sleep); }
        // Fails the test if the condition still does not hold after the frame budget.
        Assert.True(done());
    }

    /// <summary>An AI car (kind: _isStopAndGoIA, _isFollowing or _isOppositeWay) with its wheels, its
    /// body on the car layer (12) and its ray just ahead of it.</summary>
    public static ObjectCar Car(string kind, float x, float z, float yaw = 0)
    {
        // kind serves both as the object's name and as the ObjectCar flag field set to true.
        GameObject go = Child(null, kind);
        go.transform.position = new Vector3(x, 0, z);
        go.transform.rotation = Quaternion.Euler(0, yaw, 0);
        go.AddComponent<Rigidbody>();
        GameObject body = Child(go, "Body");
        body.layer = 12;
        // The 4-long box reaches 2 units ahead of the centre, so the ray at 2.5 sits just past its
        // front.
        body.AddComponent<BoxCollider>().size = new Vector3(2, 2, 4);
        foreach (string n in "FL FR RL RR".Split(' ')) Child(go, "Wheel" + n);
        GameObject ray = Child(go, "ray");
        ray.transform.localPosition = new Vector3(0, 0, 2.5f);
        ObjectCar car = go.AddComponent<ObjectCar>();
        car._isIA = true;
        Set(car, kind, true);
        Set(car, "_rayTransform", ray.transform);
        return car;
    }

    /// <summary>A traffic light: the "Before Feu" trigger box and its three lamps, green on.</summary>
    public static LightSwitcher TrafficLight(float x, float z)
    {
        GameObject feu = Child(null, "Feu");
        feu.transform.position = new Vector3(x, 0, z);
        // The trigger is a child box named "Before Feu" at the light's position.
        Child(feu, "Before Feu").AddComponent<BoxCollider>();
        GameObject target = Child(feu, "Target");
        LightSwitcher light = feu.AddComponent<LightSwitcher>();
        light.greenLight = Child(target, "feu-tricolore_vert_perspective");
        light.orangeLight = Child(target, "feu-tricolore_orange_perspective", false);
        light.redLight = Child(target, "feu-tricolore_rouge_perspective", false);
        return light;
    }

    GameObject Node(string path) { return Node(Panel, path); }

    static GameObject Node(GameObject from, string path)
    {
        // Reuses an existing child and creates a missing one at each segment, so repeated paths
        // share nodes whatever the order of calls.
        foreach (string part in path.Split('/'))
            from = from.transform.Find(part) != null ? from.transform.Find(part).gameObject : Child(from, part);
        return from;
    }

    /// <summary>
    /// Adds T at the end of each path and returns the components in path order.
    /// </summary>
    T[] Put<T>(params string[] paths) where T : Component { return Array.ConvertAll(paths, p => Node(p).AddComponent<T>()); }

    static void Message(GameObject button, GameObject target, string function)
    {
        // The button's UIButtonMessage sends the named function to the target on click.
        UIButtonMessage message = button.AddComponent<UIButtonMessage>();
        message.target = target;
        message.functionName = function;
    }
}
