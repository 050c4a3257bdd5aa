// The truck stage (J14-J24): Computations, ObjectCar, EventManager and friends on a stage built as
// its scene holds it. The scene's own triggers (lights, stops, zones, crashes) are played through the
// public calls they make.
using System;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class StageTests : GameTest
{
    /// <summary>
    /// A is the alerts root path taken from StageScene and Score is the prefix of the result
    /// screen's score widgets; both are joined to child paths in the assertions below.
    /// </summary>
    const string A = StageScene.Alerts, Score = "ResultsScreen/Score/";

    /// <summary>
    /// Reads the name of the texture on a UITexture's material, which is how the tests tell which
    /// picture or truck image a screen shows.
    /// </summary>
    static string Texture(StageScene s, string path) { return s[path].GetComponent<UITexture>().material.mainTexture.name; }
    /// <summary>
    /// Returns the localization key, not the displayed text, so the checks hold whatever language
    /// is active.
    /// </summary>
    static string Key(StageScene s, string path) { return s[path].GetComponent<UILocalize>().key; }
    /// <summary>
    /// A sprite counts as on when its UISprite component is enabled, whether or not its GameObject
    /// is active; Stars and the smiley checks rely on this.
    /// </summary>
    static bool On(StageScene s, string path) { return s[path].GetComponent<UISprite>().enabled; }
    /// <summary>What a delivery zone's trigger does: 30 m ahead, the delivery alert.</summary>
    static void EnterDeliveryZone()
    {
        // The big alert needs a Target before DisplayEventBig is called; here a new "Zone" object
        // is placed 30 m ahead on z.
        EventManager.Target = Scenes.Child(null, "Zone").transform;
        EventManager.Target.position = new Vector3(0, 0, 30);
        EventManager.DisplayEventBig(EventMessage.AlertDelivery);
    }

    /// <summary>
    /// Reads the color of the truck body sprite. J14 stores only the red channel in PlayerPrefs and
    /// expects Color.red, while the stage-three test stores nothing and expects white.
    /// </summary>
    static Color Paint(StageScene s) { return s.Truck.transform.Find("truck_main/SpriteTruckMainCarrosserie").GetComponent<UISprite>().color; }
    /// <summary>
    /// Fakes a block hitting the ground by sending OnCollisionEnter with a Collision against the
    /// stage's road collider, as the physics engine would; J17 shows that each block counts only
    /// once.
    /// </summary>
    static void Lose(StageScene s, GravasBehavior gravas) { gravas.SendMessage("OnCollisionEnter", new Collision(s.Road)); }

    static int Stars(StageScene s)
    {
        // Counts the full stars among Star1 to Star3, then requires the empty-star sprites to be
        // exactly the rest, so 2 full stars means exactly 1 empty one.
        int full = Enumerable.Range(1, 3).Count(i => On(s, "ResultsScreen/Stars/Star" + i));
        Assert.Equal(3 - full, Enumerable.Range(1, 3).Count(i => On(s, "ResultsScreen/Stars/Star" + i + "Empty")));
        return full;
    }

    [Fact]
    public void J14_IntroShowsTutorialThenStartScreenThenStarts()
    {
        // Only the red channel is set; the other channels keep their stored or default values, and
        // the truck is expected to be pure red.
        PlayerPrefs.SetFloat("TruckTColorR", 1);
        StageScene s = StageScene.Load(1, 1);
        // The car inside TrafficJam is fetched before the intro so that the start click can later
        // be seen to activate it.
        GameObject jammed = Scenes.Child(Scenes.Child(null, "TrafficJam"), "Car", false);
        Host.Step();
        Assert.True(s.Shown("TutoScreen") && s.Shown("TutoScreen/Bandeau/Consumption"));
        Assert.False(s.Shown("StartScreen") || s.Shown("TutoScreen/Bandeau/Gravas"));
        Assert.Equal("Tuto-T", Texture(s, "TutoScreen/background"));
        Assert.True(Paint(s) == Color.red);
        // The intro pauses the game with timeScale 0 until the start button is pressed.
        Assert.Equal(0, Time.timeScale);

        s.Click("TutoScreen/ButtonOK");
        Assert.False(s.Shown("TutoScreen"));
        Assert.True(s.Shown("StartScreen"));
        // The expected keys are paired in order with the widget paths; the 101 suffix is route
        // times 100 plus stage, the same naming that GetEtapeByName uses elsewhere.
        Assert.Equal(new[] { "DescriptionLevel101", "TitreLevel101", "LongueDistance", "TruckT" },
            new[] { "DescrptionText", "DescrptionTitle", "Titre/Texte", "TruckName" }.Select(p => Key(s, "StartScreen/" + p)));
        Assert.Equal("descriptif_longue-distance_T", Texture(s, "StartScreen/Picture"));

        s.Click("StartScreen/ButtonStart");
        Assert.False(s.Shown("StartScreen"));
        Assert.True(s.Shown("InGameUI") && s.Shown("InGameUI/OptiRoll") && jammed.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Host.Step();
        // Right after starting, this stage shows 0.2 km left, the 200 m track that J21 drives.
        Assert.Equal("0.2", s.Text("InGameUI/Bandeau/RemainingKm/RemainingKmNum"));
    }

    [Fact]
    public void TutorialIsSkippedAfterStageOne()
    {
        StageScene s = StageScene.Load(3, 2);
        Host.Step();
        // Route 3 stage 2 goes straight to the start screen; its title, truck name and picture
        // come from the construction route and the C250 truck.
        Assert.False(s.Shown("TutoScreen"));
        Assert.True(s.Shown("StartScreen"));
        Assert.Equal("Construction", Key(s, "StartScreen/Titre/Texte"));
        Assert.Equal("TruckC250", Key(s, "StartScreen/TruckName"));
        // No color is stored in PlayerPrefs in this test, so the body stays white.
        Assert.True(Paint(s) == Color.white);
        Assert.Equal("descriptif_construction_C250", Texture(s, "StartScreen/Picture"));
    }

    [Fact]
    public void J15_SliderDrivesOptiRollHoldsTheSpeedAndTheCameraFollows()
    {
        StageScene s = StageScene.Load(1, 2);
        s.Begin();
        // Full throttle for half a second must bring the body to between 6 and 8 m/s.
        s.Slider.sliderValue = 1;
        Host.StepSeconds(0.5f);
        Assert.InRange(s.Body.velocity.z, 6f, 8f);
        // The camera keeps 10 m behind the body on z (checked to 3 decimals) and widens its
        // orthographic view beyond 5 as the truck speeds up.
        Assert.Equal(s.Body.position.z - 10, s.Camera.transform.position.z, 3);
        Assert.True(s.Camera.orthographicSize > 5);

        Host.StepSeconds(1.1f);
        s.Slider.sliderValue = 0.5f; // coasts at about 83 km/h
        Host.StepSeconds(0.6f);
        // At a steady coasting speed the OptiRoll button blinks and fades, and clicking it ends
        // both.
        UIBoutonClignote blink = s.OptiRoll.GetComponent<UIBoutonClignote>();
        Assert.True(blink.enabled);
        Assert.True(s.OptiRoll.GetComponent<UISprite>().alpha < 1);

        s.OptiRoll.SendMessage("OnClick");
        float held = s.Body.velocity.z;
        // Drag is added after OptiRoll is engaged, so the speed holding has to overcome it: over 2
        // s the speed must stay between 0.5 below and 2.3 above the held value.
        s.Body.drag = 0.3f;
        Host.StepSeconds(2);
        Assert.InRange(s.Body.velocity.z, held - 0.5f, held + 2.3f);
        Assert.False(blink.enabled);
        Assert.Equal(1, s.OptiRoll.GetComponent<UISprite>().alpha);

        s.Slider.sliderValue = 0; // cancels OptiRoll and brakes
        // The toggle is cleared as soon as the slider is set, before any frame runs.
        Assert.False(s.OptiRoll.GetComponent<UIButtonColor>().isToggled);
        Host.StepSeconds(2.5f);
        Assert.True(s.Body.isKinematic); // rolled back without throttle
        s.Slider.sliderValue = 1;
        // Throttle applied again ends the kinematic hold within two frames.
        Host.Step(2);
        Assert.False(s.Body.isKinematic);
    }

    [Fact]
    public void J16_HudShowsSpeedDistanceLoadsAndConsumption()
    {
        StageScene s = StageScene.Load(1, 2);
        s.Begin();
        // 20 m/s is 72 km/h (20 × 3.6). After 1 s the remaining distance is 0.2 km minus 20 m, so
        // 0.18.
        s.Body.velocity = new Vector3(0, 0, 20);
        Host.StepSeconds(1);
        string band = "InGameUI/Bandeau/";
        Assert.Equal(new[] { "72", "0.18", "0 / 5", "0 / 0" },
            new[] { "Speed/SpeedNum", "RemainingKm/RemainingKmNum", "Livraison/Num", "Gravas/Num" }.Select(p => s.Text(band + p)));
        Assert.True(s.Shown(band + "Consumption") && s.Shown(band + "Smileys"));
        // Route 1 hides the delivery and block counters even though their labels read 0 / 5 and 0
        // / 0.
        Assert.False(s.Shown(band + "Livraison") || s.Shown(band + "Gravas"));

        Host.StepSeconds(4.1f); // fuel is counted from 5 s on
        Assert.True(On(s, band + "Smileys/SmileyVert"));
        Assert.Equal("0", s.Text(band + "Consumption/ConsumptionNum"));
        s.Slider.sliderValue = 1;
        s.Body.drag = 1.5f; // full throttle, held under the limit
        Host.StepSeconds(1.1f);
        // With full throttle and drag holding the speed down, consumption rises above 0 and the
        // smiley turns from green to red.
        Assert.True(On(s, band + "Smileys/SmileyRouge"));
        Assert.False(On(s, band + "Smileys/SmileyVert"));
        Assert.True(int.Parse(s.Text(band + "Consumption/ConsumptionNum")) > 0);
    }

    [Fact]
    public void J17_LosingEveryGravasFailsTheStageTwoSecondsLater()
    {
        // Route 4 stage 2 has six blocks; the failure screen's truck picture follows this route's
        // heavy truck.
        StageScene s = StageScene.Load(4, 2);
        s.Begin();
        GravasBehavior[] gravas = (GravasBehavior[])UnityEngine.Object.FindObjectsOfType(typeof(GravasBehavior));
        Assert.Equal(6, gravas.Length);
        gravas[0].SendMessage("OnCollisionEnter", new Collision(Scenes.Add<BoxCollider>(null, "Rail"))); // not the road
        Lose(s, gravas[0]);
        Lose(s, gravas[0]); // once per block
        Host.Step();
        // Three messages to the same block leave the count at 5 / 6: one counted loss, and the
        // rail hit ignored.
        Assert.Equal("5 / 6", s.Text("InGameUI/Bandeau/Gravas/Num"));
        Assert.True(s.Shown(A + "BadGoodPoints/GravatFailure"));

        foreach (GravasBehavior g in gravas.Skip(1)) Lose(s, g);
        // After the last block is lost the failure screen waits 2 s: it is absent at 1.9 s and
        // shown at 2.1 s, when the in-game UI and the truck are gone.
        Host.StepSeconds(1.9f);
        Assert.False(s.Shown("ResultScreenFailed"));
        Host.StepSeconds(0.2f);
        Assert.True(s.Shown("ResultScreenFailed/FailureGravas"));
        Assert.False(s.Shown("ResultScreenFailed/FailureSpeed") || s.Shown("InGameUI") || s.Truck.gameObject.activeSelf);
        Assert.Equal("descriptif_construction-lourde_K", Texture(s, "ResultScreenFailed/trucks/construction"));
    }

    [Fact]
    public void TriggerReasonShowsItsFailure()
    {
        StageScene s = StageScene.Load(2, 1);
        s.Begin();
        // Setting sFailedIssue and nbFailure directly plays the part of a crash trigger; "choc"
        // selects the car-crash failure panel, shown 2 s later.
        s.Computations.sFailedIssue = "choc";
        s.Computations.nbFailure = 1;
        Host.StepSeconds(2.1f);
        Assert.True(s.Shown("ResultScreenFailed/FailureChocVoiture"));
        Assert.Equal("descriptif_distribution_D1018", Texture(s, "ResultScreenFailed/trucks/construction"));
    }

    [Fact]
    public void SpeedOverTheLimitFailsAfterThreeSecondsAndShowsTheScreenTwoLater()
    {
        // The third argument gives a 1000 m track, far enough that the end is not reached during
        // this test.
        StageScene s = StageScene.Load(1, 2, 1000);
        s.Begin();
        s.Body.velocity = new Vector3(0, 0, 26); // 93 km/h, over 90 + 1
        Host.StepSeconds(2.5f);
        Assert.True(s.Shown(A + "BadGoodPoints/SpeedFailure"));
        // Dropping to exactly 90 km/h clears the alert within one frame and resets the 3 s count.
        s.Body.velocity = new Vector3(0, 0, 25); // 90 km/h
        Host.Step();
        Assert.False(s.Shown(A + "BadGoodPoints"));

        s.Body.velocity = new Vector3(0, 0, 26); // the 3 s start again
        Host.StepSeconds(2.9f);
        // 2.9 s over the limit is not yet a failure; by 3.1 s sFailedIssue is "speed".
        Assert.Equal(0, s.Computations.nbFailure);
        Host.StepSeconds(0.2f);
        Assert.Equal("speed", s.Computations.sFailedIssue);
        // The screen follows the failure by 2 s: absent at 4.9 s and shown at 5.2 s after the
        // speeding started.
        Host.StepSeconds(1.8f);
        Assert.False(s.Shown("ResultScreenFailed"));
        Host.StepSeconds(0.3f);
        Assert.True(s.Shown("ResultScreenFailed/FailureSpeed"));
    }

    [Fact]
    public void AFailureJustBeforeTheEndStillFailsTheStage()
    {
        // On a 100 m track at 26 m/s the failure comes at 3 s, that is 78 m, and the end would
        // follow at about 3.85 s.
        StageScene s = StageScene.Load(1, 2, 100);
        s.Begin();
        s.Body.velocity = new Vector3(0, 0, 26); // over the limit: the failure comes at 78 m
        // Runs until either result screen appears; only the failure screen may win.
        StageScene.Until(() => s.Shown("ResultScreenFailed") || s.Shown("ResultsScreen"));
        Assert.True(s.Shown("ResultScreenFailed/FailureSpeed"));
        // A failed run does not unlock stage 103 and leaves the rate of stage 102 at 0.
        Assert.False(s.Shown("ResultsScreen") || rates.GetEtapeByName(103).activation);
        Assert.Equal(0, rates.GetEtapeByName(102).rate);
    }

    [Fact]
    public void J18_StoppingInADeliveryZoneDeliversAndDrivingThroughFails()
    {
        StageScene s = StageScene.Load(2, 2);
        s.Begin();
        EnterDeliveryZone();
        // Entering the zone both shows the delivery alert and sets IsDelivery.
        Assert.True(s.Shown(A + "AlertesBig/AlerteDelivery") && s.Computations.IsDelivery);
        // Standing still for just over 3 s in the zone gives the success point.
        Host.StepSeconds(3.1f);
        Assert.True(s.Shown(A + "BadGoodPoints/LivraisonSuccess"));
        // Calling ComputeDelivery and then clearing IsDelivery is what leaving the zone does.
        s.Computations.ComputeDelivery();
        s.Computations.IsDelivery = false;

        EventManager.DisplayEventBig(EventMessage.AlertDelivery);
        // The second zone is crossed at 10 m/s and left after 4 s without stopping, which counts
        // as a failed delivery.
        s.Body.velocity = new Vector3(0, 0, 10);
        Host.StepSeconds(4);
        s.Computations.ComputeDelivery();
        s.Computations.IsDelivery = false;
        Host.Step();
        Assert.True(s.Shown(A + "BadGoodPoints/LivraisonFailure"));
        // One delivery has succeeded out of the five on this stage.
        Assert.Equal("1 / 5", s.Text("InGameUI/Bandeau/Livraison/Num"));
    }

    [Fact]
    public void DeliveryNeedsThreeSecondsStoppedCountedAcrossRestarts()
    {
        StageScene s = StageScene.Load(2, 3);
        s.Begin();
        EnterDeliveryZone();
        Host.StepSeconds(2);
        Assert.True(s.Shown(A + "SpinnerLivraison"));
        // Moving at 1 m/s hides the spinner but keeps the time already spent stopped.
        s.Body.velocity = new Vector3(0, 0, 1);
        Host.Step();
        Assert.False(s.Shown(A + "SpinnerLivraison"));
        s.Body.velocity = Vector3.zero;
        // Stopped again, success comes after just over 1 more second: 2 s plus 1.1 s adds up to
        // the 3 s needed, while 2 s plus 0.9 s does not.
        Host.StepSeconds(0.9f);
        Assert.False(s.Shown(A + "BadGoodPoints/LivraisonSuccess"));
        Host.StepSeconds(0.2f);
        Assert.True(s.Shown(A + "BadGoodPoints/LivraisonSuccess"));
    }

    [Fact]
    public void J19_AlertsShowAndHideAndTheRayWarnsOfACarAhead()
    {
        StageScene s = StageScene.Load(1, 2);
        s.Begin();
        // Three kinds of alert: the speed sign shows 50, and the little alert and the good point
        // both vanish after 2 s while the speed sign stays.
        EventManager.DisplayEvent(EventMessage.AlerteVitesse50);
        EventManager.DisplayEvent(EventMessage.AlerteDanger);
        EventManager.DisplayEvent(EventMessage.FeuSuccess);
        Assert.Equal("50", s.Text(A + "AlertesVit/AlerteVitesseLabel"));
        Assert.True(s.Shown(A + "AlertesLittle/AlerteDanger") && s.Shown(A + "BadGoodPoints/FeuSuccess"));
        Host.StepSeconds(2.1f);
        Assert.False(s.Shown(A + "BadGoodPoints") || s.Shown(A + "AlertesLittle"));
        Assert.True(s.Shown(A + "AlertesVit"));

        EventManager.Target = Scenes.Child(null, "Stop").transform;
        // Stop 40 m ahead at 10 m/s: after 2 s the truck has covered 20 m, so the progress bar
        // sits near 0.5; by 4.1 s it has covered 41 m and the big alert is gone.
        EventManager.Target.position = new Vector3(0, 0, 40);
        EventManager.DisplayEventBig(EventMessage.AlerteStop);
        s.Body.velocity = new Vector3(0, 0, 10);
        Host.StepSeconds(2);
        Assert.InRange(s[A + "AlertesBig/AlerteProgressBar"].GetComponent<UISlider>().sliderValue, 0.45f, 0.55f);
        Assert.True(s.Shown(A + "AlertesBig/AlerteStop"));
        Host.StepSeconds(2.1f);
        Assert.False(s.Shown(A + "AlertesBig"));

        // A following car 80 m ahead; within two frames the truck's ray flags danger and
        // EventManager retargets to that car.
        ObjectCar car = StageScene.Car("_isFollowing", 0, 80);
        Host.Step(2);
        Assert.True(s.Shown(A + "AlertesBig/AlerteTraffic") && s.Truck.isInDanger);
        Assert.Same(car.transform, EventManager.Target);
    }

    [Fact]
    public void TrafficLightCyclesAndItsAlertFollows()
    {
        StageScene s = StageScene.Load(1, 2);
        // The light placed here is checked through one cycle: green, then orange after 10 s, red 2
        // s later, and green again after 10 s.
        LightSwitcher light = StageScene.TrafficLight(0, 150);
        s.Begin();
        EventManager.Target = light.transform.Find("Target");
        EventManager.DisplayEventBig(EventMessage.AlerteFeuVert);
        string[] lamps = { "AlerteFeuVert", "AlerteFeuOrange", "AlerteFeuRouge", "AlerteFeuVert" };
        GameObject[] lights = { light.greenLight, light.orangeLight, light.redLight, light.greenLight };
        float[] seconds = { 0, 10.1f, 2.1f, 10.1f };
        for (int i = 0; i < 4; i++)
        {
            Host.StepSeconds(seconds[i]);
            // Exactly one lamp is active at each step, and it is the expected one.
            Assert.Equal(new[] { lights[i] }, new[] { light.greenLight, light.orangeLight, light.redLight }.Where(l => l.activeSelf));
            // Skip(1) leaves orange, red and the last green, so each name is checked once and
            // exactly the matching big alert must be shown.
            Assert.Equal(new[] { lamps[i] }, lamps.Skip(1).Where(l => s.Shown(A + "AlertesBig/" + l)));
        }
    }

    [Fact]
    public void J20_StopAndGoCarsLeaveAndOppositeCarsComeBackInTurn()
    {
        StageScene s = StageScene.Load(1, 2);
        // Cars that drive past z 150 are removed.
        GameObject.Find("trafficUnspawnPoint").transform.position = new Vector3(0, 0, 150);
        ObjectCar stopAndGo = StageScene.Car("_isStopAndGoIA", -10, 0);
        Transform first = StageScene.Car("_isOppositeWay", -20, 30, 180).transform;
        Transform second = StageScene.Car("_isOppositeWay", -25, 30, 180).transform;
        s.Begin();
        Host.StepSeconds(2.5f);
        // After 2.5 s the stop-and-go car passes 30 m/s, and the first oncoming car has crossed z
        // 0 heading backwards at more than 20 m/s.
        Assert.True(stopAndGo.GetComponent<Rigidbody>().velocity.z > 30);
        Assert.True(first.position.z < 0 && first.GetComponent<Rigidbody>().velocity.z < -20);

        StageScene.Until(() => first.position.y == 10); // past the truck's UnspawnPoint: parked above SpawnPoint
        // While one oncoming car is out, the other waits parked at (0, 10, 150).
        Assert.Equal(new Vector3(0, 10, 150), second.position);
        Host.StepSeconds(1.5f);
        Assert.InRange(stopAndGo.GetComponent<Rigidbody>().velocity.z, 1, 40); // braking
        Host.StepSeconds(1.6f);
        // The first car is back on the road between z 140 and 150 while the second still waits;
        // the second leaves only 3 s later.
        Assert.Equal(0, first.position.y); // back at SpawnPoint, driving again
        Assert.InRange(first.position.z, 140, 150);
        Assert.Equal(10, second.position.y);
        Host.StepSeconds(3);
        Assert.Equal(0, second.position.y);
        // A destroyed Unity object compares equal to null.
        Assert.True(stopAndGo == null); // gone past trafficUnspawnPoint
    }

    [Fact]
    public void FollowingCarsKeepTheirGapAndStopAtARedLightOrFourSecondsAtAStop()
    {
        StageScene s = StageScene.Load(1, 2);
        // Red light at x 10, z 40 and a stop at x 20, z 40 whose "Before Stop" child gets a
        // collider; each lane has its own following car starting at z 0, and a second car waits 15
        // m behind the car at the light.
        LightSwitcher light = StageScene.TrafficLight(10, 40);
        light.greenLight.SetActive(false);
        light.redLight.SetActive(true);
        GameObject stop = Scenes.Child(null, "Stop");
        stop.transform.position = new Vector3(20, 0, 40);
        Scenes.Child(stop, "Before Stop").AddComponent<BoxCollider>();
        Transform atLight = StageScene.Car("_isFollowing", 10, 0).transform, behind = StageScene.Car("_isFollowing", 10, -15).transform;
        Transform atStop = StageScene.Car("_isFollowing", 20, 0).transform;
        s.Begin();
        Host.StepSeconds(5);
        // After 5 s both lead cars wait before z 40, between z 30 and 37.
        Assert.InRange(atLight.position.z, 30, 37);
        Assert.InRange(atStop.position.z, 30, 37);
        Host.StepSeconds(3);
        // The car at the stop leaves after its 4 s halt, while the car at the red light stays; the
        // car behind keeps a gap of 4.5 to 12 m.
        Assert.True(atStop.position.z > 41);
        Assert.InRange(atLight.position.z, 30, 37);
        float waiting = behind.position.z;
        Assert.InRange(atLight.position.z - waiting, 4.5f, 12);
        Host.StepSeconds(5); // green after 10 s of red
        // Once the light is green both cars at the light drive on, and the rear one moves more
        // than 10 m.
        Assert.True(atLight.position.z > 41 && behind.position.z > waiting + 10);
    }

    [Fact]
    public void J21_ReachingTheEndRatesSavesAndShowsTheResults()
    {
        StageScene s = StageScene.Load(1, 2);
        Computations c = s.Computations;
        // Three-star goals of 12 s and 50 L/100; two-star goals of 20 s and 100 L/100.
        c.ThreeStarsTotalChrono = 12;
        c.TwoStarsTotalChrono = 20;
        c.ThreeStarsGlobalConsumptionMoy = 50;
        c.TwoStarsGlobalConsumptionMoy = 100;
        s.Begin();
        s.Finish(); // 200 m in about 10 s, no fuel burnt
        Assert.Equal(3, rates.GetEtapeByName(102).rate);
        // The saved Rates string must hold stage 102 with rate 3 followed by the unlocked stage
        // 103.
        Assert.Contains("102/False/3/103/True/0/", PlayerPrefs.GetString("Rates"));
        Assert.False(s.Truck.gameObject.activeSelf || s.Shown("InGameUI"));
        Assert.Equal(3, Stars(s));
        string r = "ResultsScreen/Results/";
        // The goals shown are the three-star ones: 200 m in 12 s is about 16.7 m/s, which gives
        // the 60 km/h goal.
        Assert.Equal(new[] { "0 L/100", "50 L/100", "60 km/h", "0'12\"0" },
            new[] { "Conso/Text", "Conso/Goal", "Speed/Goal", "Time/Goal" }.Select(p => s.Text(r + p)));
        // 200 m in 9.9 s is about 20.2 m/s, so the shown average starts with 72 km/h.
        Assert.StartsWith("72", s.Text(r + "Speed/Text"));
        Assert.StartsWith("0'9\"9", s.Text(r + "Time/Text"));
        Assert.False(s.Shown(r + "Colis") || s.Shown(r + "Gravas"));
        Assert.InRange(int.Parse(s.Text(Score + "ScoreText")), 86000, 86500);
        // Finishing stops the route's music.
        Assert.Contains("[audio] Sound stops Sounds/Campagne", Host.Log);
    }

    [Theory]
    [InlineData(1, 2, 0, 2)] // Transport: under the 2-star time only
    [InlineData(2, 3, 1, 2)] // Delivery: 3 minus failed deliveries
    [InlineData(3, 4, 5, 1)] // Construction: (12 - lost gravas) / 4
    [InlineData(4, 5, 3, 1)] // Heavy construction: (6 - lost gravas) / 2, last stage
    public void ComputeRateGivesStarsPerRange(int route, int stage, int misses, int stars)
    {
        // A 20 m track; the 0.5 s three-star time cannot be reached, so the other rules set the
        // stars: (12 - 5) / 4 = 1 and (6 - 3) / 2 = 1, both in integer division.
        StageScene s = StageScene.Load(route, stage, 20);
        s.Computations.ThreeStarsTotalChrono = 0.5f;
        s.Computations.TwoStarsTotalChrono = 100;
        s.Computations.TwoStarsGlobalConsumptionMoy = 100;
        s.Begin();
        GravasBehavior[] gravas = (GravasBehavior[])UnityEngine.Object.FindObjectsOfType(typeof(GravasBehavior));
        for (int i = 0; i < misses; i++)
            if (route == 2) s.Computations.ComputeDelivery(); else Lose(s, gravas[i]);
        s.Finish();
        Assert.Equal(stars, Stars(s));
        Assert.Equal(stars, rates.GetEtapeByName(route * 100 + stage).rate);
        // The next stage unlocks after stages 2 to 4; after stage 5, ?. turns a missing next stage
        // into "not activated".
        Assert.Equal(stage < 5, rates.GetEtapeByName(route * 100 + stage + 1)?.activation == true);
    }

    [Fact]
    public void J22_OptionsPauseMuteToggleSoundAndContinue()
    {
        StageScene s = StageScene.Load(1, 2);
        s.Begin();
        s.Body.velocity = new Vector3(0, 0, 10);
        AudioSource engine = s.Truck.GetComponentInChildren<AudioSource>();
        s.Click("InGameUI/Options");
        // Opening the options pauses time, turns Sound.isON off, mutes the engine and stops the
        // music.
        Assert.Equal(0, Time.timeScale);
        Assert.False(Sound.isON || s.Shown("InGameUI") || s.Shown("OptionsScreen/Sound/pictoOff"));
        Assert.True(s.Shown("OptionsScreen/Sound/picto") && engine.mute);
        Assert.Contains("[audio] Sound stops Sounds/Campagne", Host.Log);
        float z = s.Body.position.z;
        // With time paused the body does not move over ten frames.
        Host.Step(10);
        Assert.Equal(z, s.Body.position.z);

        // The sound button only swaps the picto; the engine unmutes only on continue.
        s.Click("OptionsScreen/Sound");
        Assert.True(s.Shown("OptionsScreen/Sound/pictoOff"));
        Assert.False(s.Shown("OptionsScreen/Sound/picto"));
        s.Click("OptionsScreen/Continue");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Sound.isON || engine.mute || s.Shown("OptionsScreen"));
        Assert.True(s.Shown("InGameUI"));
        Host.Step();
        // After continue the body moves again on the next step.
        Assert.True(s.Body.position.z > z);
    }

    [Fact]
    public void J23_ResultButtonsGoOnBackOrTryAgain()
    {
        StageScene s = StageScene.Load(1, 2, 20);
        s.Begin();
        s.Finish();
        DataManager data = DataManager.instance;
        // Each result button sets DataManager's route, next stage and menu flags, compared
        // together as a tuple; next leads to stage 3 of route 1.
        foreach (var (button, route, next, menu) in new[] { ("ButtonNext", 1, 3, false), ("ButtonMenu", 0, 0, true),
            ("ButtonParcours", 1, 0, false), ("ButtonEnd", 1, 0, false) })
        {
            s.Click("ResultsScreen/" + button);
            Assert.Equal((route, next, menu), (data.BackToParcours, data.NextParcours, data.BackToMenu));
        }
        s.Click("ResultsScreen/ButtonRetry");
        // Retry logs the achieved-level app event and reloads the stage.
        Assert.Contains("Facebook app event: achieved_level level=[ WindowsPlayer - P1-E2 ]", Host.Log);
        Host.Step();
        // Each of the four buttons loaded the menu scene once, and retry then loaded the stage
        // scene.
        Assert.Equal(Enumerable.Repeat("Menus_Principaux", 4).Append("Etape_1_2"), Host.LoadedScenes);
        Computations again = UnityEngine.Object.FindObjectOfType<Computations>();
        // The reload builds a new Computations instead of keeping the old one.
        Assert.True(again != null && again != s.Computations);
    }

    /// <summary>A finished stage whose result screen talks to a score server started here.</summary>
    static StageScene Finished(ScoreServer server, string user = "YOUR_SERVER_USER")
    {
        // The URL returned by server.Start is passed to the game through SCORES_URL, and the user
        // given decides whether the game's credentials are accepted.
        Environment.SetEnvironmentVariable("SCORES_URL", server.Start(0, user, "YOUR_SERVER_PASSWORD"));
        StageScene s = StageScene.Load(1, 2, 20);
        s.Begin();
        s.Finish();
        return s;
    }

    [Fact]
    public void J24_ShareButtonsFollowInternetAndANicknameIsNeeded()
    {
        ScoreServer server = new ScoreServer();
        try
        {
            StageScene s = Finished(server);
            Host.Internet = NetworkReachability.NotReachable;
            Host.Step();
            // With no internet, no share or ranking button is shown.
            Assert.False(s.Shown(Score + "BoutonPartager") || s.Shown(Score + "BoutonPartagerFB") || s.Shown(Score + "ButtonClassement"));
            Host.Internet = NetworkReachability.ReachableViaLocalAreaNetwork;
            Host.Step();
            Assert.True(s.Shown(Score + "BoutonPartager"));
            // On a local network only the plain share button appears until a score has been sent.
            Assert.False(s.Shown(Score + "BoutonPartagerFB") || s.Shown(Score + "ButtonClassement") || s.Shown("ResultsScreen/ButtonDefier"));

            s.Click(Score + "BoutonPartager");
            UILabel nickname = s["Popups/Pseudo/input/texte"].GetComponent<UILabel>();
            // The placeholder text is treated as no name: OK shows the ScoreNom popup over the
            // nickname popup.
            Assert.Equal("Pseudo", nickname.text); // the placeholder, for NoName
            s.Click("Popups/Pseudo/ButtonOK");
            Assert.True(s.Shown("Popups/ScoreNom") && s.Shown("Popups/Pseudo"));
            nickname.text = "";
            s.Click("Popups/Pseudo/ButtonOK");
            Assert.True(s.Shown("Popups/Pseudo")); // still asks for a name
            nickname.text = "Bob";
            s.Click("Popups/Pseudo/ButtonOK");
            Assert.False(s.Shown("Popups/Pseudo"));
            // A real nickname closes the popup, and the share popup appears once the server
            // answers, within 10 s.
            StageScene.Until(() => s.Shown("Popups/ScorePartager"), 10);

            Assert.True(s.Shown(Score + "ButtonClassement"));
            s.Click(Score + "ButtonClassement"); // the nickname does not name the player
            // A nickname alone does not open the ranking; a warning popup is shown instead.
            Assert.True(s.Shown("Popups/AlerteClassement"));
            Assert.False(s.Shown("Popups/Classement"));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void SigningInFromTheSharePopupSharesAndShowsTheRanking()
    {
        ScoreServer server = new ScoreServer();
        try
        {
            StageScene s = Finished(server);
            s.Click(Score + "BoutonPartager");
            // Signing in from the nickname popup sets playerName to the user name that the sign-in
            // returns.
            s.Click("Popups/Pseudo/ButtonFB");
            bool? sent = null;
            ConnectionManager.SendDataFromServerEvent answer = ConnectionManager.instance.SendDataFromServer;
            // The wrapper records the server's answer and still passes it on to the handler it
            // replaced.
            ConnectionManager.instance.SendDataFromServer = ok => { sent = ok; answer(ok); };
            StageScene.Until(() => s.Shown("Popups/ScorePartager"));
            Assert.Equal(Environment.UserName, DataManager.instance.playerName);
            StageScene.Until(() => sent != null, 10); // the server's answer
            Assert.True(sent == true && s.Shown("Popups/ScorePartager") && s.Shown("ResultsScreen/ButtonDefier"));
            Assert.False(s.Shown("Popups/Erreur internet"));

            s.Click(Score + "ButtonClassement");
            // The ranking shows a spinner until the first row is filled.
            Assert.True(s.Shown("Popups/Classement/Spinner"));
            StageScene.Until(() => s.Text("Popups/Classement/score/Score1") != "", 10);
            Assert.False(s.Shown("Popups/Classement/Spinner"));
            Assert.Equal("", s.Text("Popups/Classement/score/Score2"));
            // The only row holds rank 1, the player's name and the score just earned; the second
            // row stays empty.
            Assert.Equal("1 : " + Environment.UserName + " " + s.Text(Score + "ScoreText"), s.Text("Popups/Classement/score/Score1"));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void SignedInPlayerPublishesOnFacebookAndAFailedSendShowsTheError()
    {
        ScoreServer server = new ScoreServer();
        try
        {
            // The server rejects the game's credentials here, so the send made by the share ends
            // in an error.
            StageScene s = Finished(server, "someone else"); // the server refuses the game's credentials
            ConnectionManager.instance.Connect("facebook", null);
            StageScene.Until(() => ConnectionManager.instance._isConnectedFB);
            Host.Step();
            // Once signed in, the social share button replaces the plain one.
            Assert.True(s.Shown(Score + "BoutonPartagerFB"));
            Assert.False(s.Shown(Score + "BoutonPartager"));
            Assert.DoesNotContain("publish_actions", AccessToken.CurrentAccessToken.Permissions);
            s.Click(Score + "BoutonPartagerFB");
            // Sharing first requests the publish_actions permission and then posts on the wall
            // under the player's name.
            Assert.Contains("publish_actions", AccessToken.CurrentAccessToken.Permissions);
            Assert.Contains(Host.Log, l => l.StartsWith("Facebook wall post: " + Environment.UserName));
            StageScene.Until(() => s.Shown("Popups/Erreur internet"), 10);
        }
        finally { server.Stop(); }
    }
}
