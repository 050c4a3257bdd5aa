/*
 * Drives one vehicle's Rigidbody, either as the player truck (_isIA false), throttled by a slider
 * and an Optiroll button, or as a traffic car. Awake finds wheel transforms by child name, and
 * Start gives each one a WheelCollider. Each physics step, GetInput sets throttle from the role's
 * logic, and then ApplyThrottle turns it into a forward force. Traffic cars either alternate
 * driving and braking on a random timer, follow the vehicle or trigger ahead, or drive the
 * opposite way and respawn. Update copies collider poses onto the wheel meshes and, for the
 * player, raises _isStop and switches the Optiroll blink.
 */
using UnityEngine;

public class ObjectCar : MonoBehaviour
{
    /// <summary>
    /// Changes the freeze test in GetInput: when set, the car freezes while reversing only if
    /// throttle is strictly negative, not when it is zero.
    /// </summary>
    [SerializeField]
    bool _isK;

    [SerializeField]
    public bool _isIA;

    [SerializeField]
    public bool _isStopAndGoIA;

    [SerializeField]
    public bool _isFollowing;

    [SerializeField]
    public bool _isOppositeWay;
    /// <summary>
    /// Seconds counted by StopAndGoBehavior while _isChronoIAOn is true; set back to 0 each time
    /// _stopIA flips.
    /// </summary>
    float _chronoIA;
    bool _isChronoIAOn;
    bool _stopIA;

    /// <summary>
    /// Raised every frame for the player: true when the world velocity z is exactly 0, false
    /// otherwise.
    /// </summary>
    public delegate void _isStopEvent(bool value);
    public event _isStopEvent _isStop;

    /// <summary>
    /// Set each physics step by GetInput and read by ApplyThrottle, where its sign picks _maxPower
    /// or _maxBrakeForce.
    /// </summary>
    public float throttle;
    /// <summary>
    /// Maps a slider value s to 2s - 1, so 0 gives -1, 0.5 gives 0 and 0.75 gives 0.5.
    /// </summary>
    float _throttleBySlider;
    /// <summary>
    /// Velocity in the car's local space, refreshed in Update; z is forward speed whatever the
    /// heading.
    /// </summary>
    public Vector3 relativeVelocity;
    [SerializeField]
    private float _wheelRadius = 0.67f;  
    [SerializeField]
    private float _suspensionRange = 0.15f; 
    [SerializeField]
    private float _suspensionDamper = 4500f; 
    [SerializeField]
    private float _suspensionSpringFront = 35000f;  
    [SerializeField]
    private float _suspensionSpringRear = 35000f;   
    /// <summary>
    /// Compared against |relativeVelocity.z| * 3.6 in GetInput; 160 is exceeded above about 44.4
    /// units per second.
    /// </summary>
    public float topSpeed = 160f; 
    [SerializeField]
    private float _maxPower = 300f; 
    [SerializeField]
    private float _maxBrakeForce = 300f;
    [SerializeField]
    private Transform _centerOfMass;
    /// <summary>
    /// For the player this holds every truck wheel, rear names included, in slots 0 to 7; for
    /// traffic it holds all four wheels. All of them keep the front spring.
    /// </summary>
    private Transform[] _frontWheels;
    /// <summary>
    /// Trailer wheels, filled only when "remorque_boite" is found; these are the only wheels that
    /// get _suspensionSpringRear.
    /// </summary>
    private Transform[] _rearWheels;
    /// <summary>
    /// Front entries come first, then rear entries, in the order SetupWheelColliders walks them.
    /// </summary>
    private Wheel[] _wheels;
    private float _wheelCount;
    [SerializeField]
    private int _numFrontWheels;
    [SerializeField]
    private int _numRearWheels;
    /// <summary>
    /// Scratch field reused by SetupWheel; each call assigns a new Wheel, so every returned wheel
    /// is a separate object.
    /// </summary>
    private Wheel wheel;
    [SerializeField]
    private Transform _rayTransform;
    /// <summary>
    /// The last distance FollowingBehavior accepted. Its starting value of 1000 means any first
    /// detection under 1003 is accepted.
    /// </summary>
    float _oldColDist = 1000f;
    /// <summary>
    /// Only opposite-way cars set _spawnPos; they also take _UnspawnPos from the truck instead of
    /// the traffic point.
    /// </summary>
    private Transform _spawnPos;
    private Transform _UnspawnPos;
    public bool isInDanger;    
    UIButtonColor _optirollButton;
    /// <summary>
    /// Local velocity captured on the first step after Optiroll turns on; its z is the speed that
    /// GetInput then holds.
    /// </summary>
    Vector3 _optirollVelocity;
    /// <summary>
    /// Stays true while the Optiroll button is off, so the next toggle captures the current speed
    /// afresh.
    /// </summary>
    bool _isNewOptiroll = true;
    /// <summary>
    /// Set when Optiroll is clicked while the slider is held; it stops OnSliderChange from
    /// cancelling Optiroll until the slider is released.
    /// </summary>
    bool _optiRollBlock;
    UIBoutonClignote _clignoteOptiRoll;
    /// <summary>
    /// Seconds spent with _isAtStop set, added in Update; ObstacleIsDetected holds the car at a
    /// stop trigger while this is under 4.
    /// </summary>
    float _stopTimer;
    bool _isAtStop;
    bool _firstTimeStop;
    Vector3 _screenPos;
    /// <summary>
    /// Masks built in Start: bit 12 for vehicles and bit 0 (Unity's Default layer) for road
    /// triggers.
    /// </summary>
    LayerMask _carLayer, _defaultLayer;
    bool _sliderPressState;

    /// <summary>
    /// True while an opposite-way car waits above the spawn point for Time.time to pass
    /// _respawnTime.
    /// </summary>
    private bool _respawn;
    private float _respawnTime;

    private void Awake()
    {
        // Both roles need this object: the player takes its wheels from it, and opposite-way
        // traffic takes its "UnspawnPoint".
        GameObject truck = GameObject.FindWithTag("truck_main");
        if (_isIA == false)
        {
            // Inactive children are searched too; if several buttons have the tag, the last one
            // found wins.
            UIButtonMessage[] allButtons = GameObject.Find("UI Root (2D)").GetComponentsInChildren<UIButtonMessage>(true);
            foreach(UIButtonMessage button in allButtons)
            {
                if(button.gameObject.tag == "OptiRollButton")
                {
                    _optirollButton = button.gameObject.GetComponent<UIButtonColor>();
                }
            }
            _clignoteOptiRoll = _optirollButton.GetComponent<UIBoutonClignote>();
            // Slots are filled by child name, and a name that is not found leaves its slot null.
            _frontWheels = new Transform[_numFrontWheels];
            if (truck.transform.Find("truck_roue_avt_droite") != null)
            {
                _frontWheels[0] = truck.transform.Find("truck_roue_avt_droite").transform;
            }
            if (truck.transform.Find("truck_roue_avt_gauche") != null)
            {
                _frontWheels[1] = truck.transform.Find("truck_roue_avt_gauche").transform;
            }
            if (truck.transform.Find("truck_roue_avt_droite_2") != null)
            {
                _frontWheels[2] = truck.transform.Find("truck_roue_avt_droite_2").transform;
            }
            if (truck.transform.Find("truck_roue_avt_gauche_2") != null)
            {
                _frontWheels[3] = truck.transform.Find("truck_roue_avt_gauche_2").transform;
            }
            if (truck.transform.Find("truck_roue_arr_droite") != null)
            {
                _frontWheels[4] = truck.transform.Find("truck_roue_arr_droite").transform;
            }
            if (truck.transform.Find("truck_roue_arr_gauche") != null)
            {
                _frontWheels[5] = truck.transform.Find("truck_roue_arr_gauche").transform;
            }
            if (truck.transform.Find("truck_roue_arr_droite_2") != null)
            {
                _frontWheels[6] = truck.transform.Find("truck_roue_arr_droite_2").transform;
            }
            if (truck.transform.Find("truck_roue_arr_gauche_2") != null)
            {
                _frontWheels[7] = truck.transform.Find("truck_roue_arr_gauche_2").transform;
            }
            // Empty by default, so the size sum in Start and the rear loop both work when there is
            // no trailer.
            _rearWheels = new Transform[0];

            // GameObject.Find only returns active objects, so an inactive trailer gets no wheel
            // colliders.
            if(GameObject.Find("remorque_boite") != null)
            {
                _rearWheels = new Transform[6];
                if (GameObject.Find("remorque_boite").transform.Find("remorque_roue_01_droite") != null)
                {
                    _rearWheels[0] = GameObject.Find("remorque_boite").transform.Find("remorque_roue_01_droite");
                }
                if (GameObject.Find("remorque_boite").transform.Find("remorque_roue_01_gauche") != null)
                {
                    _rearWheels[1] = GameObject.Find("remorque_boite").transform.Find("remorque_roue_01_gauche");
                }
                if (GameObject.Find("remorque_boite").transform.Find("remorque_roue_02_droite") != null)
                {
                    _rearWheels[2] = GameObject.Find("remorque_boite").transform.Find("remorque_roue_02_droite");
                }
                if (GameObject.Find("remorque_boite").transform.Find("remorque_roue_02_gauche") != null)
                {
                    _rearWheels[3] = GameObject.Find("remorque_boite").transform.Find("remorque_roue_02_gauche");
                }
                if (GameObject.Find("remorque_boite").transform.Find("remorque_roue_03_droite") != null)
                {
                    _rearWheels[4] = GameObject.Find("remorque_boite").transform.Find("remorque_roue_03_droite");
                }
                if (GameObject.Find("remorque_boite").transform.Find("remorque_roue_03_gauche") != null)
                {
                    _rearWheels[5] = GameObject.Find("remorque_boite").transform.Find("remorque_roue_03_gauche");
                }
            }
        }
        else
        {
            // Opposite-way cars respawn at "SpawnPoint" and leave at the truck's "UnspawnPoint";
            // other traffic only needs "trafficUnspawnPoint".
            if (_isOppositeWay)
            {
                _UnspawnPos = truck.transform.Find("UnspawnPoint").transform;
                _spawnPos = GameObject.Find("SpawnPoint").transform;
            }
            else
            {
                _UnspawnPos = GameObject.Find("trafficUnspawnPoint").transform;
            }
            _rearWheels = new Transform[0];
            // All traffic wheels go in _frontWheels, so all four keep the front spring value.
            _frontWheels = new Transform[4];
            if (gameObject.transform.Find("WheelFL") != null)
            {
                _frontWheels[0] = gameObject.transform.Find("WheelFL").transform;
            }
            if (gameObject.transform.Find("WheelFR") != null)
            {
                _frontWheels[1] = gameObject.transform.Find("WheelFR").transform;
            }
            if (gameObject.transform.Find("WheelRL") != null)
            {
                _frontWheels[2] = gameObject.transform.Find("WheelRL").transform;
            }
            if (gameObject.transform.Find("WheelRR") != null)
            {
                _frontWheels[3] = gameObject.transform.Find("WheelRR").transform;
            }
        }
    }

    void Start()
    {
        // Must run after Awake has filled both arrays; the sum sizes the array that
        // SetupWheelColliders fills.
        _wheels = new Wheel[_frontWheels.Length + _rearWheels.Length];
        _carLayer = 1 << 12;
        _defaultLayer = 1 << 0;
        // Stop-and-go cars start their timer at once, so their first flip, to braking, comes after
        // a random wait.
        if (_isIA && _isStopAndGoIA)
        {
            _isChronoIAOn = true;
        }
        SetupWheelColliders();
        SetupCenterOfMass();
    }

    void Update()
    {
        // GetInput in FixedUpdate reads the value left by the latest Update, not one computed in
        // the same step.
        relativeVelocity =  transform.InverseTransformDirection(GetComponent<Rigidbody>().velocity);        
        _screenPos = Camera.main.WorldToScreenPoint(transform.position);
        if (_isIA == false)
        {
            // Uses world-space z, not relativeVelocity; only an exact 0 counts as stopped.
            if(gameObject.GetComponent<Rigidbody>().velocity.z == 0)
            {
                if (_isStop != null)
                {
                    _isStop(true);
                }
            }
            else
            {
                if (_isStop != null)
                {
                    _isStop(false);
                }
            }
            UpdateWheelGraphics();            
            // Starts the blink above 22 on world z unless Optiroll is toggled, and stops it below
            // 22 or once toggled. At exactly 22 with the button off, neither branch runs and the
            // blink state is kept.
            if(gameObject.GetComponent<Rigidbody>().velocity.z > 22 && !_clignoteOptiRoll.enabled && !_optirollButton.isToggled)
            {
                _clignoteOptiRoll.enabled = true;
            }
            else if(gameObject.GetComponent<Rigidbody>().velocity.z < 22 || _optirollButton.isToggled)
            {
                _clignoteOptiRoll.enabled = false;            
            }
            if(!_optirollButton.isToggled)
            {
                _isNewOptiroll = true;
            }
        }
        else
        {
            // Traffic wheel meshes update only when the screen depth is at most pixelWidth + 50;
            // for example, depth 1970 or less on a 1920-pixel-wide camera.
            if (_screenPos.z - 50 <= Camera.main.pixelWidth)
            {
                UpdateWheelGraphics();
            }
        }
        // _isAtStop is set and cleared by ObstacleIsDetected at a "Before Stop" trigger.
        if(_isAtStop)
        {
            _stopTimer += Time.deltaTime;
        }
        
    }

    void FixedUpdate()
    {
        // Throttle is decided before it is applied, so each step pushes with that step's decision.
        GetInput();        
        ApplyThrottle();
    }

    void OnSliderChange(float sliderValue)
    {
        _throttleBySlider = (sliderValue * 2) - 1;
        // Moving the slider cancels an active Optiroll unless it is blocked, and sends the button
        // OnPress with false.
        if (_optirollButton.isToggled && !_optiRollBlock)
        {
            _optirollButton.isToggled = false;
            _isNewOptiroll = true;
            _optirollButton.SendMessage("OnPress", false);
        }
    }

    private void OnOptirollClick()
    {
        // Only a click made during a slider hold sets the block; OnSliderRelease clears it.
        if(_sliderPressState)
        {
            _optiRollBlock = true; 
        }
    }
    private void OnSliderPress()
    {
        _sliderPressState = true;
    }

    private void OnSliderRelease()
    {
        _sliderPressState = false;
        _optiRollBlock = false;
    }

    void SetupWheelColliders()
    {        
        int counter = 0;
        foreach (Transform wheelTransform in _frontWheels)
        {
            _wheels[counter] = SetupWheel(wheelTransform);
            counter++;
        }

        foreach (Transform  wheelTransform in _rearWheels)
        {
            _wheels[counter] = SetupWheel(wheelTransform);
            // JointSpring is a struct, so the spring is copied, changed and assigned back; the
            // rear value replaces the front one set by SetupWheel.
            JointSpring rearSpring = _wheels[counter].collider.suspensionSpring;
            rearSpring.spring = _suspensionSpringRear;
            _wheels[counter].collider.suspensionSpring = rearSpring;
            counter++;
        }
    }

    Wheel SetupWheel(Transform wheelTransform)
    {
         // The collider goes on a new sibling object with the mesh's pose and layer, so
         // UpdateWheelGraphics can move the mesh freely.
         GameObject wheelObject = new GameObject(wheelTransform.name + " Collider" );
        wheelObject.transform.position = wheelTransform.position;
        wheelObject.transform.parent = wheelTransform.parent;
        wheelObject.transform.rotation = wheelTransform.rotation;
         wheelObject.layer = wheelTransform.gameObject.layer;
        WheelCollider wheelCollider = wheelObject.AddComponent(typeof(WheelCollider)) as WheelCollider;

        wheelCollider.suspensionDistance = _suspensionRange;
         JointSpring jSpring = wheelCollider.suspensionSpring;
         // The front spring value is set here; SetupWheelColliders gives rear wheels _suspensionSpringRear.
         jSpring.spring = _suspensionSpringFront;
         jSpring.damper = _suspensionDamper;
         wheelCollider.suspensionSpring = jSpring;
        wheel = new Wheel();
         wheel.collider = wheelCollider;
         // Only forward friction is replaced, with both extremum and asymptote values at 0.1;
         // sideways friction stays as created.
         WheelFrictionCurve frictionCurve;         frictionCurve = new WheelFrictionCurve();         frictionCurve.asymptoteSlip = 0.4f;         frictionCurve.asymptoteValue = 0.1f;         frictionCurve.extremumValue = 0.1f;         frictionCurve.extremumSlip = 0.8f;         frictionCurve.stiffness = 1.0f;         wheelCollider.forwardFriction = frictionCurve;
         wheel.wheelGraphic = wheelTransform;
         // Brake torque stays 0; braking comes from a negative throttle in ApplyThrottle.
         wheelCollider.brakeTorque = 0;
         wheelCollider.radius = _wheelRadius;
        return wheel;
    }

    void SetupCenterOfMass()
    {
        if (_centerOfMass != null)
        {
            // Without a marker, the Rigidbody keeps its own center of mass.
            GetComponent<Rigidbody>().centerOfMass = _centerOfMass.localPosition;
        }
    }

    void GetInput()
    {

        // Reversing is stopped by freezing: moving backwards with a negative throttle, or a zero
        // one without _isK, makes the body kinematic.
        if (_isK)
        {
            if (relativeVelocity.z < 0f  &&  throttle < 0f)
            {
                GetComponent<Rigidbody>().isKinematic = true;
            }
        }
        else
        {
            if (relativeVelocity.z < 0f && throttle <= 0)
            {
                GetComponent<Rigidbody>().isKinematic = true;
            }
        }
        // Here throttle still holds the previous step's value, so a positive value from that step
        // unfreezes the body before the new throttle is chosen.
        if (GetComponent<Rigidbody>().isKinematic && throttle > 0)
        {
            GetComponent<Rigidbody>().isKinematic = false;
        }
        if (_isIA == false)
        {
            // Without Optiroll the slider sets throttle directly; with it, the first step captures
            // the current local velocity.
            if (!_optirollButton.isToggled)
            {
                throttle = _throttleBySlider;
            }
            else
            {
                if(_isNewOptiroll)
                {
                    _optirollVelocity = relativeVelocity;
                    _isNewOptiroll = false;
                }
            }


            // Holds speed within a band. Below the captured z gives full throttle, more than
            // 2.2222223 above gives full brake, and in between gives 0. For example, with 20
            // captured: 19 gives 1, 21 gives 0, 22.5 gives -1. Exactly 20 keeps the previous
            // throttle.
            if (_optirollButton.isToggled)
            {
                if(relativeVelocity.z < _optirollVelocity.z)
                {
                    throttle = 1f;
                }
                else if (relativeVelocity.z > _optirollVelocity.z + 2.2222223f)
                {
                    throttle = -1f;
                }
                else if (relativeVelocity.z > _optirollVelocity.z)
                {
                    throttle = 0f;
                }
            }
            RaycastHit hit;
            // A 75-unit ray on the vehicle layer along the ray transform's local right side.
            if (Physics.Raycast(_rayTransform.position, _rayTransform.TransformDirection(Vector3.right) , out hit, 75f, _carLayer)) 
            {
                // Only a car raises the danger; any other hit clears it.
                isInDanger = false;
                if (hit.collider.transform.parent != null)
                {
                    if (hit.collider.transform.parent.gameObject.GetComponent<ObjectCar>() != null)
                    {
                        // Runs on every physics step while a car stays in the ray, so the alert is
                        // shown again each step.
                        EventManager.Target = hit.transform;
                        EventManager.DisplayEventBig(EventMessage.AlerteTraffic);
                        isInDanger = true;
                    }
                }
            }
            else
            {
                isInDanger = false;
            }
        }
        else if (_isStopAndGoIA)
        {
            StopAndGoBehavior();
            if (!_stopIA)
            {
                // Timer arming depends on speed. While driving, a floored speed of 11 or less arms
                // the timer. While braking, it must floor to 1 or less (1.9 counts), so a braking
                // phase lasts until nearly stopped plus the random wait.
                if(Mathf.FloorToInt(relativeVelocity.z) <= 11)
                {
                    _isChronoIAOn = true;
                }
                throttle = 1f;
            }
            else
            {
                if (Mathf.FloorToInt(relativeVelocity.z) <=  1)
                {
                    _isChronoIAOn = true;
                }
                throttle = -1f;
            }
        }
        else if(_isFollowing)
        {
            FollowingBehavior();
            if (!_stopIA)
            {
                // Lerp clamps t to 0..1, so throttle ramps up by deltaTime each step to at most 1.
                // Coming from -1, the first step gives 0; at 0.02 per step it reaches 1 after 50
                // more steps.
                throttle = Mathf.Lerp(0f, 1f, throttle + Time.deltaTime);
            }
            else
            {
                throttle = -1f;
            }
        }
        else if(_isOppositeWay)
        {
            OppositeWayBehavior();
        }        
        // The cap applies to every role after its own logic, the player's Optiroll included, and
        // in either direction. Opposite-way cars get 0.01 instead of a brake.
        if (Mathf.Abs(relativeVelocity.z * 3.6f) > topSpeed)
        {
            if(_isOppositeWay)
            {
                throttle = 0.01f;
            }
            else
            {
                throttle = -1f;
            }
        }
    }

    void UpdateWheelGraphics()
    {    
        foreach (Wheel wheel in _wheels)
        {
            Vector3 pos;
            Quaternion quat;
            // Copies each collider's simulated position and rotation onto its mesh.
            wheel.collider.GetWorldPose(out pos, out quat);
            wheel.wheelGraphic.transform.position = pos;
            wheel.wheelGraphic.transform.rotation = quat;
            // A tiny nonzero motor torque is set each time poses are copied; the drive force
            // itself comes from ApplyThrottle.
            wheel.collider.motorTorque = 1e-08f;
        }
    }

    /// <summary>
    /// Drives at full throttle while z is above the unspawn point. At or below it, the car waits
    /// frozen 10 units above the spawn point until Time.time passes TrafficCreator.GetSpawnTime().
    /// It is then placed at the spawn point, turned 180 degrees from that point's rotation.
    /// </summary>
    private void OppositeWayBehavior()
    {
        if (transform.position.z > _UnspawnPos.position.z && !_respawn)
        {
            throttle = 1f;
        }
        else
        {
            if (!_respawn)
            {
                _respawn = true;
                _respawnTime = TrafficCreator.GetSpawnTime();
            }

            // Repeated on every waiting step, so the car stays parked above the spawn point.
            GetComponent<Rigidbody>().isKinematic = true;
            transform.position = _spawnPos.position + new Vector3(0, 10, 0);
            if(Time.time > _respawnTime)
            {
                transform.rotation = _spawnPos.rotation;
                transform.Rotate(Vector3.up, 180f);
                transform.position = _spawnPos.position;
                GetComponent<Rigidbody>().isKinematic = false;
                _respawn = false;
            }
        }
    }

    void StopAndGoBehavior()
    {
        if (transform.position.z < _UnspawnPos.position.z)
        {
            if (_isChronoIAOn)
            {
                _chronoIA += Time.deltaTime;
                // A new threshold is drawn every step, so the flip comes on the first step whose
                // draw falls below the elapsed time. That is never before 3 s, and always by just
                // after 7 s.
                float value = Random.Range(3f, 7f);
                if (_chronoIA > value)
                {
                    _stopIA = !_stopIA;
                    _chronoIA = 0f;
                    _isChronoIAOn = false;
                }
            }
        }
        else
        {
            // Past the unspawn z the car removes itself; Destroy takes effect at the end of the
            // frame.
            Destroy(gameObject);
        }
    }

    void FollowingBehavior()
    {
        if (transform.position.z < _UnspawnPos.position.z)
        {
            float detectDist = ComputeDetectionDistance();
            float colDist = ObstacleIsDetected(detectDist);
            // -1 means nothing relevant is ahead, which clears the brake flag.
            if (colDist != -1)
            {
                // A reading no more than 3 beyond the stored distance is used and stored. A bigger
                // jump reuses the stored distance instead. For example, with 10 stored, 12 is
                // used, but 15 gives the speed for 9.
                if(colDist < _oldColDist + 3)
                {
                    float speed = ComputeSpeed(colDist - 1f);
                    ReachSpeed(speed);
                    _oldColDist = colDist;
                }
                else if(colDist > 2)
                {
                    ReachSpeed(ComputeSpeed(_oldColDist - 1f));
                }
                else
                {
                    ReachSpeed(ComputeSpeed(colDist - 1f));
                }
            }
            else
            {
                _stopIA = false;
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private float ObstacleIsDetected(float detectionDistance)
    {
        Vector3 fwd = _rayTransform.TransformDirection(Vector3.forward);
        RaycastHit hit;
        RaycastHit hit2;
        bool detected =  true;
        // Two rays of equal length along the ray transform's forward: one hits vehicles, the other
        // hits Default-layer triggers.
        bool truckDetected = Physics.Raycast(_rayTransform.position, fwd, out hit, detectionDistance, _carLayer) ;
        bool objectDetected = Physics.Raycast(_rayTransform.position, fwd, out hit2, detectionDistance, _defaultLayer);
        // When both rays hit, a trigger closer than the vehicle hides the vehicle and is examined
        // instead; at equal distances the vehicle wins.
        if(truckDetected && objectDetected)
        {
            if(hit.distance > hit2.distance)
            {
                detected = false;
            }
        }
        if (truckDetected && detected)
        {            
            // A vehicle counts only if its parent has ObjectCar; otherwise the method returns -1
            // and leaves _stopTimer unchanged.
            if (hit.collider.transform.parent.gameObject.GetComponent<ObjectCar>() != null)
            {                
                return hit.distance;
            }
        }
        else if(objectDetected)
        {            
            // Holds at a "Before Feu" trigger only while the "feu-tricolore_vert_perspective"
            // child under the sibling "Target" is inactive. When that child is active, the code
            // falls through and also clears _stopTimer.
            if (hit2.collider.gameObject.name.CompareTo("Before Feu") == 0)
            {
                if(hit2.collider.transform.parent.Find("Target").Find("feu-tricolore_vert_perspective").gameObject.active == false)
                {
                    return hit2.distance;
                }

            }
            else if (hit2.collider.gameObject.name.CompareTo("Before Stop") == 0)
            {
                // Holds at a "Before Stop" trigger until 4 s have passed, then reports clear and
                // clears _isAtStop so the timer stops growing. The timer resets only once the
                // trigger leaves the ray, so the same stop is not held again.
                if(_stopTimer < 4f)
                {
                    _isAtStop = true;
                    return hit2.distance;
                }
                else
                {
                    _isAtStop = false;
                    return -1f;
                }                
            }
            // The stop timer is cleared when the hit is neither a light trigger nor a stop trigger,
            // or when nothing is ahead.
            _stopTimer = 0f;
        }
        else
        {
            _stopTimer = 0f;
        }
        return -1f;
    }

    private float ComputeDetectionDistance()
    {
        // Grows with forward speed: 7 units when standing still, 20 at 10 units per second.
        float distance = relativeVelocity.z * 1.3f + 7f;
        return distance;
    }

    private float ComputeSpeed(float colDist)
    {
        if (colDist < 3)
            colDist = 0;
        // Scales the gap by k / (k + 2), where k is world z speed times 3.6; gaps under 3 give 0.
        // For example, a gap of 10 at 20 gives k = 72 and about 9.73. ReachSpeed compares the
        // result directly with forward speed.
        float speed =  (colDist * (GetComponent<Rigidbody>().velocity.z * 3.6f)) / ((GetComponent<Rigidbody>().velocity.z * 3.6f) + 2);
        return speed;
    }

    private void ReachSpeed(float targetSpeedKmH)
    {
        float currSpeedMs = relativeVelocity.z;
        // A target of 0 sets the brake flag. Otherwise a difference over 1.33 picks accelerate or
        // brake, for example current 9 against target 12.
        if (targetSpeedKmH == 0)
            _stopIA = true;
        else{
            float targetSpeedMs = targetSpeedKmH;
            if (targetSpeedMs == 0)
                targetSpeedMs = 0.00001f;

            if (Mathf.Abs(currSpeedMs - targetSpeedMs) > 1.33f)
            {
                if (currSpeedMs < targetSpeedMs)
                    _stopIA = false;
                else
                    _stopIA = true;

            }
            else
            {
                // _stopIA is left as it was, and GetInput then overwrites this 0: it restarts the
                // ramp from deltaTime, or brakes at -1 if _stopIA is set.
                throttle = 0f;
            }          
        }
    }
    
    void ApplyThrottle()    
    {        
        float force = 0;

        // Mathf.Sign returns 1 for 0, so a zero throttle takes this branch and gives no force.
        if (Mathf.Sign(throttle) == 1f)
        {
            force = throttle * _maxPower * GetComponent<Rigidbody>().mass;
        }
        else
        {
            force = throttle * _maxBrakeForce *GetComponent<Rigidbody>().mass;
        }
        // The force is throttle × max force × mass × fixedDeltaTime × 2.4. For example, 0.5 × 300
        // × 1000 × 0.02 × 2.4 gives 7200.
        GetComponent<Rigidbody>().AddForce(transform.forward * Time.fixedDeltaTime * force * 2.4f);
    }

    bool HaveTheSameSign(float first, float second)
    {
        // Zero counts as positive here, so (0, 5) gives true and (0, -5) gives false.
        if (Mathf.Sign(first) == Mathf.Sign(second))
            return true;
        return false;

    }
}
