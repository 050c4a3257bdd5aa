/*
 * Runs a single race from setup to result screen. Awake sets up controls and reads saved
 * preferences, and Start calls Init with "Race" plus the stage number. Init instantiates the race,
 * places and freezes the player car, and spawns frozen opponents; taps in Update go from the
 * description screen to the tutorial and then to Play. Play's countdown coroutine releases the
 * opponents, starts the clock, and releases the player once the accelerator is held. Checkpoint
 * hits add time or end the race through StopRace, which saves the score, destroys the race and
 * raises OnFinished; the result screen follows three seconds later.
 */
using EVP;
using FG;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class RaceManager : Singleton<RaceManager>
{
    /// <summary>
    /// StopRace raises this with true only when the score earns at least one star, not merely on
    /// finishing.
    /// </summary>
    public delegate void Finished(bool success);
    public event Finished OnFinished;

    public delegate void Started();
    public event Started OnStart;

    /// <summary>
    /// CurrentTime counts up from zero at Play, but only while _isPlaying. TimeLeft counts down
    /// only in Checkpoint races.
    /// </summary>
    public float CurrentTime { get; private set; }
    public float TimeLeft { get; private set; }
    public RaceScore Score { get; private set; }

    [SerializeField]
    VehicleCameraController _vcc;
    [SerializeField]
    GameObject _mkrGo;
    [SerializeField]
    GyroControl _gyroControlGO;
    [SerializeField]
    GameObject _simpleControlGO;
    [SerializeField]
    CanvasGroup _controlCanvas;
    [SerializeField]
    Button _optionButton;
    [SerializeField]
    AxisTouchButton _acceleratorButton;
    [SerializeField]
    AxisTouchButton _brakeButton;
    [SerializeField]
    GameObject _backgroundTuto;
    [SerializeField]
    Button _switchButton;
    [SerializeField]
    RectTransform _uiInfoContentRT;
    [SerializeField]
    GameObject _positionUIGo;
    [SerializeField]
    GameObject _positionSeparatorUIGo;
    [SerializeField]
    CanvasGroup _canvasOffroad;

    [SerializeField]
    CanvasGroup _descriptionScreen;
    [SerializeField]
    CanvasGroup _tutorialScreen;
    [SerializeField]
    CanvasGroup _tutorialScreenGyro;
    [SerializeField]
    CanvasGroup _tutorialScreenWeb;
    [SerializeField]
    CanvasGroup _endScreen;

    [SerializeField]
    Computations _computations;
    [SerializeField]
    Text _countdownText;
    [SerializeField]
    Text _timeLeftText;
    [SerializeField]
    Text _speed;
    [SerializeField]
    Text _position;
    [SerializeField]
    UIDescription _uiDescription;
    [SerializeField]
    GameObject _OutOfRoadGO;
    [SerializeField]
    GameObject _RaceFinishedGO;
    [SerializeField]
    GameObject _brakeGyroPosGO;
    [SerializeField]
    CheckVehicleOutOfRoad _checkVehicleOutOfRoad;

    Race _race;
    List<Rigidbody> _vehicleIA;
    Coroutine _countdownCoroutine;

    int _nbChecpoint;
    bool _isPlaying;

    /// <summary>
    /// Starts at 4. Every assignment passes through _startCountdown_OnValueChanged, which plays the
    /// beeps.
    /// </summary>
    EventData<float> _startCountdown = new EventData<float>();

    /// <summary>
    /// Spacing in metres for the opponent starting grid built in Init.
    /// </summary>
    int _offsetIA_X = 8;
    int _offsetIA_Z = 2;

    int _selectedEtape;
    string _currentRace;

    List<GameObject> _mkrAudios;
    bool _sound;

    public EventData<EControl> Control = new EventData<EControl>();

    #region enum
    public enum EScreen { None, Tuto, Description, End };
    #endregion


    Vector3 _posAccelerationSimple = new Vector3(-20, 180, 0);
    Vector3 _posBrakeSimple = new Vector3(-20, 20, 0);
    Vector3 _posAccelerationGyro = new Vector3(-20, 20, 0);
    Vector3 _posBrakeGyro = new Vector3(-1404.37f, 20, 0);

 

    float _cameraAnimationTime = 1f;

    Vector3 _startPosCamera = new Vector3(0, 0.6f, 7.5f);
    Vector3 _startRotationCamera = new Vector3(32, 0, 0);

    EScreen _currentScreen;

    /// <summary>
    /// Opponents that passed the last checkpoint before the player did. The player's place is this
    /// plus one.
    /// </summary>
    int _nbVehicleFinish;

    VehicleController _vehicleController;
    Rigidbody _mkrMainRigidbody;
    float _mkrDrag;
    Coroutine _resetVehicleIfOutOfRoadCor;
    bool _isReadyToPlay;
    AxisTouchButton[] _atb;
    Camera _mainCamera;
    bool _animCamera;

    void Awake()
    {
        // Kept off until Init has placed the race and the car.
        _vcc.enabled = false;
        _mainCamera = Camera.main;

        _atb = _simpleControlGO.GetComponentsInChildren<AxisTouchButton>();

        _switchButton.onClick.AddListener(() =>
        {
            if (_vcc.mode == VehicleCameraController.Mode.AttachTo)
            { 
               _vcc.mode = VehicleCameraController.Mode.SmoothFollow;
            }
            else
            {
                _vcc.mode = VehicleCameraController.Mode.AttachTo;
            }
        });

        _gyroControlGO.enabled = false;
        // Simple is assigned before subscribing, so this default skips the layout handler.
        // Enum.Parse throws if the saved string is not an EControl name.
        Control.Value = EControl.Simple;

        Control.OnValueChanged += Control_OnValueChanged;
        if (PlayerPrefs.HasKey("control"))
            Control.Value = (EControl)(System.Enum.Parse(typeof(EControl), PlayerPrefs.GetString("control")));


        // Restart replaces this object, because the countdown leaves it at 0.
        _startCountdown.Value = 4;
        _startCountdown.OnValueChanged += _startCountdown_OnValueChanged; ;

        _vehicleIA = new List<Rigidbody>();

        _vehicleController = _mkrGo.GetComponent<VehicleController>();
        _mkrMainRigidbody = _mkrGo.GetComponent<Rigidbody>();
        // Kept so Init can restore it after StopRace sets the drag to 1.
        _mkrDrag = _mkrMainRigidbody.drag;
        _countdownText.gameObject.SetActive(false);


        // The options collider stays off until Play.
        _computations.Options.GetComponent<BoxCollider>().enabled = false;


        // Defaults to stage 1. Start builds the prefab path from it, so stage 2 loads "Race2".
        if (PlayerPrefs.HasKey("CurrentEtape"))
        {
            _selectedEtape = PlayerPrefs.GetInt("CurrentEtape");
        }
        else
        {
            _selectedEtape = 1;
        }

        _optionButton.onClick.AddListener(() => {
            _computations.OnClickOptions();
            ShowOption(false);
            HideMainCanvas(true);
        });

        
 
        ShowUIFromPlateform();
    }

    void Start()
    {
        _checkVehicleOutOfRoad.IsOutOfRoad.OnValueChanged += IsOutOfRoad_OnValueChanged;

        OnFinished += RaceManager_OnFinished;

        // Init runs in Start, after every Awake has set up the fields it uses.
        Init("Race"+ _selectedEtape);
    }

    void Update()
    {
        // Any click or tap moves Description to Tuto. A second one hides all screens and calls
        // Play. Other screens ignore clicks.
        if (Input.GetMouseButtonDown(0))
        {
            if (_currentScreen == RaceManager.EScreen.Description)
            {
                ShowScreen(EScreen.Tuto);
            }
            else if (_currentScreen == RaceManager.EScreen.Tuto)
            {
                ShowScreen(EScreen.None);
                Play();
            }
        }

        // Polls the global sound flag, but only after the tutorial screen has set _isReadyToPlay.
        // _sound stores the last applied state, so this runs only when the flag changes.
        if (_sound != Sound.isON && _isReadyToPlay)
        {
            ActiveSound(Sound.isON);
        }
    }

    void FixedUpdate()
    {
        if (_isPlaying)
        {
            if (!string.IsNullOrEmpty(_countdownText.text))
            {
                // Hides the countdown while the options screen is open, but only while there is
                // text to show.
                _countdownText.gameObject.SetActive(!_computations.OptionsScreen.activeSelf);
            }


            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the clock moves by
            // one physics step per call.
            CurrentTime += Time.deltaTime;

            if (_race != null && _race.GameType == Race.EGameType.Checkpoint)
            {
                TimeLeft -= Time.deltaTime;
                // Truncates for display, so 12.7 seconds left shows "12 s".
                _timeLeftText.text = ((int)TimeLeft).ToString() + " s";

                if (TimeLeft <= 0)
                {
                    // StopRace clears _isPlaying, so this fires only once.
                    StopRace(false);
                }
            }
            else {
                _timeLeftText.text = Utils.FormatedTime((int)CurrentTime);
            }

            SetSpeedText(_vehicleController.m_speed);

            if (_race.GameType == Race.EGameType.IA)
            {
                // The "/4" matches the fixed count of 4 that GetPosition starts from.
                _position.text = GetPosition().ToString() + "/4";
            }
        }
        else {
            SetSpeedText(0);
        }
    }

    void ShowUIFromPlateform() {
        // The local is always true, so the simple controls and both pedal buttons are always
        // shown.
        bool angdroid = true;

        _simpleControlGO.SetActive(angdroid);
        _acceleratorButton.gameObject.SetActive(angdroid);
        _brakeButton.gameObject.SetActive(angdroid);
        

        
    }

    void SetSpeedText(float speed)
    {
        // Reversing shows as 0. The value is converted from m/s to km/h, so 10 m/s shows "36
        // km/h".
        if (speed < 0) speed = 0;
        speed *= 3.6f;
        _speed.text = ((int)speed).ToString() + " km/h";

        
    }

    void ActiveSound(bool active)
    {
        _sound = active;

        foreach (var item in _mkrAudios)
        {
            item.SetActive(active);
        }
    }

    void Control_OnValueChanged(object sender, EventData<EControl>.EventDataArgs e)
    {
        // Both layouts are hidden and the touch buttons disabled first. Then only the chosen
        // layout is turned back on.
        _gyroControlGO.GetComponent<CanvasGroup>().alpha = 0f;
        _gyroControlGO.enabled = false;
        _simpleControlGO.GetComponent<CanvasGroup>().alpha = 0;

        EnableLeftRightBtn(false);

        RectTransform brakeRT = _brakeButton.GetComponent<RectTransform>();
        float brakeWidth = brakeRT.sizeDelta.x / 2;

        if (e.Value == EControl.Simple)
        {
            _acceleratorButton.GetComponent<RectTransform>().anchoredPosition = _posAccelerationSimple;
            // The brake button is reparented for each layout: under the control canvas for Simple,
            // and under _brakeGyroPosGO for Gyro.
            _controlCanvas.transform.AddChildNormalized(_brakeButton.transform, true);
            
            _brakeButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-85f, 85f);

            _simpleControlGO.GetComponent<CanvasGroup>().alpha = 1;

            EnableLeftRightBtn(true);
            

        }
        else
        {
            _acceleratorButton.GetComponent<RectTransform>().anchoredPosition = _posAccelerationGyro;
            _brakeGyroPosGO.transform.AddChildNormalized(_brakeButton.transform, true);

            _brakeButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-65, 65);

            _brakeButton.gameObject.SetActive(true);
            _gyroControlGO.GetComponent<CanvasGroup>().alpha = 1f;
            _gyroControlGO.enabled = true;

        }
    }

    void EnableLeftRightBtn(bool enable) {
        
        // These are the touch buttons found under the simple control object in Awake.
        foreach (var item in _atb)
        {
            item.enabled = enable;
        }
    }

    public void ChangeControl() {

        if (Control.Value == EControl.Simple)
        {
            Control.Value = EControl.Gyro;
        }
        else {
            Control.Value = EControl.Simple;
        }

        // Stored as the enum name, so Awake can parse it back on the next launch.
        PlayerPrefs.SetString("control", Control.Value.ToString());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// ResetRace must run before the new race is built, so the previous race and its opponents are
    /// destroyed first.
    /// </summary>
    public void Init(string racePath)
    {
        // The player's audio is added first, then each opponent's; ActiveSound switches them all
        // together.
        _mkrAudios = new List<GameObject>();

        _RaceFinishedGO.SetActive(false);
        _currentRace = racePath;
        ResetRace();
        _countdownText.gameObject.SetActive(false);

        ShowScreen(EScreen.Description);

        _race = SF.Prefabs.Instantiate<Race>(racePath);
        _mkrGo.transform.localPosition = _race.StartPosition;
        _mkrGo.transform.localEulerAngles = _race.StartRotation;
        // The car stays frozen until CountdownStartProcess sees the accelerator pressed.
        _mkrMainRigidbody.constraints = RigidbodyConstraints.FreezeAll;
        // After a finish, the car gets back the drag and the input StopRace took.
        _mkrMainRigidbody.drag = _mkrDrag;
        _mkrGo.GetComponent<VehicleCrossPlatformInput>().enabled = true;
        _mkrAudios.Add(_mkrGo.transform.Find("Audio").gameObject);

        if (_race.GameType == Race.EGameType.IA)
        {
            int count = 0;
            int division = 0;

            // Opponents fill a two-column grid ahead of the start. Index 0: x = start + 8, z =
            // start + 15. Index 1: x = start, z = start + 2 + 30. Index 2: x = start + 8, z =
            // start + 2 + 45. Index 3: x = start, z = start + 4 + 60.
            foreach (var item in _race.VehicleIAInput)
            {

                Rigidbody rb = SF.Prefabs.Instantiate<Rigidbody>("MKR-IA");
                rb.gameObject.name = "MKR-IA" + count;
                _vehicleIA.Add(rb);

                _mkrAudios.Add(rb.transform.Find("AudioSimplyfied").gameObject);

                rb.GetComponent<VehicleIAInput>().InitIA(item.Difficulty);

                rb.transform.transform.localEulerAngles = Vector3.zero;
                float posX = 0;
                if (count % 2 != 0)
                {
                    division++;
                }
                else
                {
                    posX = 1;
                }

                float xPos = _race.StartPosition.x + posX * _offsetIA_X;
                float zPos = _race.StartPosition.z + division * _offsetIA_Z + (count + 1) * 15;

                rb.transform.localPosition = new Vector3(xPos, item.Yposition, zPos);
                rb.transform.localEulerAngles = new Vector3(item.Rotation.x, item.Rotation.y, item.Rotation.z);


                if (item.MaterialBody != null && item.MaterialWindow != null)
                {
                    rb.GetComponent<VehicleMaterials>().Init(item.MaterialBody, item.MaterialWindow);
                }

                // Opponents stay frozen until the countdown reaches zero.
                rb.constraints = RigidbodyConstraints.FreezeAll;
                count++;
            }
        }
        else
        {
            // Only Checkpoint races use TimeLeft, starting from the race's value.
            TimeLeft = _race.TimeLeftStart;
        }

        _uiDescription.Init(_race.TitleDescriptionKey, _race.TextDescriptionKey, _race.RaceSprite);
        // RaceScore receives the checkpoint count as its step score.
        _nbChecpoint = _race.CheckpointsCollider.Length;
        Score = new RaceScore(_race, _nbChecpoint);



        foreach (var item in _race.CheckpointsCollider)
        {
            item.OnCollision += CheckpointCollider_OnCollision;
        }

        _vcc.enabled = true;

        // Sound stays off until the tutorial screen turns it on.
        ActiveSound(false);

        // The info panel moves left when the position display is shown in IA races. Its y stays at
        // -70.
        int ycount = -70;
        if (_race.GameType == Race.EGameType.IA)
        {
            _positionUIGo.gameObject.SetActive(true);
            _positionSeparatorUIGo.gameObject.SetActive(true);
            _uiInfoContentRT.anchoredPosition = new Vector3(-342, ycount);
        }
        else
        {
            _positionUIGo.gameObject.SetActive(false);
            _positionSeparatorUIGo.gameObject.SetActive(false);
            _uiInfoContentRT.anchoredPosition = new Vector3(-283.5f, ycount);
        }
    }


    public void Play()
    {
        _computations.Options.GetComponent<BoxCollider>().enabled = true;
        CurrentTime = 0;
        // The car must be re-activated, because WaitForShowEndScreen hides it after each race.
        _mkrGo.gameObject.SetActive(true);


        EnableScreen(_controlCanvas, true);
        // Any running countdown is stopped first, so two can never drive the same text and flags.
        if (_countdownCoroutine != null)
            StopCoroutine(_countdownCoroutine);
        _countdownCoroutine = StartCoroutine(CountdownStartProcess());

        // Raised right away, before the countdown ends.
        if (OnStart != null)
            OnStart();
    }

    public void StopRace(bool finished)
    {
        _isPlaying = false;

        // Brakes the car and cuts player input, so it slows to a stop instead of being frozen.
        _mkrMainRigidbody.drag = 1;
        _vehicleController.steerInput = 0;
        _vehicleController.brakeInput = 1;
        _mkrGo.GetComponent<VehicleCrossPlatformInput>().enabled = false;

        _countdownText.gameObject.SetActive(false);

        Score.SetFinished(finished);
        Score.SetTotalTime(CurrentTime);
        // With two opponents already finished, the player is third. WaitForShowEndScreen later
        // overwrites this with -1 outside IA races.
        Score.SetPosition(_nbVehicleFinish + 1);

        // The score is filled and saved before ResetRace destroys the race.
        Score.SaveScore();
        ResetRace();

        Debug.Log("Race finished");
        Debug.Log("SCORE nb Stars: " + Score.GetStars());
        Debug.Log("SCORE SCORE: " + Score.TotalScore);
        Debug.Log("SCORE time: " + Score.FormatedTime);

        if (OnFinished != null)
            OnFinished(Score.GetStars() > 0);
    }

    public void Restart()
    {
        _isPlaying = false;
        // The countdown or end screen of the race left behind must not run on into the new one.
        StopAllCoroutines();
        // A fresh EventData at 4 needs the beep handler subscribed again.
        _startCountdown = new EventData<float> { Value = 4 };
        _startCountdown.OnValueChanged += _startCountdown_OnValueChanged;
        ResetRace();
        if (!string.IsNullOrEmpty(_currentRace))
        {
            Init(_currentRace);
        }

    }

    /// <summary>
    /// Destroys the opponents and the race instance but keeps the player car. _race still holds the
    /// destroyed object until Init replaces it.
    /// </summary>
    void ResetRace()
    {
        _isReadyToPlay = false;
        _countdownText.gameObject.SetActive(false);
        
        StopResetVehicle();
        _nbVehicleFinish = 0;

        foreach (var item in _vehicleIA)
        {
            Destroy(item.gameObject);
        }

        _vehicleIA = new List<Rigidbody>();


        if (_race != null)
        {
            Destroy(_race.gameObject);
        }
    }

    public void HideMainCanvas(bool hide)
    {
        // Only the alpha changes; raycast blocking is left as it was.
        _canvasOffroad.alpha = hide?0:1;
    }

    public void ShowOption(bool show)
    {
        var optionCG = _optionButton.GetComponent<CanvasGroup>();
        optionCG.alpha = show ? 1 : 0;
        optionCG.interactable = show;
        optionCG.blocksRaycasts = show;

    }

    /// <summary>
    /// Starts from last place and moves up one place for each opponent whose curve position id is
    /// lower than the player's. Being ahead of two out of three gives 2. Ties do not count.
    /// </summary>
    int GetPosition()
    {
        int count = 4;

        int playerPos = _vehicleController.GetCurvePositionID();

        foreach (var item in _vehicleIA)
        {
            int iaPos = item.GetComponent<VehicleController>().GetCurvePositionID();

            if (playerPos > iaPos) count--;
        }


        return count;
    }

    /// <summary>
    /// Every screen is hidden first, so exactly one of the listed screens is shown afterwards, or
    /// none for None.
    /// </summary>
    void ShowScreen(EScreen screen)
    {
        _currentScreen = screen;

        EnableScreen(_controlCanvas, false);
        EnableScreen(_descriptionScreen, false);
        EnableScreen(_tutorialScreen, false);
        EnableScreen(_endScreen, false);
        EnableScreen(_tutorialScreenGyro, false);
        EnableScreen(_tutorialScreenWeb, false);

        
        

        _backgroundTuto.SetActive(false);

        switch (screen)
        {
            case EScreen.Tuto:
                // Reaching the tutorial marks the race ready, which lets Update apply the sound
                // setting.
                _isReadyToPlay = true;
                ActiveSound(Sound.isON);
                _backgroundTuto.SetActive(true);

                if (Control.Value == EControl.Simple)
                    EnableScreen(_tutorialScreen, true);
                else
                    EnableScreen(_tutorialScreenGyro, true);

                // The controls are visible but let clicks through, so the pedals can't be pressed
                // until the countdown ends and enables raycasts.
                EnableScreen(_controlCanvas, true, false);
                
                break;

            case EScreen.Description:
                EnableScreen(_descriptionScreen, true);
                break;

            case EScreen.End:
                EnableScreen(_endScreen, true);
                break;
            
        }
    }

    void EnableScreen(CanvasGroup canvasGroup, bool enable, bool? raycast = null)
    {
        canvasGroup.alpha = enable ? 1 : 0;
        // With no override, raycasts follow visibility. (cg, true, false) shows the group but lets
        // clicks pass through.
        canvasGroup.blocksRaycasts = !raycast.HasValue ? enable : raycast.Value;
    }

    void CheckpointCollider_OnCollision(CheckpointCollider checkpointCollider, bool isPlayer, Collider collider)
    {
        if (isPlayer)
        {
            // The player's last checkpoint ends the race as finished. Any other checkpoint adds
            // its time, which only Checkpoint races read.
            if (checkpointCollider.IsLastCheckpoint)
            {
                StopRace(true);
            }
            else {
                TimeLeft += checkpointCollider.AddTime;
            }
        }
        else if (checkpointCollider.IsLastCheckpoint)
        {
            // Only an opponent's last checkpoint counts. The collider's parent must carry the
            // Rigidbody, VehicleIAInput and VehicleController that get braked.
            _nbVehicleFinish++;
            collider.transform.parent.GetComponent<Rigidbody>().drag = 1;
            collider.transform.parent.GetComponent<VehicleIAInput>().enabled = false;
            collider.transform.parent.GetComponent<VehicleController>().brakeInput = 1;
            collider.transform.parent.GetComponent<VehicleController>().steerInput = 0;

           
           

        }
    }

    IEnumerator CountdownStartProcess()
    {
        _countdownText.gameObject.SetActive(true);
        // From 4, the display shows 4, 3, 2 and 1, each for about one second of frames. The loop
        // ends once the value drops below 1, roughly three seconds in.
        float localCountdown = _startCountdown.Value;
        while (localCountdown >= 1)
        {
            _startCountdown.Value = (int)localCountdown;
            _countdownText.text = _startCountdown.Value.ToString();

            localCountdown -= Time.deltaTime;
            yield return null;
        }

        // Setting 0 plays the final beep through the value handler.
        _startCountdown.Value = 0;

        foreach (var item in _vehicleIA)
        {
            item.constraints = RigidbodyConstraints.None;
        }

        _countdownText.text = "GO !";
        _controlCanvas.interactable = true;
        _controlCanvas.blocksRaycasts = true;

        // The clock starts at "GO !", so any delay before the player presses the accelerator
        // counts toward the time.
        _isPlaying = true;
        while (!CheckPressedAccelerator())
        {
            yield return null;
        }

        _mkrMainRigidbody.constraints = RigidbodyConstraints.None;

        // "GO !" stays on screen for half a second after the car is released.
        yield return new WaitForSeconds(0.5f);

        _countdownText.text = string.Empty;
        _countdownText.gameObject.SetActive(false);
    }

    void IsOutOfRoad_OnValueChanged(object sender, EventData<bool>.EventDataArgs e)
    {
        // Entering the off-road state restarts the countdown to reset. Leaving it cancels the
        // countdown and hides the warning.
        if (e.Value)
        {
            StopResetVehicle();
            _resetVehicleIfOutOfRoadCor = StartCoroutine(ResetVehicleIfOutOfRoad());
        }
        else
        {
            StopResetVehicle();
        }
    }

    void StopResetVehicle()
    {
        if (_resetVehicleIfOutOfRoadCor != null)
            StopCoroutine(_resetVehicleIfOutOfRoadCor);

        _OutOfRoadGO.SetActive(false);
    }

    IEnumerator ResetVehicleIfOutOfRoad()
    {
        // The warning appears after 1 second. The car is reset 5.5 seconds later, 6.5 seconds
        // after leaving the road.
        yield return new WaitForSeconds(1);
        _OutOfRoadGO.SetActive(true);
        StartCoroutine(ReactiveUIDebug(_OutOfRoadGO.transform));  
        yield return new WaitForSeconds(5.5f);
        _vehicleController.ResetVehicle();
        _OutOfRoadGO.SetActive(false);
    }

    void RaceManager_OnFinished(bool success)
    {
        EnableScreen(_controlCanvas, false);
        _RaceFinishedGO.SetActive(success);
        if (success)
        {
            StartCoroutine(ReactiveUIDebug(_RaceFinishedGO.transform));
        }
        
        // The end screen waits three seconds whether or not the race succeeded.
        StartCoroutine(WaitForShowEndScreen(success));
    }

    IEnumerator WaitForShowEndScreen(bool success)
    {
        yield return new WaitForSeconds(3f);

        _RaceFinishedGO.SetActive(false);
        if (_race.GameType != Race.EGameType.IA)
        {
            // Outside IA races the position is set to -1 before the result is shown.
            Score.SetPosition(-1);
        }

        if (success)
        {
            _computations.ShowResultScreen(
            false,
            Score.GetStars(),
            Score.FormatedTime,
            Utils.FormatedTime((int)_race.TargetTime),
            Score.TotalScore,
            Score.Position
        );

        }
        else{


            _computations.ShowResultFailedScreen();
        }
        
        

        foreach (var item in _vehicleIA)
        {
            item.gameObject.SetActive(false);
        }

       

        // The player car is only hidden: it is assigned in the inspector, and Restart and Play use
        // it again.
        _mkrGo.SetActive(false);

        StopResetVehicle();
    }

    bool CheckPressedAccelerator()
    {

        return _acceleratorButton.isPressed;
    }

    void _startCountdown_OnValueChanged(object sender, EventData<float>.EventDataArgs e)
    {
        // The value is truncated, so 3.4 plays "beep-01", 0 plays "beep-02", and negative values
        // play nothing.
        if ((int)e.Value > 0)
        {
            GlobalSingleton<PlaySound>.Instance.Play("beep-01");
        }
        else if ((int)e.Value == 0)
        {
            GlobalSingleton<PlaySound>.Instance.Play("beep-02");
        }
    }

    void OnDestroy()
    {
        OnFinished -= RaceManager_OnFinished;
    }

    IEnumerator ReactiveUIDebug(Transform tr)
    {
        // Find returns null when there is no child named "Text", and .gameObject then throws.
        var goToDebug = tr.transform.Find("Text").gameObject;

        goToDebug.SetActive(false);

        // The text stays hidden for one frame before being shown again.
        yield return new WaitForEndOfFrame();

        goToDebug.SetActive(true);

    }
}
