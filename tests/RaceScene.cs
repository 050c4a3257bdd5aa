// The devBehavior scene (off-road race, route 5) built in code as it holds its objects, and the
// race ("Race" + stage) and rival ("MKR-IA") prefabs registered as the project's Resources hold them.
using System.Linq;
using EVP;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using static Scenes;

/// <summary>
/// These are handles on the built race that the tests read and drive. Build fills them, and Go and
/// Hit feed the race its input.
/// </summary>
public class RaceScene
{
    public RaceManager Manager;
    public GameObject Mkr, Panel, OutOfRoad, Finished;
    public VehicleCameraController Camera;
    public CanvasGroup Canvas, Description, Tuto, TutoGyro, Gyro;
    public AxisTouchButton Accelerator, Right;
    public Button Option, Switch;
    public Text Countdown, TimeLeft, Speed, Position, Title;
    public IACollider Zone, BaseZone;

    /// <summary>The object at path under parent, each missing part made on the way.</summary>
    public static GameObject At(GameObject parent, string path)
    {
        // Each part is looked up among the direct children, inactive ones included, and created
        // with Child when it is missing. "Camera/Anchor/Panel" makes three objects the first time
        // and reuses them after that.
        foreach (string part in path.Split('/'))
        {
            Transform t = parent.transform.Find(part);
            parent = t != null ? t.gameObject : Child(parent, part);
        }
        return parent;
    }

    public static T At<T>(GameObject parent, string path) where T : Component
    {
        GameObject go = At(parent, path);
        // An existing component is reused, so different types can share one object. Description
        // holds both a UIDescription and the CanvasGroup fetched later.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>The player's (or a rival's) collider that checkpoints and zones see.</summary>
    public static Collider Body(GameObject car) { return car.transform.Find("Body").GetComponent<Collider>(); }

    /// <summary>
    /// Find returns null for a path that is not there, so a missing screen throws on .gameObject.
    /// </summary>
    public GameObject Screen(string path) { return Panel.transform.Find(path).gameObject; }

    public GameObject Results(string path) { return Screen("ResultsScreen/" + path); }

    /// <summary>A click on the screen.</summary>
    public void Click() { Host.MouseDown(); Host.Step(); }

    /// <summary>Description, tutorial, the countdown, then the accelerator.</summary>
    public void Go()
    {
        // The first click passes the description and the second the tutorial. The 3.1 s then cover
        // the three-second countdown before the accelerator is pressed and one frame runs.
        Click();
        Click();
        Host.StepSeconds(3.1f);
        Accelerator.OnPointerDown();
        Host.Step();
    }

    /// <summary>Sends the trigger to the race's checkpoint (1, or 2 the last).</summary>
    public static void Hit(int checkpoint, Collider car)
    {
        // The trigger message is sent by hand with the car's collider, in place of a physics
        // contact.
        GameObject.Find("Checkpoint" + checkpoint).SendMessage("OnTriggerEnter", car);
    }

    /// <summary>Stage 5/stage launched from the menu, with its race prefab (rivals: their
    /// difficulties); the scene wakes and starts.</summary>
    public static RaceScene Build(int stage, Race.EGameType type, params int[] rivals)
    {
        // This is the state a route 5 stage button leaves behind, including the CurrentEtape key
        // that the menu test also checks.
        rates.currentParcours = 5;
        rates.currentEtape = stage;
        PlayerPrefs.SetInt("CurrentEtape", stage);
        RacePrefab(stage, type, rivals);
        // The rival prefab is registered under MKR-IA. Its Body and Window renderers are wired
        // into VehicleMaterials, and Body gets the collider that Body() reads.
        GameObject ia = Child(null, "MKR-IA");
        ia.AddComponent<Rigidbody>();
        ia.AddComponent<VehicleController>();
        ia.AddComponent<VehicleIAInput>();
        VehicleMaterials materials = ia.AddComponent<VehicleMaterials>();
        Set(materials, "_body", At<MeshRenderer>(ia, "Body"));
        Set(materials, "_window", At<MeshRenderer>(ia, "Window"));
        At<BoxCollider>(ia, "Body");
        Child(ia, "AudioSimplyfied");
        Host.Register("MKR-IA", ia);

        // The first scene's kept objects are present, but without LoadManager, so no menu load
        // starts.
        GameTest.KeptObjects();

        RaceScene s = new RaceScene();
        PlaySound play = Add<PlaySound>(null, "PlaySound");
        Set(play, "_audio", play.gameObject.AddComponent<AudioSource>());

        // The NGUI screens Computations looks up.
        GameObject tempTarget = Child(null, "TempTarget");
        GameObject panel = s.Panel = At(Child(null, "UI Root (2D)"), "Camera/Anchor/Panel");
        foreach (string path in ("TutoScreen ResultsScreen/ButtonNext ResultsScreen/ButtonDefier ResultsScreen/Score/ButtonClassement " +
            "ResultsScreen/Score/BoutonPartager ResultsScreen/Score/BoutonPartagerFB ResultsScreen/Results/Conso ResultsScreen/Results/Colis " +
            "ResultsScreen/Results/Gravas ResultsScreen/Results/Speed/Goal ResultsScreen/Results/Speed/GoalTitle ResultsScreen/Results/Time/GoalTitle " +
            "InGameUI/MessageEvent InGameUI/Bandeau/Smileys InGameUI/Bandeau/Consumption/ConsumptionNum InGameUI/Bandeau/Speed/SpeedNum " +
            "InGameUI/Bandeau/Gravas/Num InGameUI/Bandeau/Livraison/Num OptionsScreen/Sound/picto OptionsScreen/Sound/texte " +
            "OptionsScreen/Sound/pictoOff OptionsScreen/Sound/texteOff OptionsScreen/Control/pictoFleche OptionsScreen/Control/pictoGyro " +
            "Popups/BoxColliderDesactivator Popups/Classement/Spinner ResultScreenFailed/TimeFailed").Split(' '))
            At(panel, path);
        foreach (string path in "Score/ScoreText Results/Speed/Text Results/Time/Text Results/Time/Goal Results/Position/Text".Split(' '))
            At<UILabel>(panel, "ResultsScreen/" + path);
        foreach (string path in "ResultsScreen/trucks ResultScreenFailed/trucks/construction StartScreen/Picture".Split(' '))
            At<UITexture>(panel, path);
        foreach (string path in "DescrptionText DescrptionTitle TruckName".Split(' '))
            At<UILocalize>(panel, "StartScreen/" + path);
        for (int i = 1; i <= 3; i++)
        {
            At<UISprite>(panel, "ResultsScreen/Stars/Star" + i);
            At<UISprite>(panel, "ResultsScreen/Stars/Star" + i + "Empty");
        }
        At<BoxCollider>(panel, "InGameUI/Options");
        GameObject optiRoll = Button(At(panel, "InGameUI"), "OptiRoll", tempTarget, "OnClickOptiRoll");
        optiRoll.tag = "OptiRollButton";
        optiRoll.AddComponent<UIButtonColor>();
        Button(At(panel, "OptionsScreen"), "ButtonContinue", tempTarget, "OnClickContinue");
        Button(At(panel, "OptionsScreen"), "ButtonControl", tempTarget, "OnClickCarControl");
        // These screens are hidden only after their children exist. At still finds inactive
        // objects, so lookups under them keep working.
        foreach (string screen in new[] { "ResultsScreen", "ResultScreenFailed", "OptionsScreen" })
            At(panel, screen).SetActive(false);
        Computations computations = Add<Computations>(null, "Computations");
        Set(computations, "_gamme", Gamme.Offroad);

        // The race: camera, player, road pieces (layer 10), the Unity UI and the rival zones.
        GameObject camera = Child(null, "Main Camera");
        // The MainCamera tag is what lets Camera.main find this camera.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        s.Camera = camera.AddComponent<VehicleCameraController>();
        GameObject mkr = s.Mkr = Child(null, "MKR");
        mkr.AddComponent<Rigidbody>().drag = 10;
        mkr.AddComponent<VehicleController>();
        mkr.AddComponent<VehicleCrossPlatformInput>();
        Child(mkr, "Audio");
        At<BoxCollider>(mkr, "Body");
        // Two ground boxes sit on layer 10, each 60 wide and 1 thick, centred at y -1. Road_1
        // covers x and z from -30 to 30, which holds the grid at (2, 0, 5). OffRoad_1 covers z
        // from 70 to 130.
        foreach (string road in new[] { "Road_1", "OffRoad_1" })
        {
            BoxCollider box = Add<BoxCollider>(null, road);
            box.gameObject.layer = 10;
            box.transform.position = new Vector3(0, -1, road == "Road_1" ? 0 : 100);
            box.size = new Vector3(60, 1, 60);
        }

        GameObject canvas = Child(null, "CanvasOffroad");
        s.Canvas = canvas.AddComponent<CanvasGroup>();
        // The accelerator pushes Vertical to 1 and the brake to -1. Left and right push Horizontal
        // to -1 and 1.
        s.Accelerator = Axis(canvas, "Controls/Accelerator", "Vertical", 1);
        GameObject simple = At(canvas, "SimpleControl");
        simple.AddComponent<CanvasGroup>();
        Axis(canvas, "SimpleControl/Left", "Horizontal", -1);
        s.Right = Axis(canvas, "SimpleControl/Right", "Horizontal", 1);
        s.Gyro = At<CanvasGroup>(canvas, "GyroControl");
        s.Option = At<Button>(canvas, "Option");
        s.Option.gameObject.AddComponent<CanvasGroup>();
        UIDescription description = At<UIDescription>(canvas, "Description");
        Set(description, "_title", s.Title = At<Text>(canvas, "Description/Title"));
        Set(description, "_text", At<Text>(canvas, "Description/Text"));
        Set(description, "_image", At<Image>(canvas, "Description/Image"));
        // At creates both OutOfRoad and its Text child, and the handle keeps the parent.
        s.OutOfRoad = At(canvas, "OutOfRoad/Text").transform.parent.gameObject;
        s.Finished = At(canvas, "RaceFinished/Text").transform.parent.gameObject;
        s.Zone = RivalZone("IAZone", false);
        s.BaseZone = RivalZone("IABaseZone", true);

        RaceManager manager = s.Manager = Add<RaceManager>(null, "RaceManager");
        // The array alternates field name and value, and the loop below sets each pair. Values are
        // created inline so that the RaceScene handles point to the same components the manager
        // holds.
        object[] fields = { "_vcc", s.Camera, "_mkrGo", mkr, "_gyroControlGO", s.Gyro.gameObject.AddComponent<GyroControl>(),
            "_simpleControlGO", simple, "_controlCanvas", At<CanvasGroup>(canvas, "Controls"), "_optionButton", s.Option,
            "_acceleratorButton", s.Accelerator, "_brakeButton", Axis(canvas, "Controls/Brake", "Vertical", -1),
            "_backgroundTuto", At(canvas, "BackgroundTuto"), "_switchButton", s.Switch = At<Button>(canvas, "SwitchCamera"),
            "_uiInfoContentRT", At<RectTransform>(canvas, "Info"), "_positionUIGo", At(canvas, "Info/Position"),
            "_positionSeparatorUIGo", At(canvas, "Info/Separator"), "_canvasOffroad", s.Canvas,
            "_descriptionScreen", s.Description = At<CanvasGroup>(canvas, "Description"), "_tutorialScreen", s.Tuto = At<CanvasGroup>(canvas, "Tuto"),
            "_tutorialScreenGyro", s.TutoGyro = At<CanvasGroup>(canvas, "TutoGyro"), "_tutorialScreenWeb", At<CanvasGroup>(canvas, "TutoWeb"),
            "_endScreen", At<CanvasGroup>(canvas, "End"), "_computations", computations, "_countdownText", s.Countdown = At<Text>(canvas, "Countdown"),
            "_timeLeftText", s.TimeLeft = At<Text>(canvas, "Info/Time"), "_speed", s.Speed = At<Text>(canvas, "Info/Speed"),
            "_position", s.Position = At<Text>(canvas, "Info/Position/Text"), "_uiDescription", description, "_OutOfRoadGO", s.OutOfRoad,
            "_RaceFinishedGO", s.Finished, "_brakeGyroPosGO", At(canvas, "GyroControl/BrakeGyroPos"),
            "_checkVehicleOutOfRoad", At<CheckVehicleOutOfRoad>(mkr, "CheckOffroad") };
        for (int i = 0; i < fields.Length; i += 2) Set(manager, (string)fields[i], fields[i + 1]);
        // One frame lets the scene wake and start.
        Host.Step();
        return s;
    }

    static AxisTouchButton Axis(GameObject canvas, string path, string axis, float value)
    {
        // As in Unity's Standard Assets, the button drives the named virtual axis with axisValue
        // while it is held.
        AxisTouchButton button = At<AxisTouchButton>(canvas, path);
        button.gameObject.AddComponent<RectTransform>();
        button.axisName = axis;
        button.axisValue = value;
        return button;
    }

    /// <summary>"Race" + stage: target 60 s, 20 s to start with, a checkpoint adding 10 s and the
    /// last one, the grid at (2, 0, 5); one rival per difficulty.</summary>
    public static Race RacePrefab(int stage, Race.EGameType type, params int[] rivals)
    {
        Race race = Add<Race>(null, "Race" + stage);
        Set(race, "_gameType", type);
        Set(race, "_targetTime", 60f);
        Set(race, "_timeLeftStart", 20);
        // The title key appends the stage, so stage 3 reads TitreLevel503.
        Set(race, "_titleDescriptionKey", "TitreLevel50" + stage);
        Set(race, "_textDescriptionKey", "DescriptionLevel5");
        Set(race, "_raceSprite", new Sprite());
        Set(race, "_startPosition", new Vector3(2, 0, 5));
        // There is one rival per difficulty given, and each gets its index in its body material's
        // name: Body0, Body1 and so on.
        Set(race, "_vehiclesIA", rivals.Select((d, i) => new Race.VehicleIA { Difficulty = d, MaterialBody = new Material { name = "Body" + i },
            MaterialWindow = new Material(), Yposition = 0.5f }).ToArray());
        // Checkpoint1 adds 10 s and Checkpoint2 is the last one, which Hit reaches by those names.
        Set(At<CheckpointCollider>(race.gameObject, "Checkpoint1"), "_addTime", 10);
        Set(At<CheckpointCollider>(race.gameObject, "Checkpoint2"), "_isLastCheckpoint", true);
        Host.Register("Race" + stage, race.gameObject);
        return race;
    }

    /// <summary>A rival zone: difficulty 9, helper 1 and 3 offsets 2 and -3, sensibility 1.5 (helper
    /// 2 and smooth time unused), or the base values.</summary>
    static IACollider RivalZone(string name, bool toBase)
    {
        IACollider zone = Add<IACollider>(null, name);
        Set(zone, "_toBaseValue", toBase);
        // A value with Use true is set. The empty IntNullable and FloatNullable values leave
        // helper 2 and the smooth time unset.
        Set(zone, "_difficulty", new IACollider.IntNullable { Use = true, Value = 9 });
        Set(zone, "_helper1Offset", new IACollider.IntNullable { Use = true, Value = 2 });
        Set(zone, "_helper2Offset", new IACollider.IntNullable());
        Set(zone, "_helper3Offset", new IACollider.IntNullable { Use = true, Value = -3 });
        Set(zone, "_sensibilityFactor", new IACollider.FloatNullable { Use = true, Value = 1.5f });
        Set(zone, "_smoothTime", new IACollider.FloatNullable());
        return zone;
    }
}
