/*
 * Drives whole races in a built race scene and checks the results. Each test steps simulated time
 * through the host and asserts on labels, screens, logged sounds and saved stage rates. A test
 * builds its scene with RaceScene.Build, moves it along with clicks, pointer events, checkpoint
 * hits and SendMessage calls, then reads state back from the manager, the player car and the rates
 * store. The last two tests check RaceScore directly through the Score helper.
 */
using System.Linq;
using EVP;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class RaceTests : GameTest
{
    [Fact]
    public void J25_CheckpointRaceFromDescriptionToEndScreen()
    {
        // Stage 1 as a checkpoint race opens on its description screen, titled with the key for
        // stage 501.
        RaceScene s = RaceScene.Build(1, Race.EGameType.Checkpoint);
        Assert.Equal(1, s.Description.alpha);
        Assert.Equal("TitreLevel501", s.Title.text);
        // The first click swaps the description for the tutorial; with no control saved, the arrow
        // tutorial shows and the tilt one stays hidden.
        s.Click();
        Assert.Equal((1f, 0f), (s.Tuto.alpha, s.TutoGyro.alpha));
        s.Click();
        // The second click starts the countdown at "4"; 3.1 s later it reads "GO !", with three
        // short beeps and one final beep logged.
        Assert.Equal("4", s.Countdown.text);
        Host.StepSeconds(3.1f);
        Assert.Equal("GO !", s.Countdown.text);
        Assert.Equal(3, Host.Log.Count(l => l.EndsWith("plays Sounds/beep-01 once")));
        Assert.Contains(Host.Log, l => l.EndsWith("plays Sounds/beep-02 once"));

        // One second after GO the untouched car is still fully frozen; pressing the accelerator
        // sets it moving.
        Rigidbody car = s.Mkr.GetComponent<Rigidbody>();
        Host.StepSeconds(1);
        Assert.Equal(RigidbodyConstraints.FreezeAll, car.constraints);
        s.Accelerator.OnPointerDown();
        Host.StepSeconds(1);
        Assert.True(car.position.z > 5);
        Assert.Equal("2 km/h", s.Speed.text);
        // The timer starts at 20 s, as the restart test shows, so about 2 s in it sits between 17
        // and 18.5; the label drops the fraction, so 17.8 shows "17 s".
        float left = s.Manager.TimeLeft;
        Assert.InRange(left, 17, 18.5f);
        Assert.Equal((int)left + " s", s.TimeLeft.text);

        // A rival's body crosses checkpoint 1 first, so only the player's crossing can earn the 10
        // s bonus. The exact left + 10 holds because no time is stepped between the two reads.
        RaceScene.Hit(1, RaceScene.At<BoxCollider>(new GameObject("Rival"), "Body")); // another vehicle first
        RaceScene.Hit(1, RaceScene.Body(s.Mkr));
        Assert.Equal(left + 10, s.Manager.TimeLeft);
        // Checkpoint 2 ends the race at once and shows the Finished banner. The results wait 3 s:
        // they are absent at 2.9 s and present at 3.0 s.
        RaceScene.Hit(2, RaceScene.Body(s.Mkr));
        Assert.True(s.Finished.activeSelf);
        Host.StepSeconds(2.9f);
        Assert.False(s.Screen("ResultsScreen").activeSelf);
        Host.StepSeconds(0.1f);
        // A time of about 2 s against the 01:00 goal lights all three stars, and a checkpoint race
        // hides the position row.
        Assert.True(s.Results("Stars/Star3").GetComponent<UISprite>().enabled);
        Assert.Equal("00:02", s.Results("Results/Time/Text").GetComponent<UILabel>().text);
        Assert.Equal("01:00", s.Results("Results/Time/Goal").GetComponent<UILabel>().text);
        Assert.False(s.Results("Results/Position").activeSelf);
        // The score is 90000 plus 1563 per second under the 60 s goal, truncated; a time of
        // exactly 2 s would give 90000 + 58 × 1563 = 180654.
        Assert.Equal((int)(90000 + (60 - s.Manager.Score.Time) * 1563) + "", s.Results("Score/ScoreText").GetComponent<UILabel>().text);
        // Finishing saves stage 501 at 3 stars and unlocks stage 502.
        Assert.Equal(3, rates.GetEtapeByName(501).rate);
        Assert.True(rates.GetEtapeByName(502).activation);
    }

    [Fact]
    public void RaceOptionsCameraSwitchAndRestart()
    {
        RaceScene s = RaceScene.Build(1, Race.EGameType.Checkpoint);
        s.Go();
        // The camera switch button toggles between follow mode and attach mode.
        s.Switch.onClick.Invoke();
        Assert.Equal(VehicleCameraController.Mode.SmoothFollow, s.Camera.mode);
        s.Switch.onClick.Invoke();
        Assert.Equal(VehicleCameraController.Mode.AttachTo, s.Camera.mode);

        // Opening options pauses the game (time scale 0) and hides both the race canvas and the
        // options button.
        s.Option.onClick.Invoke();
        GameObject options = s.Screen("OptionsScreen");
        Assert.True(options.activeSelf);
        Assert.Equal((0f, 0f, 0f), (Time.timeScale, s.Canvas.alpha, s.Option.GetComponent<CanvasGroup>().alpha));
        // The arrow picto marks the default control. ButtonControl swaps to gyro, saves "Gyro"
        // under the "control" preference and shows the gyro controls.
        Assert.True(options.transform.Find("Control/pictoFleche").gameObject.activeSelf);
        Click(options.transform.Find("ButtonControl").gameObject);
        Assert.Equal(EControl.Gyro, s.Manager.Control.Value);
        Assert.Equal("Gyro", PlayerPrefs.GetString("control"));
        Assert.True(options.transform.Find("Control/pictoGyro").gameObject.activeSelf);
        Assert.Equal(1, s.Gyro.alpha);
        // Continue undoes the pause, fades the canvas and button back in and closes options, with
        // sound still on.
        Click(options.transform.Find("ButtonContinue").gameObject);
        Assert.Equal((1f, 1f, 1f), (Time.timeScale, s.Canvas.alpha, s.Option.GetComponent<CanvasGroup>().alpha));
        Assert.False(options.activeSelf);
        Assert.True(Sound.isON);

        // Restart returns to the description with the timer back at 20 s. Because the gyro choice
        // was saved, the tutorial now shows its tilt version.
        s.Manager.SendMessage("Restart");
        Assert.Equal(1, s.Description.alpha);
        Assert.Equal(20, s.Manager.TimeLeft);
        s.Click();
        Assert.Equal(1, s.TutoGyro.alpha);
        s.Click();
        Assert.Equal("4", s.Countdown.text);
    }

    [Fact]
    public void RestartStopsTheRaceLeftBehindAndTheCarDrivesAgainAfterAFinish()
    {
        RaceScene s = RaceScene.Build(1, Race.EGameType.Checkpoint);
        s.Click();
        s.Click();
        Host.StepSeconds(1);
        // After a restart mid-countdown, four more seconds leave the scene on the description with
        // a full timer, so the old countdown does not carry on.
        s.Manager.SendMessage("Restart"); // during the countdown
        Host.StepSeconds(4);
        Assert.Equal((1f, 20f), (s.Description.alpha, s.Manager.TimeLeft));

        s.Go();
        RaceScene.Hit(2, RaceScene.Body(s.Mkr));
        // A restart between finishing and the 3 s results delay keeps the results screen from
        // appearing later and leaves the car active.
        s.Manager.SendMessage("Restart"); // before the end screen
        Host.StepSeconds(3.1f);
        Assert.False(s.Screen("ResultsScreen").activeSelf);
        Assert.True(s.Mkr.activeSelf);

        s.Go();
        RaceScene.Hit(2, RaceScene.Body(s.Mkr));
        Host.StepSeconds(3.1f);
        Assert.True(s.Screen("ResultsScreen").activeSelf);
        // After a full finish, a restart leaves the car drivable again: it reaches "2 km/h" one
        // second after GO, as in a fresh race.
        s.Manager.SendMessage("Restart"); // from the end screen
        s.Go();
        Host.StepSeconds(1);
        Assert.Equal("2 km/h", s.Speed.text);
    }

    [Fact]
    public void RivalRacePlacesTheGridShowsThePlaceAndGivesStarsByPlace()
    {
        // Stage 2 against AI rivals, with difficulties 3, 5 and 7 given in grid order.
        RaceScene s = RaceScene.Build(2, Race.EGameType.IA, 3, 5, 7);
        VehicleIAInput[] rivals = (VehicleIAInput[])Object.FindObjectsOfType(typeof(VehicleIAInput));
        // Rivals are named by grid index, stand at the listed grid slots (x 10, 2, 10), keep their
        // given difficulty, and rival 1 wears the Body1 material.
        Assert.Equal(new[] { "MKR-IA0", "MKR-IA1", "MKR-IA2" }, rivals.Select(r => r.name));
        Assert.Equal(new[] { new Vector3(10, 0.5f, 20), new Vector3(2, 0.5f, 37), new Vector3(10, 0.5f, 52) }, rivals.Select(r => r.transform.position));
        Assert.Equal(new[] { 3, 5, 7 }, rivals.Select(r => r.Difficulty));
        Assert.Equal("Body1", rivals[1].transform.Find("Body").GetComponent<MeshRenderer>().material.name);

        s.Go();
        // GO releases the rivals' constraints too, and the place label starts at "4/4", last of
        // four cars.
        Assert.Equal(RigidbodyConstraints.None, rivals[0].GetComponent<Rigidbody>().constraints);
        Assert.True(s.Position.gameObject.activeInHierarchy);
        Assert.Equal("4/4", s.Position.text);
        // Rival 0 reaches checkpoint 2 first and the player second; rival 1 crossing after the
        // player is disabled.
        RaceScene.Hit(2, RaceScene.Body(rivals[0].gameObject));
        RaceScene.Hit(2, RaceScene.Body(s.Mkr));
        RaceScene.Hit(2, RaceScene.Body(rivals[1].gameObject)); // a rival after the player is braked
        Assert.False(rivals[1].enabled);
        Host.StepSeconds(3.1f);
        // Rival races give stars by place: 2nd place lights two stars and saves rate 2 on stage
        // 502.
        Assert.Equal("2/4", s.Results("Results/Position/Text").GetComponent<UILabel>().text);
        Assert.Equal((true, false), (s.Results("Stars/Star2").GetComponent<UISprite>().enabled, s.Results("Stars/Star3").GetComponent<UISprite>().enabled));
        Assert.Equal(2, rates.GetEtapeByName(502).rate);
    }

    [Fact]
    public void CheckpointRaceOutOfTimeShowsTheFailedScreen()
    {
        RaceScene s = RaceScene.Build(1, Race.EGameType.Checkpoint);
        s.Go();
        // When the 20 s run out, "Race finished" is logged but no Finished banner shows. The
        // failed screen appears after the same 3 s delay, and the stage saves 0 stars without
        // unlocking the next one.
        Host.StepSeconds(20.1f);
        Assert.Contains("Race finished", Host.Log);
        Assert.False(s.Finished.activeSelf);
        Assert.False(s.Screen("ResultScreenFailed").activeSelf);
        Host.StepSeconds(3);
        Assert.True(s.Screen("ResultScreenFailed").activeSelf);
        Assert.False(s.Screen("ResultsScreen").activeSelf);
        Assert.Equal(0, rates.GetEtapeByName(501).rate);
        Assert.False(rates.GetEtapeByName(502).activation);
    }

    [Fact]
    public void J26_OffRoadWarnsThenResetsUnlessBackOnTheRoad()
    {
        RaceScene s = RaceScene.Build(1, Race.EGameType.Checkpoint);
        s.Go();
        // Releasing the accelerator keeps the car from driving on, so the positions set below
        // hold.
        s.Accelerator.OnPointerUp();
        Host.StepSeconds(1);
        Transform car = s.Mkr.transform;

        // At z 100 the car is off the road, and 2.1 s later the warning shows.
        car.position = new Vector3(2, 0, 100);
        Host.StepSeconds(2.1f);
        Assert.True(s.OutOfRoad.activeSelf);
        // Going back to z 20 clears the warning within the next 6 s and leaves the car where it
        // was put.
        car.position = new Vector3(2, 0, 20);
        Host.StepSeconds(6);
        Assert.False(s.OutOfRoad.activeSelf);
        Assert.Equal(20, car.position.z, 3);

        // Staying off the road keeps the car at z 100 at first. 5.5 s later the warning hides and
        // the car is put back at (2, 0, 5).
        car.position = new Vector3(2, 0, 100);
        Host.StepSeconds(2.1f);
        Assert.True(s.OutOfRoad.activeSelf);
        Assert.Equal(100, car.position.z, 3);
        Host.StepSeconds(5.5f);
        Assert.False(s.OutOfRoad.activeSelf);
        Assert.Equal(new Vector3(2, 0, 5), car.position);
    }

    [Fact]
    public void J27_TiltSteersWithADeadZoneHeldByThePairedButton()
    {
        // The gyro control is saved before the build, so the first click already shows the tilt
        // tutorial and the tilt controls.
        PlayerPrefs.SetString("control", "Gyro");
        RaceScene s = RaceScene.Build(1, Race.EGameType.Checkpoint);
        s.Click();
        Assert.Equal((1f, 1f), (s.TutoGyro.alpha, s.Gyro.alpha));
        VehicleController car = s.Mkr.GetComponent<VehicleController>();

        // A sideways tilt of 0.5 steers 0.2 after two frames; 0.05 falls in the dead zone and
        // steers 0.
        Host.Acceleration = new Vector3(0.5f, 0, 0);
        Host.Step(2);
        Assert.Equal(0.2f, car.steerInput, 4);
        Host.Acceleration = new Vector3(0.05f, 0, 0);
        Host.Step(2);
        Assert.Equal(0, car.steerInput);

        // While Right is held, the steer from a -0.5 tilt (-0.2) stays after the tilt returns to
        // zero.
        s.Right.OnPointerDown();
        Host.Acceleration = new Vector3(-0.5f, 0, 0);
        Host.Step(2);
        Host.Acceleration = Vector3.zero;
        Host.Step(2);
        Assert.Equal(-0.2f, car.steerInput, 4);
    }

    [Fact]
    public void J28_RivalZonesTuneARivalOrRestoreItsBaseValues()
    {
        RaceScene s = RaceScene.Build(2, Race.EGameType.IA, 3, 5, 7);
        VehicleIAInput rival = GameObject.Find("MKR-IA1").GetComponent<VehicleIAInput>();
        // A rival entering Zone takes its tuning: difficulty 9, helper offsets 2, 0 and -3,
        // sensibility 1.5 and smooth time 1.
        s.Zone.SendMessage("OnTriggerEnter", RaceScene.Body(rival.gameObject));
        Assert.Equal((9, 2, 0, -3, 1.5f, 1f), (rival.Difficulty, rival.Helper1Offset, rival.Helper2Offset, rival.Helper3Offset, rival.SensibilityFactor, rival.SmoothTime));
        // The player's body enters the same zone between the rival's two entries. BaseZone then
        // restores rival 1's base difficulty 5, zero offsets and unit factors.
        s.Zone.SendMessage("OnTriggerEnter", RaceScene.Body(s.Mkr));
        s.BaseZone.SendMessage("OnTriggerEnter", RaceScene.Body(rival.gameObject));
        Assert.Equal((5, 0, 0, 0, 1f, 1f), (rival.Difficulty, rival.Helper1Offset, rival.Helper2Offset, rival.Helper3Offset, rival.SensibilityFactor, rival.SmoothTime));
    }

    [Fact]
    public void RaceScoreGivesStarsByTimeOrPlaceAndScoresTheTime()
    {
        Race checkpoint = RaceScene.RacePrefab(1, Race.EGameType.Checkpoint), rivals = RaceScene.RacePrefab(2, Race.EGameType.IA, 1);
        // Checkpoint stars follow the time against the 60 s goal: 60.9 s still earns 3, 66 s earns
        // 2, 72 s earns 1 and 73 s earns none. Rival-race stars follow place, with 1st to 4th
        // giving 3 down to 0.
        Assert.Equal(new[] { 3, 2, 1, 0 }, new[] { 60.9f, 66, 72, 73 }.Select(t => Score(checkpoint, t, 4).GetStars()));
        Assert.Equal(new[] { 3, 2, 1, 0 }, new[] { 1, 2, 3, 4 }.Select(p => Score(rivals, 90, p).GetStars()));
        // A score never marked finished earns no stars.
        Assert.Equal(0, new RaceScore(checkpoint, 2).GetStars());
        // 50 s scores 90000 + (60 − 50) × 1563 = 105630; 200 s, far past the goal, scores 0.
        Assert.Equal(105630, Score(checkpoint, 50, 4).TotalScore);
        Assert.Equal(0, Score(checkpoint, 200, 4).TotalScore);
        // 75.5 s shows as "01:15", dropping the fraction.
        Assert.Equal("01:15", Score(checkpoint, 75.5f, 4).FormatedTime);
    }

    [Fact]
    public void RaceScoreSaveKeepsTheBestStarsAndUnlocksTheNextStage()
    {
        Race race = RaceScene.RacePrefab(2, Race.EGameType.IA, 1);
        // With route 5 and stage 2 current, saves land on stage 502.
        rates.currentParcours = 5;
        rates.currentEtape = 2;
        // A 4th place earns 0 stars and leaves 503 locked. Later saves at 2nd and 3rd place keep
        // the better 2 stars.
        Score(race, 90, 4).SaveScore();
        Assert.False(rates.GetEtapeByName(503).activation);
        Score(race, 90, 2).SaveScore();
        Score(race, 90, 3).SaveScore();
        Assert.Equal(2, rates.GetEtapeByName(502).rate);
        // The saved "Rates" preference holds stage 502 with rate 2 followed by stage 503 with rate
        // 0.
        Assert.Contains("502/False/2/503/True/0/", PlayerPrefs.GetString("Rates"));
        // Moving to stage 5 and winning writes 3 stars on stage 505.
        rates.currentEtape = 5;
        Score(race, 90, 1).SaveScore();
        Assert.Equal(3, rates.GetEtapeByName(505).rate);
    }

    static RaceScore Score(Race race, float time, int position)
    {
        // Each helper score is marked finished before its time and place are set; the unfinished
        // case is built directly instead.
        RaceScore score = new RaceScore(race, 2);
        score.SetFinished(true);
        score.SetTotalTime(time);
        score.SetPosition(position);
        return score;
    }
}
