/*
 * Runs one stage of the truck game. Awake finds the NGUI screens by fixed paths and wires buttons,
 * and Start fills the truck with gravas and freezes time until the start screen is clicked. While
 * startChrono is set, Update checks deliveries, speed and failures, refreshes the bandeau labels,
 * and for the Transport range burns fuel. Reaching the route end fixes the averages and then
 * either shows the failed screen or calls ComputeRate, which saves stars, unlocks the next level,
 * computes points and opens ShowResultScreen. After that, ConnectionManager callbacks drive the
 * leaderboard and share popups, and the menu handlers reset Time.timeScale and load scenes through
 * DataManager fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Button messages reach the OnClick handlers because Awake points every UIButtonMessage that
/// targets TempTarget at this object. Offroad stages return early in Awake, Start and Update, so
/// they skip the truck, fuel and distance logic; their results come in through the arguments of
/// ShowResultScreen.
/// </summary>
public class Computations : MonoBehaviour {

	public SoundAmnbiance ambiance ;
	
	/// <summary>
	/// When false, ShowInGameUI deactivates the OptiRoll button each time the in-game UI is shown.
	/// </summary>
	public bool isOptiRollAvailable;
	
	/// <summary>
	/// These screen references are filled in Awake by name under UI Root (2D)/Camera/Anchor/Panel.
	/// Renaming a node makes Find return null, and the following .gameObject then throws.
	/// </summary>
	GameObject TutoScreen;
	GameObject StartScreen;
	GameObject TimeFailed;
	GameObject ButtonNextResult;
	GameObject ResultsScreen;
	GameObject ResultsScreenFailed;
	GameObject InGameUI;
	
	/// <summary>
	/// Although public, Awake overwrites it with InGameUI/MessageEvent, so a value set in the
	/// inspector is not kept.
	/// </summary>
	public GameObject MessageEvent;
	/// <summary>
	/// Awake also overwrites OptionsScreen and Options with objects found by path.
	/// </summary>
	public GameObject OptionsScreen;
	public GameObject OptionsScreenWeb;
	public GameObject Options;
	GameObject Smileys;
	
	/// <summary>
	/// Static, so every instance shares it; each Awake assigns it again from the Popups node.
	/// </summary>
	public static GameObject PopUps;
	GameObject BoxColliderDesactivator;
	
	/// <summary>
	/// Its isToggled state chooses between the slider-driven fuel rate and the fixed pitch-based
	/// rate in ComputeAndCheckFuelConsumption.
	/// </summary>
	UIButtonColor optiRollButton;
	/// <summary>
	/// Awake replaces it with the last button tagged OptiRollButton that it finds. If no button has
	/// that tag, the inspector value stays.
	/// </summary>
	public GameObject OptiRoll;
	
	Rigidbody truckRB;
	Transform truckTR;
	/// <summary>
	/// Full tank size. Start sets it back to 10, and consumption figures are the drop from this
	/// value.
	/// </summary>
	float truckTankMAX = 10;
	/// <summary>
	/// Forward speed in whole km/h, computed each frame by ComputeSpeed.
	/// </summary>
	float velocity = 0.0f;
    /// <summary>
    /// Speed limit in km/h that ComputeSpeed compares against.
    /// </summary>
    public float limitVit = 90.0f;
	GameObject uiVelocity;
	GameObject uiGravas;
	GameObject uiColis;
	/// <summary>
	/// The End child of Parcours. Only its z position is read, as the finish line along the route.
	/// </summary>
	Transform parcoursEnd;
	/// <summary>
	/// Distance left in km, recomputed every frame while the chrono runs.
	/// </summary>
	float remainingKm;
	GameObject uiRemainingKm;
	GameObject uiScore;
	float consumptionMoy = 0;
	GameObject uiConsumptionMoy;
	/// <summary>
	/// Current fuel, lowered once per fuel tick.
	/// </summary>
	float truckTank;
	/// <summary>
	/// Value of totalChrono at the last fuel tick, used to space the ticks one second apart.
	/// </summary>
	float lastFuelComputation;
	float fuelConsumption = 0;
	/// <summary>
	/// Gates all per-frame race logic in Update. It is false before the start click, while the
	/// options menu is open, and after the end is reached.
	/// </summary>
	bool startChrono;
	/// <summary>
	/// Seconds of scaled time since the start click. It does not grow while Time.timeScale is 0.
	/// </summary>
	float totalChrono = 0;
	/// <summary>
	/// globalConsumptionMoy and globalSpeedMoy are set once at the route end. globalDistanceKm is
	/// the route length measured in Start.
	/// </summary>
	float globalConsumptionMoy;
	float globalDistanceKm;
	float globalSpeedMoy;
	
	/// <summary>
	/// Failure counter. Code here only tests it against 0, so one failure or many has the same
	/// effect.
	/// </summary>
	public float	nbFailure;
	
	/// <summary>
	/// Transport star thresholds: totalChrono in seconds and globalConsumptionMoy per 100 km. Both
	/// must be strictly below a tier's values to earn that tier.
	/// </summary>
	public float ThreeStarsTotalChrono;
	public float TwoStarsTotalChrono;
	public float ThreeStarsGlobalConsumptionMoy;
	public float TwoStarsGlobalConsumptionMoy;
	
	public float ThreeStarsTotalFailure;
	public float TwoStarsTotalFailure;
	
	GameObject slider;
	
	/// <summary>
	/// Seconds since the first failure. It is never reset, so it keeps counting until the failed
	/// screen opens.
	/// </summary>
	float failChrono;
	/// <summary>
	/// Time spent continuously over the speed limit. It resets to 0 once the speed drops back
	/// under.
	/// </summary>
	float failureSpeedTime;
	/// <summary>
	/// Set by either result screen. It keeps CheckFailures and ComputeRate from opening a result
	/// screen a second time.
	/// </summary>
	bool resultShawn;
	
	/// <summary>
	/// Reason key for the failed screen. ShowResultFailedScreen matches it against six keys, and
	/// any other value shows no reason panel.
	/// </summary>
	public string sFailedIssue;
	
	bool startOptiChrono;
	float optiChrono;
	
	/// <summary>
	/// Stars for this run, 0 to 3, used by the star display in ShowResultScreen.
	/// </summary>
	int currentRate;
	
	/// <summary>
	/// Result-screen buttons found in Start. After the end, Update recomputes their visibility
	/// every frame.
	/// </summary>
	GameObject DefierButton;
	GameObject ClassementBouton;
	GameObject PublicScore;
	GameObject SharePopUp;
	GameObject PlayerScore ;
	GameObject BoutonPartager;
	GameObject BoutonPartagerFB;
	
	/// <summary>
	/// Set in ShowResultScreen. From then on, Update refreshes the share, challenge and leaderboard
	/// buttons.
	/// </summary>
	bool _gameEnd = false;
	/// <summary>
	/// True until a share flow starts. While true, Update shows a share button instead of the
	/// leaderboard button.
	/// </summary>
	bool _showShareButtons = true;
	/// <summary>
	/// Sound choice kept while the options menu mutes the game. It is applied back to Sound.isON on
	/// Continue, retry or return to menu.
	/// </summary>
	bool _prevSound = true;

	/// <summary>
	/// Set only by OnClickConnectFB, so HasConnectionChanged shares only after a login that started
	/// from the share flow.
	/// </summary>
	private bool _hasToShareOnFB = false;

	private UISprite _TruckSprite;
	private String _nickname;

	/// <summary>
	/// Leaderboard spinner. While _isSpinnerVisible is true, Update rotates it; GetDataFromServer
	/// hides it.
	/// </summary>
	private GameObject _spinnerPublicScore;
	private bool _isSpinnerVisible = false;
	
	
	/// <summary>
	/// The URI, user and password are passed as a three-item list to ConnectionManager.Connect in
	/// "server" mode when the result screen opens.
	/// </summary>
	private String _serverURI = "https://scores.example/Bootstrap.php";
	private String _serverUser = "YOUR_SERVER_USER";
	private String _serverPassword = "YOUR_SERVER_PASSWORD";

	/// <summary>
	/// Range of this stage. It selects the bandeau, the tutorial image, the rating formula and
	/// whether the Offroad early returns apply.
	/// </summary>
	[SerializeField]
	private Gamme _gamme;
	
	
	/// <summary>
	/// Score shown on the result screen and sent by the share handlers. Offroad replaces it with
	/// the score passed to ShowResultScreen.
	/// </summary>
	private int _points;
	private float _totalKM;
	/// <summary>
	/// Counted in ComputeDelivery. Each failure removes one delivery star in ComputeRate.
	/// </summary>
	private int _nbDeliveryFailed = 0;
	
	/// <summary>
	/// Number of gravas blocks placed in the truck in Start, and the total shown as the denominator
	/// on the gravas labels.
	/// </summary>
	[SerializeField]
	private int _nbGravas;
	/// <summary>
	/// Prefab instantiated once per gravas. It must carry a GravasBehavior and a Renderer.
	/// </summary>
	[SerializeField]
	private GameObject _gravas;
	/// <summary>
	/// Raised by OnGravasLost each time a block hits the road.
	/// </summary>
	private int _gravasLost = 0;

	/// <summary>
	/// Count of successful deliveries, shown against _nbDeliveryTotal on the colis label.
	/// </summary>
	private int _nbDeliveryDone = 0;
	[SerializeField]
	private int _nbDeliveryTotal = 5;
	/// <summary>
	/// Seconds the truck must stay stopped in delivery mode for a delivery to succeed.
	/// </summary>
	[SerializeField]
	private float _deliveryTimeMax;
	private float _deliveryCurrentTime = 0;
	
	/// <summary>
	/// The truck's ObjectCar, set in Awake only for non-Offroad stages. The IsDelivery setter
	/// subscribes to its stop event.
	/// </summary>
	private ObjectCar _truck;
	/// <summary>
	/// Entering delivery mode resets the stop timer and listens for truck stops; leaving it
	/// unsubscribes, so the handler is not counted twice.
	/// </summary>
	public bool IsDelivery {
		get { return _isInDeliveryMode; }
		set { 
			_isInDeliveryMode = value;
			if(value) {
				// This is the only place the stop timer returns to 0, so each delivery zone starts
				// a fresh count.
				_deliveryCurrentTime = 0;

				_truck._isStop += new ObjectCar._isStopEvent(IsTruckStop);
			}
			else {
				_truck._isStop -= new ObjectCar._isStopEvent(IsTruckStop);
			}
		}
	}
	
	/// <summary>
	/// Mirrors the truck's stop event. Update reads it, together with the delivery mode, to advance
	/// the delivery timer.
	/// </summary>
	bool _isTruckStop = false;	
	bool _isInDeliveryMode = false;		
	bool _deliverySuccess = false;
	
	int colorNum;
	
	/// <summary>
	/// Handler for ObjectCar._isStop. When the truck moves again it hides the delivery spinner, but
	/// it leaves the accumulated stop time as it is.
	/// </summary>
	void IsTruckStop(bool value) {
		if(value) {
			_isTruckStop = true;
			Debug.Log("truck is stop!");
		}
		else {			
			_isTruckStop = false;
			MessageEvent.transform.Find("SpinnerLivraison").gameObject.SetActive(false);
			Debug.Log("truck is running!");
		}
	}
	
	/// <summary>
	/// Called at the end of a delivery zone. A success or failure is counted once, then the success
	/// flag is cleared for the next zone.
	/// </summary>
	public void ComputeDelivery() {
		if(_deliverySuccess) {
			_nbDeliveryDone++;

		} else {
			_nbDeliveryFailed++;
			EventManager.DisplayEvent(EventMessage.LivraisonFailure);
		}
		_deliverySuccess = false;
		// The spinner is hidden even if the truck is still stopped. If delivery mode stays on,
		// Update shows it again on the next frame and keeps adding to the same timer.
		MessageEvent.transform.Find("SpinnerLivraison").gameObject.SetActive(false);
	}

	/// <summary>
	/// Runs before any Start in the scene. Every lookup here uses a fixed hierarchy path, so a
	/// renamed or missing node throws and stops the rest of Awake.
	/// </summary>
	void Awake()
	{   	
		// Buttons whose target is the placeholder named TempTarget are redirected to this
		// component. The inactive ones are included too.
		UIButtonMessage[] uI = GameObject.Find("UI Root (2D)").GetComponentsInChildren<UIButtonMessage>(true);

		foreach(UIButtonMessage button in uI) {
			if(button.target != null && button.target.name == "TempTarget") {
				button.target = this.gameObject;
			}
			
			// The loop goes through every button, so when several carry this tag, the last one
			// found wins.
			if(button.gameObject.tag == "OptiRollButton") {
				OptiRoll = button.gameObject;
			}
		}
		
		// OptiRoll must be set by now, either from the tag search or in the inspector, or this
		// line throws.
		optiRollButton = OptiRoll.GetComponent<UIButtonColor>();
		
		// The truck is found by tag here but is used only after the Offroad return below.
		GameObject truck = GameObject.FindWithTag("truck_main");

		TutoScreen = GameObject.Find("UI Root (2D)").transform.Find("Camera").Find("Anchor").Find("Panel").Find("TutoScreen").gameObject;
		StartScreen = GameObject.Find("UI Root (2D)").transform.Find("Camera").Find("Anchor").Find("Panel").Find("StartScreen").gameObject;
		ButtonNextResult = GameObject.Find("UI Root (2D)").transform.Find("Camera").Find("Anchor").Find("Panel").Find("ResultsScreen").Find("ButtonNext").gameObject;
		ResultsScreen = GameObject.Find("UI Root (2D)").transform.Find("Camera").Find("Anchor").Find("Panel").Find("ResultsScreen").gameObject;
		InGameUI = GameObject.Find("UI Root (2D)").transform.Find("Camera").Find("Anchor").Find("Panel").Find("InGameUI").gameObject;
		// Looked up under InGameUI, which replaces whatever was assigned to the public field.
		MessageEvent = InGameUI.transform.Find("MessageEvent").gameObject;		
		OptionsScreen = GameObject.Find("UI Root (2D)").transform.Find("Camera").Find("Anchor").Find("Panel").Find("OptionsScreen").gameObject;
		Options = GameObject.Find("UI Root (2D)").transform.Find("Camera").Find("Anchor").Find("Panel").Find("InGameUI").Find("Options").gameObject;

		// PopUps holds the leaderboard, nickname and alert popups used by the share and
		// leaderboard handlers.
		PopUps =  GameObject.Find("UI Root (2D)").transform.Find("Camera").Find("Anchor").Find("Panel").Find("Popups").gameObject;
		uiScore = ResultsScreen.transform.Find("Score").Find("ScoreText").gameObject;

		ResultsScreenFailed = GameObject.Find("UI Root (2D)").transform.Find("Camera").Find("Anchor").Find("Panel").Find("ResultScreenFailed").gameObject;
		Smileys = InGameUI.transform.Find("Bandeau").Find("Smileys").gameObject;
		BoxColliderDesactivator = PopUps.transform.Find("BoxColliderDesactivator").gameObject;

		uiConsumptionMoy = InGameUI.transform.Find("Bandeau").Find("Consumption").Find("ConsumptionNum").gameObject;
		uiVelocity = InGameUI.transform.Find("Bandeau").Find("Speed").Find("SpeedNum").gameObject;
		uiGravas = InGameUI.transform.Find("Bandeau").Find("Gravas").Find("Num").gameObject;
		uiColis = InGameUI.transform.Find("Bandeau").Find("Livraison").Find("Num").gameObject;

		// The tutorial screen is only kept on etape 1; other stages skip straight to the start
		// screen.
		if(rates.currentEtape != 1) {
			OnClickTutoScreen();
		}		

        // Captures the sound setting at load, so retry and return to menu can restore it after the
        // options menu changes it.
        _prevSound = Sound.isON;
        // This listener is enabled for every range, and the Offroad branch below disables it
        // again.
        FindObjectOfType<Sound>().GetComponent<AudioListener>().enabled = true;
		QualitySettings.antiAliasing = 4;
		
		// Matches the options screen's sound icon and text to the current setting. OnClickOptions
		// and OnClickSound repeat the same four toggles.
		if(Sound.isON) {
			OptionsScreen.transform.Find("Sound").Find("picto").gameObject.active = true;
			OptionsScreen.transform.Find("Sound").Find("texte").gameObject.active = true;
			OptionsScreen.transform.Find("Sound").Find("pictoOff").gameObject.active = false;
			OptionsScreen.transform.Find("Sound").Find("texteOff").gameObject.active = false;
		}
		else {
			OptionsScreen.transform.Find("Sound").Find("picto").gameObject.active = false;
			OptionsScreen.transform.Find("Sound").Find("texte").gameObject.active = false;
			OptionsScreen.transform.Find("Sound").Find("pictoOff").gameObject.active = true;
			OptionsScreen.transform.Find("Sound").Find("texteOff").gameObject.active = true;
		}
		
		// Offroad levels stop here: they have no route end, slider or truck rigidbody, so the
		// later lookups are not done.
		if(_gamme == Gamme.Offroad) {
			FindObjectOfType<Sound>().GetComponent<AudioListener>().enabled = false;
			QualitySettings.antiAliasing = 2;
			return;
		}

		// The route end must be a child named End under a Parcours object; remainingKm is measured
		// against its z.
		parcoursEnd = GameObject.Find("Parcours").transform.Find("End").gameObject.transform;
		uiRemainingKm = InGameUI.transform.Find("Bandeau").Find("RemainingKm").Find("RemainingKmNum").gameObject;
		slider = InGameUI.transform.Find("Slider").gameObject;
		_truck = truck.gameObject.GetComponent<ObjectCar>();
		
		// Slider changes are sent to the truck object. The start value 0.5 maps to a gas flow of
		// 0.5 * 2 - 1 = 0 in ComputeAndCheckFuelConsumption.
		slider.gameObject.GetComponent<UISlider>().eventReceiver = truck.gameObject;
		slider.gameObject.GetComponent<UISlider>().sliderValue = 0.5f;

		// The large alert progress bar follows the truck's rayTransform child.
		MessageEvent.transform.Find("AlertesBig").gameObject.GetComponent<EventProgressBar>().Truck = truck.transform.Find("rayTransform");

		truckRB = truck.GetComponent<Rigidbody>();

		// Remaining distance in km: the z gap in metres is rounded to a whole metre, then divided
		// by 1000, so 12345.6 m gives 12346 / 1000 = 12.346 km.
		_totalKM = Mathf.Round(parcoursEnd.position.z - truckRB.position.z) / 1000;
		
		// The tutorial bandeau and background are set even when OnClickTutoScreen has already
		// hidden the tutorial above.
		manageBandeauTuto();
	}
	
	// Use this for initialization
	void Start () {
		
		startChrono = false;
		totalChrono = 0;
		truckTankMAX = 10;
		// The tank starts full, so consumption is 0 until the first fuel tick.
		truckTank = truckTankMAX;
		nbFailure = 0;
		failChrono = 0;
		
		DefierButton = ResultsScreen.transform.Find("ButtonDefier").gameObject;
		PlayerScore = ResultsScreen.transform.Find("Score").gameObject;
		ClassementBouton = PlayerScore.transform.Find("ButtonClassement").gameObject;
		BoutonPartager = PlayerScore.transform.Find("BoutonPartager").gameObject;
		BoutonPartagerFB = PlayerScore.transform.Find("BoutonPartagerFB").gameObject;

		// The spinner is looked up for every range. The log prints True when it was not found.
		_spinnerPublicScore = PopUps.transform.Find("Classement").Find("Spinner").gameObject;
		Debug.Log("spinner : " + (_spinnerPublicScore == null));
		
		// Offroad levels skip the truck, gravas and colour setup.
		if(_gamme == Gamme.Offroad) {
			return;
		}

		// Shows the counter that belongs to this range on the in-game bandeau.
		manageBandeau();

		 truckTR = truckRB.gameObject.transform;
		 // The body sprite that Start tints with the saved truck colour.
		 _TruckSprite = truckTR.Find("truck_main").Find("SpriteTruckMainCarrosserie").GetComponent<UISprite>();
	
		// instancie la gravas dans le camion
		if (truckTR != null)
		{			
			// Row origin in truck-local units. gravasPosition holds the start of the current row
			// and gravasPositionTemp the next free slot in it.
			Vector3 gravasPosition = new Vector3(0,1,2);
			Vector3 gravasPositionTemp = gravasPosition;
			int count = 0;
			
			for (int i=0; i<_nbGravas; i++) 
			{
				// count is the number of blocks in the current row, including this one. The test
				// below therefore checks room for one more block than is already placed.
				count++;
				GameObject gravasInstantiated = Instantiate(_gravas) as GameObject;					
				// Each block reports hitting the road to OnGravasLost, which counts losses and
				// fails the run once all are lost.
				gravasInstantiated.GetComponent<GravasBehavior>()._hasHitTheRoad += new GravasBehavior._hasHitTheRoadEvent(OnGravasLost);
			
				// Gravas are laid in rows along z as long as the row stays within 7 units, then a
				// new row starts one block height higher.
				if((count+1)*gravasInstantiated.GetComponent<Renderer>().bounds.size.z <= 7)
				{
	            	// The offset is divided by the truck scale because TransformPoint applies the
	            	// scale again.
	            	gravasInstantiated.transform.position = truckTR.TransformPoint(gravasPositionTemp / truckTR.localScale.x);
					// Worked case with blocks 2 deep: the first two go at z 2 and 0, since 4 and 6
					// fit in 7. The third gives 8, takes the else branch, is still placed at z -2,
					// and the next block starts a new row one height up at z 2.
					gravasPositionTemp -= new Vector3(0, 0, gravasInstantiated.GetComponent<Renderer>().bounds.size.z);
				}
				else
				{
					count = 0;
					gravasPosition += new Vector3(0,gravasInstantiated.GetComponent<Renderer>().bounds.size.y,0);
					gravasInstantiated.transform.position = truckTR.TransformPoint(gravasPositionTemp / truckTR.localScale.x);
					gravasPositionTemp = gravasPosition;					
				}
			}
		}
		
		// Uses the same rounding as remainingKm, so before the truck moves the distance driven is
		// exactly 0 and ComputeConsumptionMoy shows 0.
		globalDistanceKm = Mathf.Round(parcoursEnd.position.z - truckRB.position.z) / 1000;
		
		// The red smiley stays hidden until the first fuel tick picks one of the two smileys.
		Smileys.transform.Find("SmileyRouge").gameObject.GetComponent<UISprite>().enabled = false;

		// Starts the game sound while time is frozen at 0, before the start click.
		Sound.StartPlaying();

		// The game is frozen until the start screen is clicked, which sets the time scale back to
		// 1.
		Time.timeScale = 0.0f;
		
		// Any range other than the three listed, such as ConstructionLourde, uses the TruckKColor
		// prefix. Offroad has already returned above.
		string truckString = string.Empty;
		
		if (_gamme == Gamme.Transport) {
			truckString = "TruckTColor";
		} else if (_gamme == Gamme.Livraison) {
			truckString = "TruckDColor";
		} else if (_gamme == Gamme.Construction) {
			truckString = "TruckCColor";
		} else {
			truckString = "TruckKColor";
		}

		// The saved truck colour is keyed by range prefix plus R, G and B; with no saved colour
		// the sprite stays white.
		if (PlayerPrefs.HasKey(truckString + "R"))
		{
			Color color = new Color();
			color.r = PlayerPrefs.GetFloat(truckString + "R");
			color.g = PlayerPrefs.GetFloat(truckString + "G");
			color.b = PlayerPrefs.GetFloat(truckString + "B");
			color.a = 1f;
			_TruckSprite.color = color; 
		}
		else
		{
			_TruckSprite.color = Color.white;
		}
		
		
	}
	
	/// <summary>
	/// Leaves one counter visible for the range: consumption plus smileys by default, colis for
	/// Livraison, and gravas for both construction ranges. Offroad changes nothing. ShowInGameUI
	/// calls it again after reactivating InGameUI recursively, which turns every counter back on.
	/// </summary>
	void manageBandeau() {
		switch(_gamme) 
		{
		default:
			InGameUI.transform.Find("Bandeau").Find("Consumption").gameObject.SetActive(true);
			InGameUI.transform.Find("Bandeau").Find("Livraison").gameObject.SetActive(false);
			InGameUI.transform.Find("Bandeau").Find("Gravas").gameObject.SetActive(false);
			InGameUI.transform.Find("Bandeau").Find("Smileys").gameObject.SetActive(true);
			break;
		case Gamme.Livraison:
			InGameUI.transform.Find("Bandeau").Find("Consumption").gameObject.SetActive(false);
			InGameUI.transform.Find("Bandeau").Find("Livraison").gameObject.SetActive(true);
			InGameUI.transform.Find("Bandeau").Find("Gravas").gameObject.SetActive(false);
			InGameUI.transform.Find("Bandeau").Find("Smileys").gameObject.SetActive(false);
			break;
		case Gamme.Construction:
		case Gamme.ConstructionLourde:
			InGameUI.transform.Find("Bandeau").Find("Consumption").gameObject.SetActive(false);
			InGameUI.transform.Find("Bandeau").Find("Livraison").gameObject.SetActive(false);
			InGameUI.transform.Find("Bandeau").Find("Gravas").gameObject.SetActive(true);
			InGameUI.transform.Find("Bandeau").Find("Smileys").gameObject.SetActive(false);
			break;
		case Gamme.Offroad:
			break;
		}
	}
	
	/// <summary>
	/// Same counter choice as manageBandeau, applied to the tutorial screen, and it also loads a
	/// tutorial background from Resources. The two construction ranges differ only in their image.
	/// </summary>
	void manageBandeauTuto() {
		switch(_gamme) 
		{
		default:
			TutoScreen.transform.Find("Bandeau").Find("Consumption").gameObject.SetActive(true);
			TutoScreen.transform.Find("Bandeau").Find("Livraison").gameObject.SetActive(false);
			TutoScreen.transform.Find("Bandeau").Find("Gravas").gameObject.SetActive(false);
			TutoScreen.transform.Find("Bandeau").Find("Smileys").gameObject.SetActive(true);
			TutoScreen.transform.Find("background").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("Tuto-T");
			break;
		case Gamme.Livraison:
			TutoScreen.transform.Find("Bandeau").Find("Consumption").gameObject.SetActive(false);
			TutoScreen.transform.Find("Bandeau").Find("Livraison").gameObject.SetActive(true);
			TutoScreen.transform.Find("Bandeau").Find("Gravas").gameObject.SetActive(false);
			TutoScreen.transform.Find("Bandeau").Find("Smileys").gameObject.SetActive(false);
			TutoScreen.transform.Find("background").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("Tuto-D");
			break;
		case Gamme.Construction:
			TutoScreen.transform.Find("Bandeau").Find("Consumption").gameObject.SetActive(false);
			TutoScreen.transform.Find("Bandeau").Find("Livraison").gameObject.SetActive(false);
			TutoScreen.transform.Find("Bandeau").Find("Gravas").gameObject.SetActive(true);
			TutoScreen.transform.Find("Bandeau").Find("Smileys").gameObject.SetActive(false);
			TutoScreen.transform.Find("background").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("Tuto-C");
			break;
		case Gamme.ConstructionLourde:
			TutoScreen.transform.Find("Bandeau").Find("Consumption").gameObject.SetActive(false);
			TutoScreen.transform.Find("Bandeau").Find("Livraison").gameObject.SetActive(false);
			TutoScreen.transform.Find("Bandeau").Find("Gravas").gameObject.SetActive(true);
			TutoScreen.transform.Find("Bandeau").Find("Smileys").gameObject.SetActive(false);
			TutoScreen.transform.Find("background").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("Tuto-K");
			break;
		case Gamme.Offroad:
			break;
		}
	}
	
	
	/// <summary>
	/// Runs once for each block that hits the road, and the bad-point message is posted on every
	/// loss.
	/// </summary>
	void OnGravasLost(int value) 
	{
		EventManager.DisplayEvent(EventMessage.BadPointGravat);
		_gravasLost++;
	
		// Losing every gravas counts as a failure.
		if(_gravasLost >= _nbGravas) {
			sFailedIssue = "gravas";
			// Once all blocks are lost, CheckFailures opens the failed screen 2 s later.
			nbFailure++;
		}
	}

	// Update is called once per frame
	void Update () {
		
		// The share and leaderboard buttons are refreshed every frame after the end, because the
		// connection or the Facebook login can change while the result screen is open.
		if(_gameEnd)
		{
			// The challenge button needs ConnectionManager, internet and a Facebook connection.
			// ShowResultScreen hides it, and this line then sets it from the current state on the
			// next frame.
			DefierButton.SetActive(ConnectionManager.instance && ConnectionManager.instance.HasInternet && ConnectionManager.instance._isConnectedFB);
			// The leaderboard button appears only once a share flow has cleared _showShareButtons.
			ClassementBouton.SetActive(ConnectionManager.instance && ConnectionManager.instance.HasInternet && !_showShareButtons);
			BoutonPartager.SetActive(ConnectionManager.instance && ConnectionManager.instance.HasInternet && !ConnectionManager.instance._isConnectedFB && _showShareButtons);
			BoutonPartagerFB.SetActive(ConnectionManager.instance && ConnectionManager.instance.HasInternet && ConnectionManager.instance._isConnectedFB && _showShareButtons );

			// SetActiveRecursively pushes the same state onto each button's children, so their
			// labels and sprites follow the button.
			if (ConnectionManager.instance && ConnectionManager.instance.HasInternet && _showShareButtons)
			{
				if (ConnectionManager.instance._isConnectedFB)
				{
					BoutonPartagerFB.SetActiveRecursively(true);
					BoutonPartager.SetActiveRecursively(false);
				} else
				{
					BoutonPartagerFB.SetActiveRecursively(false);
					BoutonPartager.SetActiveRecursively(true);
				}
			}
			else
			{
				BoutonPartager.SetActiveRecursively(false);
				BoutonPartagerFB.SetActiveRecursively(false);
			}
		}
		
		// Offroad levels skip the per-frame truck logic below.
		if(_gamme == Gamme.Offroad) return;
		
		// Turns the spinner 1 degree per frame, so its speed follows the frame rate. This comes
		// after the Offroad return, so it does not spin in Offroad stages.
		if(_isSpinnerVisible)
			_spinnerPublicScore.transform.Rotate(new Vector3(0, 0, 1));
		
		if(startChrono) {
			// A delivery succeeds once the truck has stayed stopped for _deliveryTimeMax seconds
			// in delivery mode. A restart resets the spinner but not the timer until the mode is
			// set again.
			if(!_deliverySuccess && _isInDeliveryMode && _isTruckStop) {
				MessageEvent.transform.Find("SpinnerLivraison").gameObject.SetActive(true);
				// Turns 1 degree per frame in the opposite direction while the stop time builds
				// up.
				MessageEvent.transform.Find("SpinnerLivraison").gameObject.transform.Rotate(new Vector3(0, 0, -1));
				_deliveryCurrentTime += Time.deltaTime;
				if(_deliveryCurrentTime >= _deliveryTimeMax) {
					MessageEvent.transform.Find("SpinnerLivraison").gameObject.SetActive(false);
					_deliverySuccess = true;
					EventManager.DisplayEvent (EventMessage.LivraisonSuccess);
					Debug.Log("Delivery success !");
				}
			}
			
			// Failures are checked before the chrono and distance updates, so the 2 s delay in
			// CheckFailures counts from the frame after the failure.
			CheckFailures();
			
			// Uses scaled time, so time paused at 0 in the options menu adds nothing.
			totalChrono += Time.deltaTime;
			
			ComputeSpeed();

			// Can clear startChrono when the end is reached, but the label and fuel steps below
			// still run for the rest of this frame.
			ComputeAndCheckRemainingKm();

			// Both labels are written every frame for every range, whichever counter the bandeau
			// shows.
			uiColis.GetComponent<UILabel>().text = _nbDeliveryDone + " / " + _nbDeliveryTotal;
			uiGravas.GetComponent<UILabel>().text = (_nbGravas - _gravasLost) + " / " + _nbGravas;
				
			// Fuel only starts being computed after the first 5 s, then at most once per second of
			// chrono.
			if(_gamme == Gamme.Transport && totalChrono > 5 && totalChrono > lastFuelComputation + 1) {
				ComputeAndCheckFuelConsumption();
				// Runs after the tank update, so the average includes this tick's fuel.
				ComputeConsumptionMoy();
			}
		}

	}
	
	/// <summary>
	/// Called every frame while the chrono runs, once there is at least one failure. Reaching the
	/// route end with a failure opens the failed screen at once instead of waiting out the delay.
	/// </summary>
	void CheckFailures()
	{
		if(nbFailure > 0) {
			failChrono += Time.deltaTime;

			// Waits 2 s after a failure before the failed screen, and resultShawn stops it from
			// being shown twice.
			if(failChrono > 2) {
				Debug.Log("Big Fail !!");
				if (!resultShawn)
					ShowResultFailedScreen();
			}
		}
		
	}
	
	void ComputeSpeed()
	{
		// Forward velocity in m/s times 3.6 gives km/h, truncated: 20.9 m/s shows 75. Negative
		// (reversing) values are shown as 0.
		velocity = (int)(truckRB.velocity.z * 3.6);
		if (velocity < 0) {
			uiVelocity.GetComponent<UILabel>().text = "0";
		}
		else {
			uiVelocity.GetComponent<UILabel>().text = velocity + "";
		}
		// One km/h of tolerance over the limit. The failure is only counted after 3 s spent
		// continuously above it.
		if(velocity > limitVit+ 1) {
			// With limitVit 90, a truncated 91 passes the test and 92 triggers it. The speed
			// warning is posted again on every frame spent over the limit.
			EventManager.DisplayEvent (EventMessage.SpeedFailure);

			failureSpeedTime += Time.deltaTime;

			// From the 3 s mark on, every further frame over the limit adds another failure. Code
			// here only checks nbFailure > 0, so the extra counts change nothing.
			if(failureSpeedTime >= 3) {
				sFailedIssue = "speed";
				nbFailure++;
			}
			
		} else if (failureSpeedTime != 0) {
			EventManager.DisplayEvent (EventMessage.SpeedSuccess);
			failureSpeedTime = 0;
		}
	}
	
	/// <summary>
	/// Called about once per second of chrono, only for Transport. Each call is one tick, and every
	/// per-tick rate below is taken off the tank as it stands.
	/// </summary>
	void ComputeAndCheckFuelConsumption()
	{
		if(!optiRollButton.isToggled) {
			// The slider runs from 0 to 1 and is mapped to -1..1, with the lower half clamped to
			// 0: 0.75 gives a flow of 0.5, so 0.0065 per tick.
			float targetGasFlow = slider.GetComponent<UISlider>().sliderValue * 2 - 1;
			
			if(targetGasFlow < 0) {
				targetGasFlow = 0; // gasflow needs to be a value between 0 and 1
			}
			
 			// A full slider gives a flow of 1, so 0.013 per tick; from a full tank of 10 that
 			// takes about 770 ticks to empty.
 			fuelConsumption = 0.013f * targetGasFlow;
		} else {
			
			// Fixed consumption from the truck pitch. X angles between 340 and 359 degrees use the
			// highest rate, above 10 nothing is used, and the remaining angles use the low rate.
			if((truckTR.rotation.eulerAngles.x < 359 && truckTR.rotation.eulerAngles.x > 340))
			{
				// 0.0091 is above the smiley threshold below, so this band shows the red smiley,
				// while 0.00325 and 0 show the green one.
				fuelConsumption = 0.0091f;
			} else if(truckTR.rotation.eulerAngles.x > 10)
			{
				fuelConsumption = 0f;
			}else
			{
				fuelConsumption = 0.00325f;
			}
			
		}
		
		// The red smiley is shown above 0.0075 per tick, the green one otherwise.
		if(fuelConsumption > 0.0075f) {
			
			Smileys.transform.Find("SmileyRouge").gameObject.GetComponent<UISprite>().enabled = true;
			Smileys.transform.Find("SmileyVert").gameObject.GetComponent<UISprite>().enabled = false;
		} else {
			
			Smileys.transform.Find("SmileyRouge").gameObject.GetComponent<UISprite>().enabled = false;
			Smileys.transform.Find("SmileyVert").gameObject.GetComponent<UISprite>().enabled = true;
		}
		
		// Nothing here stops at zero, so the tank can go below 0 and the averages keep growing.
		truckTank -= fuelConsumption;
		
		// Stamps the tick so the once-per-second gate in Update measures from here.
		lastFuelComputation = totalChrono;
	}
	
	void ComputeConsumptionMoy()
	{
		if(globalDistanceKm - remainingKm != 0) {
			// Consumption per 100 km from fuel used over distance driven: 2 units burnt over 10 km
			// gives 20. At zero distance driven it shows 0 instead of dividing by zero.
			consumptionMoy = Mathf.Round((truckTankMAX - truckTank) / (globalDistanceKm - remainingKm) * 100);
		} else {
			consumptionMoy = 0;
		}
		// The value is rounded to a whole number before it is shown.
		uiConsumptionMoy.GetComponent<UILabel>().text = consumptionMoy + "";
	}
	
	void ComputeAndCheckRemainingKm()
	{
		// The same rounding as globalDistanceKm in Start, to a whole metre then km. A truck still
		// within half a metre of the end reads 0 and counts as arrived.
		remainingKm = Mathf.Round(parcoursEnd.position.z - truckRB.position.z) / 1000;
		// Reaching or passing the end stops the chrono and freezes the truck, so the rating runs
		// from this frame's totals; a failure not yet shown fails the stage instead.
		if(remainingKm <= 0) {
			Debug.Log("no more km to do");
			startChrono = false;
			uiRemainingKm.GetComponent<UILabel>().text = "0";
			// Making the rigidbody kinematic stops the physics from moving the truck any further.
			truckRB.isKinematic = true;	

			// Fuel used over the whole route per 100 km, computed once when the end is reached.
			globalConsumptionMoy = (truckTankMAX - truckTank) / globalDistanceKm * 100;
			// Average speed in km/h: 12 km in 600 s gives 12 / (600 / 3600) = 72.
			globalSpeedMoy = globalDistanceKm/(totalChrono / 3600);
			
			// With a failure on record, the failed screen opens here even if CheckFailures' 2 s
			// delay has not passed.
			if(nbFailure > 0)
				ShowResultFailedScreen();
			else
				ComputeRate();
		} else {
			uiRemainingKm.GetComponent<UILabel>().text = remainingKm + "";
		}
	}
	
	/// <summary>
	/// Called only from ComputeAndCheckRemainingKm on a run without failures. For the current range
	/// it sets currentRate, raises the saved stars, unlocks the next level id, then computes
	/// points, saves and opens the result screen.
	/// </summary>
	void ComputeRate() 
	{
		if(_gamme == Gamme.Transport) { 
			// Both the time and the consumption must beat the threshold to get 3 stars, otherwise
			// it falls back to the 2-star thresholds, then to 1 star.
			if( totalChrono < ThreeStarsTotalChrono && globalConsumptionMoy < ThreeStarsGlobalConsumptionMoy) {
				currentRate = 3;
				// The saved rate is only ever raised, so a worse replay never lowers the best
				// score. ratesList is indexed from 0 while etape starts at 1.
				if(rates.ratesList[rates.currentEtape - 1].rate < 3) {
					rates.ratesList[rates.currentEtape - 1].rate = 3;
				}
			} else if(totalChrono < TwoStarsTotalChrono && globalConsumptionMoy < TwoStarsGlobalConsumptionMoy) {
				currentRate = 2;
				if(rates.ratesList[rates.currentEtape - 1].rate < 2) {
					rates.ratesList[rates.currentEtape - 1].rate = 2;
				}
			} else {
				currentRate = 1;
				if(rates.ratesList[rates.currentEtape - 1].rate < 1) {
					rates.ratesList[rates.currentEtape - 1].rate = 1;
				}
			}
			
			// Level ids are parcours * 100 + etape, so 109 is the last stage of parcours 1; below
			// it, the next stage is unlocked.
			if(rates.currentParcours * 100 + rates.currentEtape < 109) {
				// Activates the stage whose id is one higher: finishing 104 activates 105.
				rates.GetEtapeByName(rates.currentParcours * 100 + rates.currentEtape + 1).activation = true;
			}
		} else if (_gamme == Gamme.Livraison) {
			// Delivery stars are 3 minus failed deliveries, floored at 0: one failure gives 2
			// stars, three or more give 0.
			currentRate = 3 - _nbDeliveryFailed > 0 ? 3 - _nbDeliveryFailed : 0;
			
			// Unlike Transport, which indexes ratesList by etape, the other ranges look the stage
			// up by its level id.
			if(rates.GetEtapeByName(rates.currentParcours * 100 + rates.currentEtape).rate < currentRate) {
				rates.GetEtapeByName(rates.currentParcours * 100 + rates.currentEtape).rate = currentRate;
			}
			
			// Same unlock rule; 210 is the last delivery stage.
			if(rates.currentParcours * 100 + rates.currentEtape < 210) {
				rates.GetEtapeByName(rates.currentParcours * 100 + rates.currentEtape + 1).activation = true;
			}
		} else if (_gamme == Gamme.Construction) {
			// Construction stars come from lost gravas, truncated: 0 lost gives 12 * 0.25 = 3, 1
			// lost gives 2.75, so 2, and 5 lost gives 1.75, so 1.
			currentRate = (int)((12 - _gravasLost) * .25f);
			
			if(rates.GetEtapeByName(rates.currentParcours * 100 + rates.currentEtape).rate < currentRate) {
				rates.GetEtapeByName(rates.currentParcours * 100 + rates.currentEtape).rate = currentRate;
			}
			
			// 305 is the last construction stage.
			if(rates.currentParcours * 100 + rates.currentEtape < 305) {
				rates.GetEtapeByName(rates.currentParcours * 100 + rates.currentEtape + 1).activation = true;
			}
		} else if (_gamme == Gamme.ConstructionLourde) {
			// Heavy construction stars: 0 lost gives 6 * 0.5 = 3, 1 lost gives 2.5, so 2, and 3
			// lost gives 1.5, so 1.
			currentRate = (int)((6 - _gravasLost) * .5f);
			
			if(rates.GetEtapeByName(rates.currentParcours * 100 + rates.currentEtape).rate < currentRate) {
				rates.GetEtapeByName(rates.currentParcours * 100 + rates.currentEtape).rate = currentRate;
			}
			
			// 405 is the last heavy construction stage.
			if(rates.currentParcours * 100 + rates.currentEtape < 405) {
				rates.GetEtapeByName(rates.currentParcours * 100 + rates.currentEtape + 1).activation = true;
			}
		}

		// Read from the truck's ObjectCar and used as the divisor of the speed share in the points
		// formula below.
		float maxTopSpeed = truckRB.gameObject.GetComponent<ObjectCar>().topSpeed;

		// Points grow with stars plus average speed as a share of top speed: 2 stars, 60 km/h
		// average and a 90 km/h top speed give 25000 * (2 + 0.667) = 66666 after the int cast
		// truncates.
		_points = (int)(25000 * (currentRate + globalSpeedMoy / maxTopSpeed));

		Debug.Log("Points : " + _points);
		Debug.Log("currentRate : " + currentRate);
		
		// Saves the raised star counts and the unlocked stage.
		rates.SaveEtapes();

		// Skipped when a result screen is already open.
		if (!resultShawn)
			ShowResultScreen(false);
	}
	
	/// <summary>
	/// Public, so other scripts can open it too. It shows the truck picture for the level id, one
	/// failure reason for non-Offroad ranges, and hides the truck and the in-game UI.
	/// </summary>
	public void ShowResultFailedScreen()
	{
		int currentLevel = rates.currentParcours * 100 + rates.currentEtape;
		
		// The truck picture depends on the level id. An id not listed here, such as an Offroad id
		// above 505, keeps the texture the material already had.
		if(currentLevel == 101 || currentLevel == 103 || 
			currentLevel == 105 || currentLevel == 107 || 
			currentLevel == 109) 
		{
			ResultsScreenFailed.transform.Find("trucks").Find("construction").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("descriptif_longue-distance_T");
		} else if(currentLevel == 102 || currentLevel == 104 || 
			       currentLevel == 106 || currentLevel == 108) 
		{
			ResultsScreenFailed.transform.Find("trucks").Find("construction").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("descriptif_longue-distance_TSLEEPER");
		} else if(currentLevel == 201 || currentLevel == 202 || 
			       currentLevel == 204 || currentLevel == 207 ||
			       currentLevel == 208 || currentLevel == 210) 
		{
			ResultsScreenFailed.transform.Find("trucks").Find("construction").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("descriptif_distribution_D1018");
		} else if(currentLevel == 203 || currentLevel == 205 || 
			       currentLevel == 206 || currentLevel == 209) 
		{
			ResultsScreenFailed.transform.Find("trucks").Find("construction").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("descriptif_distribution_DWIDE");
		} else if(currentLevel == 301 || currentLevel == 303 || 
			       currentLevel == 305) 
		{
			ResultsScreenFailed.transform.Find("trucks").Find("construction").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("descriptif_construction_C380");
		} else if(currentLevel == 302 || currentLevel == 304) {
			ResultsScreenFailed.transform.Find("trucks").Find("construction").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("descriptif_construction_C250");
		} else if(currentLevel == 401 || currentLevel == 402 || currentLevel == 403 || currentLevel == 404 || currentLevel == 405) {
			ResultsScreenFailed.transform.Find("trucks").Find("construction").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("descriptif_construction-lourde_K");
		} else if(currentLevel == 501 || currentLevel == 502 || currentLevel == 503 || currentLevel == 504 || currentLevel == 505 ) {
			ResultsScreenFailed.transform.Find("trucks").Find("construction").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("descriptif_offroad");
		}
		
		
		// Offroad failed screens show no reason panel.
		if(_gamme != Gamme.Offroad) {
			GameObject failureCrash = ResultsScreenFailed.transform.Find("FailureCrash").gameObject;	
			GameObject failureFeu = ResultsScreenFailed.transform.Find("FailureFeu").gameObject;	
			GameObject failureSpeed = ResultsScreenFailed.transform.Find("FailureSpeed").gameObject;	
			GameObject failureStop = ResultsScreenFailed.transform.Find("FailureStop").gameObject;
			GameObject failureGravas = ResultsScreenFailed.transform.Find("FailureGravas").gameObject;	
			GameObject failureChocVoiture = ResultsScreenFailed.transform.Find("FailureChocVoiture").gameObject;
			
			// All six panels are turned off first, so at most the one matching sFailedIssue shows.
			failureCrash.SetActiveRecursively(false);
			failureFeu.SetActiveRecursively(false);
			failureSpeed.SetActiveRecursively(false);
			failureStop.SetActiveRecursively(false);
			failureGravas.SetActiveRecursively(false);
			failureChocVoiture.SetActiveRecursively(false);
			
			switch(sFailedIssue) {
				case "feu":
					failureFeu.SetActiveRecursively(true);
					break;
				case "stop":
					failureStop.SetActiveRecursively(true);
					break;
				case "speed":
					failureSpeed.SetActiveRecursively(true);
					break;
				case "crash":
					failureCrash.SetActiveRecursively(true);
					break;
				case "gravas":
					failureGravas.SetActiveRecursively(true);
					break;
				case "choc":
					failureChocVoiture.SetActiveRecursively(true);
					break;
			}
		}
		Debug.Log("fail");
		resultShawn = true;
		
		// truckTR is null in Offroad stages, because Start returns before it is set.
		if(truckTR != null)
			truckTR.gameObject.SetActiveRecursively(false);
		
		// Stops the game sound before the failed screen opens.
		Sound.StopPlaying();
		
		InGameUI.SetActiveRecursively(false);	
		ResultsScreenFailed.SetActive(true);
	}

	
	/// <summary>
	/// Offroad callers pass their own rate, time, score and position; -1 keeps the rate computed by
	/// ComputeRate.
	/// </summary>
	public void ShowResultScreen(bool isFailed, int calculatedRate = -1, string totalTime = "", string targetTime = "", int totalScore = 0, int position = 4) {
		if(calculatedRate != -1) {
			currentRate = calculatedRate;
		}
		
		// Turns on the per-frame button refresh in Update.
		_gameEnd = true;
		
		int currentLevel = rates.currentParcours * 100 + rates.currentEtape;
		
		// Same picture choice as on the failed screen, but ids 406 to 410 also get the heavy
		// construction image and every other id gets the Offroad image.
		if(currentLevel == 101 || currentLevel == 103 || 
		currentLevel == 105 || currentLevel == 107 || 
		currentLevel == 109) {
			ResultsScreen.transform.Find("trucks").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("descriptif_longue-distance_T");
		} else if(currentLevel == 102 || currentLevel == 104 || 
			   currentLevel == 106 || currentLevel == 108) {
			ResultsScreen.transform.Find("trucks").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("descriptif_longue-distance_TSLEEPER");
		} else if(currentLevel == 201 || currentLevel == 202 || 
			   currentLevel == 204 || currentLevel == 207 ||
			   currentLevel == 208 || currentLevel == 210) {
			ResultsScreen.transform.Find("trucks").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("descriptif_distribution_D1018");
		} else if(currentLevel == 203 || currentLevel == 205 || 
			   currentLevel == 206 || currentLevel == 209) {
			ResultsScreen.transform.Find("trucks").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("descriptif_distribution_DWIDE");
		} else if(currentLevel == 301 || currentLevel == 303 || 
			   currentLevel == 305) {
			ResultsScreen.transform.Find("trucks").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("descriptif_construction_C380");
		} else if(currentLevel == 302 || currentLevel == 304) {
			ResultsScreen.transform.Find("trucks").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("descriptif_construction_C250");
		} else if(currentLevel == 401 || currentLevel == 402 || 
			        currentLevel == 403 || currentLevel == 404 ||
			        currentLevel == 405 || currentLevel == 406 ||
			        currentLevel == 407 || currentLevel == 408 ||
			        currentLevel == 409 || currentLevel == 410) {
			ResultsScreen.transform.Find("trucks").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("descriptif_construction-lourde_K");
		} else {
			ResultsScreen.transform.Find("trucks").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("descriptif_offroad");
		}
		
		// The server callbacks are assigned, not added, so they replace any earlier handlers.
		ConnectionManager.instance.HasConnectionChange = new ConnectionManager.HasConnectionChangeEvent(HasConnectionChanged);
		ConnectionManager.instance.SendDataFromServer = new ConnectionManager.SendDataFromServerEvent(SendDataFromServer);
		ConnectionManager.instance.GetDataFromServer = new ConnectionManager.GetDataFromServerEvent(GetDataFromServer);
		// Connects in "server" mode. The callbacks registered just above receive the later
		// leaderboard and score results.
		ConnectionManager.instance.Connect("server", new List<string>() { _serverURI, _serverUser, _serverPassword });

		resultShawn = true;
		
		if(truckTR != null)
			truckTR.gameObject.SetActiveRecursively(false);
		
		Sound.StopPlaying();
		
		InGameUI.SetActiveRecursively(false);	
		
		// Turns on every child of the results screen, including each range's result block, so the
		// lines below switch off what this range does not use.
		ResultsScreen.SetActiveRecursively(true);
		
		// Hidden for this frame only; Update sets it again from the connection state on the next
		// frame.
		DefierButton.SetActive(false);
		
		GameObject stars = ResultsScreen.transform.Find("Stars").gameObject;
		GameObject results = ResultsScreen.transform.Find("Results").gameObject;
		
		String resultString;
		if(_gamme == Gamme.Transport) {
			resultString = globalConsumptionMoy.ToString();
			
			// Cuts the decimals to two digits when more than three follow the point: "12.3456"
			// becomes "12.34". The point is then shown as a comma.
			if(resultString.Contains(".") && resultString.Substring(resultString.LastIndexOf('.')).Length > 4) {
					resultString = resultString.Remove(resultString.LastIndexOf('.') + 3);
			}
			
			resultString = resultString.Replace ('.', ',') + " L/100";
			results.transform.Find("Conso").Find("Text").GetComponent<UILabel>().text = resultString;
			results.transform.Find("Conso").gameObject.SetActive(true);
			results.transform.Find("Colis").gameObject.SetActive(false);
			results.transform.Find("Gravas").gameObject.SetActive(false);
			
			results.transform.Find("Conso").Find("Goal").gameObject.SetActive(false);
			results.transform.Find("Conso").Find("GoalTitle").gameObject.SetActive(false);
			// A zero three-star threshold hides the consumption goal and its title.
			if(ThreeStarsGlobalConsumptionMoy != 0) {
				results.transform.Find("Conso").Find("Goal").gameObject.SetActive(true);
				results.transform.Find("Conso").Find("GoalTitle").gameObject.SetActive(true);
				resultString = ThreeStarsGlobalConsumptionMoy.ToString();
				
				if(resultString.Contains(".") && resultString.Substring(resultString.LastIndexOf('.')).Length > 4) {
						resultString = resultString.Remove(resultString.LastIndexOf('.') + 3);
				}
				
				resultString = resultString.Replace ('.', ',') + " L/100";
				results.transform.Find("Conso").Find("Goal").GetComponent<UILabel>().text = resultString;
			}
			
		} else if(_gamme == Gamme.Livraison) {
			// Shows the successful deliveries out of the configured total.
			resultString = _nbDeliveryDone + "/" + _nbDeliveryTotal;
			results.transform.Find("Colis").Find("Text").GetComponent<UILabel>().text = resultString;
			results.transform.Find("Conso").gameObject.SetActive(false);
			results.transform.Find("Colis").gameObject.SetActive(true);
			results.transform.Find("Gravas").gameObject.SetActive(false);
		} else if(_gamme == Gamme.Construction || _gamme == Gamme.ConstructionLourde) {
			// Shows the blocks still in the truck out of those loaded.
			resultString = (_nbGravas - _gravasLost) + "/" + _nbGravas;
			results.transform.Find("Gravas").Find("Text").GetComponent<UILabel>().text = resultString;
			results.transform.Find("Conso").gameObject.SetActive(false);
			results.transform.Find("Colis").gameObject.SetActive(false);
			results.transform.Find("Gravas").gameObject.SetActive(true);
		}
		
		resultString = globalSpeedMoy.ToString();
		// Exactly three decimals are kept: "12.345" leaves ".345" of length 4, which is not over
		// 4, and shows as "12,345 km/h".
		if(resultString.Contains(".") && resultString.Substring(resultString.LastIndexOf('.')).Length > 4) {
				resultString = resultString.Remove(resultString.LastIndexOf('.') + 3);
		}
		
		resultString = resultString.Replace ('.', ',') + " km/h";
		results.transform.Find("Speed").Find("Text").GetComponent<UILabel>().text = resultString;
		
		results.transform.Find("Speed").Find("Goal").gameObject.SetActive(false);
		results.transform.Find("Speed").Find("GoalTitle").gameObject.SetActive(false);
		
		if(_gamme == Gamme.Transport) {
			// Only Transport shows a speed goal; other ranges keep the goal and its title hidden.
			results.transform.Find("Speed").Find("Goal").gameObject.SetActive(true);
			results.transform.Find("Speed").Find("GoalTitle").gameObject.SetActive(true);
			// The speed goal is the route length over the 3-star time, in km/h.
			resultString = (globalDistanceKm/(ThreeStarsTotalChrono / 3600)).ToString();
			if(resultString.Contains(".") && resultString.Substring(resultString.LastIndexOf('.')).Length > 4) {
					resultString = resultString.Remove(resultString.LastIndexOf('.') + 3);
			}
			resultString = resultString.Replace ('.', ',') + " km/h";
			results.transform.Find("Speed").Find("Goal").GetComponent<UILabel>().text = resultString;
		}

		results.transform.Find("Time").Find("Goal").gameObject.SetActive(false);
		results.transform.Find("Time").Find("GoalTitle").gameObject.SetActive(false);

		int minutes = 0;
		string seconds;
		string centiemSeconds;
		
		if(_gamme == Gamme.Transport) {
			results.transform.Find("Time").Find("Goal").gameObject.gameObject.SetActive(true);
			results.transform.Find("Time").Find("GoalTitle").gameObject.SetActive(true);
			// Formats seconds as minutes'seconds"hundredths: 125.37 gives 2'5"37. Exactly 60 stays
			// 0 minutes and shows 0'60.
			if(ThreeStarsTotalChrono > 60) {
				minutes = Mathf.FloorToInt(ThreeStarsTotalChrono / 60);
			} 
			
			// The goal seconds left after whole minutes. With a goal of 125.37 s, minutes is 2 and
			// this is about 5.37.
			float goalSecondsPart = ThreeStarsTotalChrono - (minutes * 60);
			
			string[] parts = goalSecondsPart.ToString().Split('.');
			seconds = parts[0];
			
			if(parts.Length >= 2) {
				centiemSeconds = parts[1];
				// Keeps at most two decimal digits. A whole number has no point and shows 0.
				centiemSeconds = centiemSeconds.Substring(0, Math.Min(2, centiemSeconds.Length));
			} else {
				centiemSeconds = "0";
			}
			
			resultString = minutes + "'" + seconds + "\"" + centiemSeconds;
			results.transform.Find("Time").Find("Goal").GetComponent<UILabel>().text = resultString;
			
		}
		
		// Reset before formatting the run's own time, since the goal branch may have set minutes.
		minutes = 0;
		
		if(totalChrono > 60) {
			minutes = Mathf.FloorToInt(totalChrono / 60);
		} 
		
		// For a run of 61.5 s, minutes is 1 and this is 1.5, shown as 1'1"5.
		float secondsPart = totalChrono - (minutes * 60);
		
		string[] splitStr = secondsPart.ToString().Split('.');
		seconds = splitStr[0];
		
		if(splitStr.Length >= 2) {
			centiemSeconds = splitStr[1];
			centiemSeconds = centiemSeconds.Substring(0, Math.Min(2, centiemSeconds.Length));
		} else {
			centiemSeconds = "0";
		}
		
		resultString = minutes + "'" + seconds + "\"" + centiemSeconds;
		// Offroad fills the time label further down from the totalTime argument instead.
		if(_gamme != Gamme.Offroad) {
			results.transform.Find("Time").Find("Text").GetComponent<UILabel>().text = resultString;
		}
		// Written here for all ranges, then again at the end, after Offroad may have replaced
		// _points with totalScore.
		uiScore.GetComponent<UILabel>().text = _points + ""; 
		
		Debug.Log("activating stars ...");
		GameObject star1 = stars.transform.Find("Star1").gameObject;
		GameObject star2 = stars.transform.Find("Star2").gameObject;
		GameObject star3 = stars.transform.Find("Star3").gameObject;
		
		GameObject star1Empty = stars.transform.Find("Star1Empty").gameObject;
		GameObject star2Empty = stars.transform.Find("Star2Empty").gameObject;
		GameObject star3Empty = stars.transform.Find("Star3Empty").gameObject;
		
		Debug.Log("Stars referenced");
		Debug.Log("currentRate : " + currentRate);
		// Rates 1 to 3 fill that many stars. Any other value, including 0, shows all three empty.
		switch(currentRate) {	
			case 1:
				star1.GetComponent<UISprite>().enabled = true;
				star2.GetComponent<UISprite>().enabled = false;
				star3.GetComponent<UISprite>().enabled = false;
				star1Empty.GetComponent<UISprite>().enabled = false;
				star2Empty.GetComponent<UISprite>().enabled = true;
				star3Empty.GetComponent<UISprite>().enabled = true;
				break;
			case 2:
				star1.GetComponent<UISprite>().enabled = true;
				star2.GetComponent<UISprite>().enabled = true;
				star3.GetComponent<UISprite>().enabled = false;
				star1Empty.GetComponent<UISprite>().enabled = false;
				star2Empty.GetComponent<UISprite>().enabled = false;
				star3Empty.GetComponent<UISprite>().enabled = true;
				break;
			case 3:
				star1.GetComponent<UISprite>().enabled = true;
				star2.GetComponent<UISprite>().enabled = true;
				star3.GetComponent<UISprite>().enabled = true;
				star1Empty.GetComponent<UISprite>().enabled = false;
				star2Empty.GetComponent<UISprite>().enabled = false;
				star3Empty.GetComponent<UISprite>().enabled = false;
				break;
			default:
				star1.GetComponent<UISprite>().enabled = false;
				star2.GetComponent<UISprite>().enabled = false;
				star3.GetComponent<UISprite>().enabled = false;
				star1Empty.GetComponent<UISprite>().enabled = true;
				star2Empty.GetComponent<UISprite>().enabled = true;
				star3Empty.GetComponent<UISprite>().enabled = true;
				break;
		}
		
		// Offroad hides the consumption, delivery, speed and gravas blocks that the recursive
		// activation above turned on.
		if(_gamme == Gamme.Offroad) {
			results.transform.Find("Conso").gameObject.SetActive(false);
			results.transform.Find("Colis").gameObject.SetActive(false);
			results.transform.Find("Speed").gameObject.SetActive(false);
			results.transform.Find("Gravas").gameObject.SetActive(false);
			if(isFailed) {
				// A failed Offroad run gets no Next button. Its time message lives under the
				// failed-results screen, which is found here by path.
				ButtonNextResult.SetActiveRecursively(false);
				
				TimeFailed = GameObject.Find("UI Root (2D)").transform.Find("Camera").Find("Anchor").Find("Panel").Find("ResultScreenFailed").Find("TimeFailed").gameObject;
				TimeFailed.SetActiveRecursively(true);
			} else {
				// The caller's score replaces the points from ComputeRate before the score label
				// is written again below.
				_points = totalScore;
				ButtonNextResult.SetActiveRecursively(true);
				results.transform.Find("Time").gameObject.SetActiveRecursively(true);
				results.transform.Find("Time").Find("Text").GetComponent<UILabel>().text = totalTime;
				results.transform.Find("Time").Find("Goal").GetComponent<UILabel>().text = targetTime;
				// A position of -1 hides the race position.
				if (position != -1){
					results.transform.Find("Position").gameObject.SetActiveRecursively(true);
					// The position is always shown out of 4.
					results.transform.Find("Position").Find("Text").GetComponent<UILabel>().text = position + "/4";
				}
				else {
					results.transform.Find("Position").gameObject.SetActiveRecursively(false);
				}
			}
		}
		uiScore.GetComponent<UILabel>().text = _points + ""; 		
	}

	void ManageScoreUI() {
		SharePopUp.SetActiveRecursively(false);		
		PublicScore.SetActiveRecursively(false);
		PlayerScore.SetActiveRecursively(true);	
		
		BoutonPartagerFB.SetActive(false);
		BoutonPartager.SetActive(false);
	}
	
	/// <summary>
	/// After a Facebook login started from the share button, the score is sent to the server and
	/// then to Facebook.
	/// </summary>
	private void HasConnectionChanged(bool s){
		if (ConnectionManager.instance._isConnectedFB && _hasToShareOnFB){
			OnClickShareServer();
			OnClickShareFB();
		}
	}

	/// <summary>
	/// Closes the leaderboard and turns off BoxColliderDesactivator, which is turned on each time a
	/// popup opens.
	/// </summary>
	void OnClickClassementClose() {
		BoxColliderDesactivator.SetActive(false);
		PopUps.transform.Find("Classement").gameObject.SetActive(false);
	}
	void OnClickClassement() {
		// A player with the default NoName name gets an alert instead of the leaderboard.
		if (DataManager.instance.playerName == "NoName"){
			PopUps.transform.Find("AlerteClassement").gameObject.SetActive(true);
		}
		else{	
			BoxColliderDesactivator.SetActive(true);	
			// Asks for 5 scores for the current level id. The answer comes back through
			// GetDataFromServer, which ShowResultScreen registered.
			ConnectionManager.instance.GetScores("5",rates.currentParcours*100+rates.currentEtape);			
			PopUps.transform.Find("Classement").gameObject.SetActive(true);	
			
			// Hides Score1 to Score5 while the spinner waits for the scores.
			for (int i = 1; i <= 5; i++){				
				GameObject _labels = PopUps.transform.Find("Classement").Find("score").Find("Score" + i).gameObject;
				_labels.SetActive(false);
			}
			
			_isSpinnerVisible = true;
			_spinnerPublicScore.SetActive(true);
		}
	}

	/// <summary>
	/// Callback registered in ShowResultScreen. True opens the ScorePartager popup and false opens
	/// the internet error popup.
	/// </summary>
	private void SendDataFromServer(bool b)
	{
		if (b){
			PopUps.transform.Find("ScorePartager").gameObject.SetActive(true);
		}
		else
			PopUps.transform.Find("Erreur internet").gameObject.SetActive(true);
	}

	private void GetDataFromServer(String s){
		// The spinner is hidden before parsing, so it stops even when the reply is not usable.
		_isSpinnerVisible = false;
		_spinnerPublicScore.SetActive(false);
				
		PopUps.transform.Find("Classement").Find("score").Find("Score1").gameObject.GetComponent<UILabel>().text = string.Empty;
		PopUps.transform.Find("Classement").Find("score").Find("Score2").gameObject.GetComponent<UILabel>().text = string.Empty;
		PopUps.transform.Find("Classement").Find("score").Find("Score3").gameObject.GetComponent<UILabel>().text = string.Empty;
		PopUps.transform.Find("Classement").Find("score").Find("Score4").gameObject.GetComponent<UILabel>().text = string.Empty;
		PopUps.transform.Find("Classement").Find("score").Find("Score5").gameObject.GetComponent<UILabel>().text = string.Empty;
		// Expects a JSON object whose "data" list holds entries with "name" and "score"; they fill
		// labels Score1, Score2 and so on in order. Text that is not JSON leaves them empty.
		var dict = Facebook.MiniJSON.Json.Deserialize(s) as Dictionary<string,object>;
		if (dict == null)
			return;
		var data = dict["data"] as List<object>;
		var cnt = 1;
		
		foreach(Dictionary<string,object> elem in data){	
			// Labels are filled in reply order, starting at Score1, and each filled label is
			// turned back on.
			GameObject _labels = PopUps.transform.Find("Classement").Find("score").Find("Score" + cnt).gameObject;
			_labels.GetComponent<UILabel>().text = cnt + " : " + elem["name"] + " " + elem["score"];
			_labels.SetActive(true);
			cnt++;
		}
		
		
	}

	/// <summary>
	/// Offroad only turns the in-game UI back on. Other ranges also hide the start and options
	/// screens and reset the message area.
	/// </summary>
	void ShowInGameUI() {
		if(_gamme == Gamme.Offroad) {
			InGameUI.SetActive(true);
			return;
		}
		StartScreen.SetActiveRecursively(false);
		InGameUI.SetActiveRecursively(true);
		// The recursive hide clears every alert child, and setting the root active keeps the
		// container itself active for later messages.
		MessageEvent.SetActiveRecursively(false);
		MessageEvent.active = true;
		OptionsScreen.SetActiveRecursively(false);
		if(!isOptiRollAvailable) {
			OptiRoll.SetActiveRecursively(false);
		}
		// Needed after the recursive activation above, which re-enabled every bandeau counter.
		manageBandeau();
	}
	
	/// <summary>
	/// Mutes or unmutes every AudioSource under the truck. truckRB is null in Offroad stages, so it
	/// does nothing there.
	/// </summary>
	void ManageTruckSound(bool isOn) {
		if(truckRB != null) {
			AudioSource[] audioSources = truckRB.gameObject.GetComponentsInChildren<AudioSource>();
			if(isOn) {
				foreach(AudioSource audioSource in audioSources)
					audioSource.mute = false;
			} else {
				foreach(AudioSource audioSource in audioSources)
					audioSource.mute = true;
			}
		}
	}

	/// <summary>
	/// Undoes the time freeze set in Start and starts the chrono, which enables the per-frame race
	/// logic.
	/// </summary>
	void OnClickStartScreen () {
		ShowInGameUI();
		Time.timeScale = 1.0f;
		startChrono = true;
		
		// GameObject.Find returns only active objects, so this call finds TrafficJam only when its
		// root is already active, and then turns on all of its children.
		GameObject trafficJam = GameObject.Find("TrafficJam");
		if(trafficJam != null) {
			trafficJam.SetActiveRecursively(true);
			Debug.Log("Find Jam");
		}
	}
	
	/// <summary>
	/// Time.timeScale is global and survives the scene load, so it is set back to 1 before leaving.
	/// NextParcours gets etape + 1 and the menu scene reads these fields.
	/// </summary>
	void onClickNextLevel() {
		Time.timeScale = 1.0f;

		Sound.StopPlaying();

		DataManager dataManager = GameObject.Find("DataManager").GetComponent<DataManager>();
		
		dataManager.BackToParcours = rates.currentParcours;
		dataManager.NextParcours = rates.currentEtape + 1;
		dataManager.BackToMenu = false;
		
		Application.LoadLevel("Menus_Principaux");
	}
	
	void onClickReturnMenu() {
        // Restores the sound choice the options menu may have muted.
        Sound.isON = _prevSound;

		Time.timeScale = 1.0f;
		Sound.StopPlaying();
		DataManager dataManager = GameObject.Find("DataManager").GetComponent<DataManager>();
		
		// Zeros and BackToMenu true send the menu scene to its main menu, not to a parcours.
		dataManager.BackToParcours = 0;
		dataManager.NextParcours = 0;
		dataManager.BackToMenu = true;
		Sound.isON = _prevSound;
		Application.LoadLevel("Menus_Principaux");
	}
	
	/// <summary>
	/// Returns to the current parcours' stage list, with no next stage selected.
	/// </summary>
	void onClickReturnParcours() {
		Time.timeScale = 1.0f;
		Sound.StopPlaying();
		
		DataManager dataManager = GameObject.Find("DataManager").GetComponent<DataManager>();
		
		dataManager.BackToParcours = rates.currentParcours;
		dataManager.NextParcours = 0;
		dataManager.BackToMenu = false;
		
		Application.LoadLevel("Menus_Principaux");
	}
	
	/// <summary>
	/// Same DataManager fields as onClickReturnParcours.
	/// </summary>
	void OnClickEndScreen () {
		Time.timeScale = 1.0f;
		Sound.StopPlaying();
		DataManager dataManager = GameObject.Find("DataManager").GetComponent<DataManager>();
		
		dataManager.BackToParcours = rates.currentParcours;
		dataManager.NextParcours = 0;
		dataManager.BackToMenu = false;
		Application.LoadLevel("Menus_Principaux");
	}
	
	void OnClickTryAgain() {
		Time.timeScale = 1.0f;
		// Scene names follow Etape_parcours_etape; parcours 5 reloads the devBehavior scene
		// instead.
		string Level = "Etape_" + rates.currentParcours + "_" + rates.currentEtape;
		if(Level.Contains("Etape_5")) 
            Level = "devBehavior";
        Sound.isON = _prevSound;
        // Logs the level event with an analytics prefix before the scene reloads.
        ConnectionManager.instance.LogAchievedLevelEvent(DataManager.instance.GetAnalyticsPrefix(rates.ConcatParcoursEtapes()));
		Application.LoadLevel(Level);
	}
	
	public void OnClickOptions () {
		// Saves the sound choice before muting, so Continue or leaving restores it.
		_prevSound = Sound.isON;
		
		Sound.isON = false;
		
		// Stopping the chrono and setting the time scale to 0 together pause all race logic and
		// physics until Continue.
		startChrono = false;
		Sound.StopPlaying();
		InGameUI.SetActiveRecursively(false);
		Time.timeScale = 0.0f;
		OptionsScreen.SetActiveRecursively(true);
		
		if(_gamme == Gamme.Offroad) {
			// Offroad hides the RaceManager canvas and shows the current control mode on the
			// options screen.
			RaceManager.Instance.HideMainCanvas(true);
			
			// choix du controle
			if(RaceManager.Instance.Control.Value == EControl.Simple) {
				OptionsScreen.transform.Find("Control").Find("pictoFleche").gameObject.active = true;
				OptionsScreen.transform.Find("Control").Find("pictoGyro").gameObject.active = false;
			} else {
				OptionsScreen.transform.Find("Control").Find("pictoGyro").gameObject.active = true;
				OptionsScreen.transform.Find("Control").Find("pictoFleche").gameObject.active = false;
			}			
		}
		
		// The icons follow the saved choice rather than Sound.isON, which was just set to false.
		if(_prevSound) {
			OptionsScreen.transform.Find("Sound").Find("picto").gameObject.active = true;
			OptionsScreen.transform.Find("Sound").Find("texte").gameObject.active = true;
			OptionsScreen.transform.Find("Sound").Find("pictoOff").gameObject.active = false;
			OptionsScreen.transform.Find("Sound").Find("texteOff").gameObject.active = false;
		}
		else {
			OptionsScreen.transform.Find("Sound").Find("picto").gameObject.active = false;
			OptionsScreen.transform.Find("Sound").Find("texte").gameObject.active = false;
			OptionsScreen.transform.Find("Sound").Find("pictoOff").gameObject.active = true;
			OptionsScreen.transform.Find("Sound").Find("texteOff").gameObject.active = true;
		}

		if(_gamme != Gamme.Offroad) {
			// The truck audio is muted apart from Sound.isON, and Continue unmutes it.
			ManageTruckSound(false);
			InGameUI.transform.Find("Bandeau").gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Flips only the saved choice and its icons. Sound.isON takes the new value on Continue, retry
	/// or return to menu.
	/// </summary>
	void OnClickSound() {
		_prevSound = !_prevSound;
		
		if(_prevSound) {
			OptionsScreen.transform.Find("Sound").Find("picto").gameObject.active = true;
			OptionsScreen.transform.Find("Sound").Find("texte").gameObject.active = true;
			OptionsScreen.transform.Find("Sound").Find("pictoOff").gameObject.active = false;
			OptionsScreen.transform.Find("Sound").Find("texteOff").gameObject.active = false;
		}
		else {
			OptionsScreen.transform.Find("Sound").Find("picto").gameObject.active = false;
			OptionsScreen.transform.Find("Sound").Find("texte").gameObject.active = false;
			OptionsScreen.transform.Find("Sound").Find("pictoOff").gameObject.active = true;
			OptionsScreen.transform.Find("Sound").Find("texteOff").gameObject.active = true;
		}
	}
	
	/// <summary>
	/// Switches the Offroad control mode in RaceManager and shows the matching arrow or gyro icon.
	/// </summary>
	void OnClickCarControl() {
		RaceManager.Instance.ChangeControl();
		
		// choix du controle
		if(RaceManager.Instance.Control.Value == EControl.Simple) {
			OptionsScreen.transform.Find("Control").Find("pictoFleche").gameObject.active = true;
			OptionsScreen.transform.Find("Control").Find("pictoGyro").gameObject.active = false;
		} else {
			OptionsScreen.transform.Find("Control").Find("pictoGyro").gameObject.active = true;
			OptionsScreen.transform.Find("Control").Find("pictoFleche").gameObject.active = false;
		}
	}
	
	/// <summary>
	/// Reverses OnClickOptions: it restores the sound choice, restarts the chrono and audio,
	/// unfreezes time and rebuilds the in-game UI.
	/// </summary>
	void OnClickContinue() 
	{
		if(_gamme == Gamme.Offroad) {
			RaceManager.Instance.HideMainCanvas(false);
			RaceManager.Instance.ShowOption(true);
		}
		
		Sound.isON = _prevSound;
		// Set for every range. For Offroad it has no effect on Update, which returns before
		// reading it.
		startChrono = true;
		Sound.StartPlaying();
		ManageTruckSound(true);
		Time.timeScale = 1.0f;
		OptionsScreen.SetActiveRecursively(false);
		ShowInGameUI();
		// Resets the opti-roll button's hover colour after the menu closes.
		optiRollButton.SendMessage("OnHover", false);
	}
	
	/// <summary>
	/// Called by the tutorial button, or from Awake for every stage other than etape 1. It fills
	/// the start screen from the level id and the range.
	/// </summary>
	void OnClickTutoScreen () 
	{
		TutoScreen.SetActiveRecursively(false);

		var currentLevel = rates.currentParcours * 100 + rates.currentEtape;
		
		// Localization keys are built from the level id: stage 203 uses DescriptionLevel203 and
		// TitreLevel203.
		StartScreen.transform.Find("DescrptionText").gameObject.GetComponent<UILocalize>().key = "DescriptionLevel" + currentLevel;
		StartScreen.transform.Find("DescrptionTitle").gameObject.GetComponent<UILocalize>().key = "TitreLevel" + currentLevel;
		
		// Offroad has no case, so its title key stays as set in the scene.
		switch(_gamme) {
		case Gamme.Transport:
			StartScreen.transform.Find("Titre").Find("Texte").gameObject.GetComponent<UILocalize>().key = "LongueDistance";
			StartScreen.transform.Find("Titre").Find("Texte").gameObject.GetComponent<UILocalize>().enabled = true;
			break;
		case Gamme.Livraison:
			StartScreen.transform.Find("Titre").Find("Texte").gameObject.GetComponent<UILocalize>().key = "Distribution";
			StartScreen.transform.Find("Titre").Find("Texte").gameObject.GetComponent<UILocalize>().enabled = true;
			break;
		case Gamme.Construction:
			StartScreen.transform.Find("Titre").Find("Texte").gameObject.GetComponent<UILocalize>().key = "Construction";
			StartScreen.transform.Find("Titre").Find("Texte").gameObject.GetComponent<UILocalize>().enabled = true;
			break;
		case Gamme.ConstructionLourde:
			StartScreen.transform.Find("Titre").Find("Texte").gameObject.GetComponent<UILocalize>().key = "ConstructionLourde";
			StartScreen.transform.Find("Titre").Find("Texte").gameObject.GetComponent<UILocalize>().enabled = true;
			break;
		}
		
		// Any id not listed, including heavy construction ids, gets the heavy construction picture
		// and the TruckK name.
		if(currentLevel == 101 || currentLevel == 103 || 
		    currentLevel == 105 || currentLevel == 107 || 
		    currentLevel == 109) {
			StartScreen.transform.Find("Picture").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("descriptif_longue-distance_T");
			StartScreen.transform.Find("TruckName").gameObject.GetComponent<UILocalize>().key = "TruckT";
		} else if(currentLevel == 102 || currentLevel == 104 || 
			   currentLevel == 106 || currentLevel == 108) {
			StartScreen.transform.Find("Picture").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("descriptif_longue-distance_TSLEEPER");
			StartScreen.transform.Find("TruckName").gameObject.GetComponent<UILocalize>().key = "TruckTHigh";
		} else if(currentLevel == 201 || currentLevel == 202 || 
			   currentLevel == 204 || currentLevel == 207 ||
			   currentLevel == 208 || currentLevel == 210) {
			StartScreen.transform.Find("Picture").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("descriptif_distribution_D1018");
			StartScreen.transform.Find("TruckName").gameObject.GetComponent<UILocalize>().key = "TruckD18";
		} else if(currentLevel == 203 || currentLevel == 205 || 
			   currentLevel == 206 || currentLevel == 209) {
			StartScreen.transform.Find("Picture").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("descriptif_distribution_DWIDE");
			StartScreen.transform.Find("TruckName").gameObject.GetComponent<UILocalize>().key = "TruckDWide";
		} else if(currentLevel == 301 || currentLevel == 303 || 
			   currentLevel == 305) {
			StartScreen.transform.Find("Picture").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("descriptif_construction_C380");
			StartScreen.transform.Find("TruckName").gameObject.GetComponent<UILocalize>().key = "TruckC380";
		} else if(currentLevel == 302 || currentLevel == 304) {
			StartScreen.transform.Find("Picture").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("descriptif_construction_C250");
			StartScreen.transform.Find("TruckName").gameObject.GetComponent<UILocalize>().key = "TruckC250";
		} else {
			StartScreen.transform.Find("Picture").gameObject.GetComponent<UITexture>().material.mainTexture = (Texture2D)Resources.Load("descriptif_construction-lourde_K");
			StartScreen.transform.Find("TruckName").gameObject.GetComponent<UILocalize>().key = "TruckK";
		}
		
		// Offroad never shows the start screen here.
		if(_gamme != Gamme.Offroad) {
			StartScreen.SetActive(true);
		}
	}
	
	/// <summary>
	/// Opens the nickname popup, filled with the saved name or with the localized placeholder when
	/// the name is NoName.
	/// </summary>
	void OnClickShare () {
		BoutonPartager.SetActive(false);
		// With this flag cleared, Update hides both share buttons and shows the leaderboard
		// button.
		_showShareButtons = false;
		
		string name = DataManager.instance.playerName;
		
		if (name != "NoName"){
			PopUps.transform.Find("Pseudo").Find("input").Find("texte").gameObject.GetComponent<UILabel>().text = name;
		} else {
			PopUps.transform.Find("Pseudo").Find("input").Find("texte").gameObject.GetComponent<UILabel>().text = Localization.instance.Get("Pseudo");
		}
		
		GameObject pseudo = PopUps.transform.Find("Pseudo").gameObject;

		BoxColliderDesactivator.SetActive(true);
		pseudo.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Closing the popup without sharing brings the share button back.
	/// </summary>
	void OnClickPseudoClose() {
		BoxColliderDesactivator.SetActive(false);
		
		PopUps.transform.Find("Pseudo").gameObject.SetActive(false);		
		 
		BoutonPartager.SetActive(true);
		
		_showShareButtons = true;		
	}
	
	void OnClickShareServer () {
		_nickname = PopUps.transform.Find("Pseudo").Find("input").Find("texte").gameObject.GetComponent<UILabel>().text;
		
		// An empty name, or the untouched localized placeholder, asks the player to enter a name.
		if (_nickname == string.Empty || _nickname == Localization.instance.Get("Pseudo")){
			PopUps.transform.Find("ScoreNom").gameObject.SetActive(true);
		}
		else{
			Debug.Log("Share score on server");	
			BoxColliderDesactivator.SetActive(false);
			PopUps.transform.Find("Pseudo").gameObject.SetActive(false);	
			// Sends the nickname, an empty second field, the points as text and the level id.
			ConnectionManager.instance.InsertScore(_nickname,string.Empty,_points.ToString(),rates.currentParcours*100+rates.currentEtape);	
			// Keeps the share buttons hidden once the score has been sent.
			_showShareButtons = false;	
		}
	}
	
	void OnClickShareFB () { 
		// Sharing needs a Facebook connection and a player name other than NoName; otherwise
		// nothing happens.
		if(ConnectionManager.instance._isConnectedFB && DataManager.instance.playerName != "NoName"){
			
			System.Action ShareFBAction = () => {	
				ConnectionManager.instance.InsertScore(DataManager.instance.playerName,string.Empty,_points.ToString(),rates.currentParcours*100+rates.currentEtape);	
				PopUps.transform.Find("ScorePartager").gameObject.SetActive(true);		
				string message = string.Format(Localization.instance.Get("FacebookMessage"), _points);
				// Posts to the user's wall through ConnectionManager after the score has been
				// inserted and the confirmation popup opened.
				ConnectionManager.instance.FeedUserWall();		
				_showShareButtons = false;	
			};
			
			// Shares directly if publish_actions is already granted; otherwise it asks for it and
			// shares only if the login grants it.
			if(Facebook.Unity.AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions")) {
				ShareFBAction();
			} else {
				List<string> permissions = new List<string>() { "publish_actions" };	
				
				// The share runs only if the login result grants publish_actions. A refusal leaves
				// the popups as they are.
				Facebook.Unity.FB.LogInWithPublishPermissions(permissions, ( res => {	
					if(Facebook.Unity.AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions")) 
					{
						ShareFBAction ();
					}
				}));
			}
		}	
	}	
	
	void OnClickConnectFB () {
		// Flags the share so HasConnectionChanged posts the score once the login completes.
		_hasToShareOnFB = true;
		// Assigning replaces the handler set in ShowResultScreen, so only this one runs on the
		// next connection change.
		ConnectionManager.instance.HasConnectionChange = new ConnectionManager.HasConnectionChangeEvent(HasConnectionChanged);
		ConnectionManager.instance.Connect("facebook", null);
		
		BoxColliderDesactivator.SetActive(false);
		PopUps.transform.Find("Pseudo").gameObject.SetActive(false);	
		// If the Facebook login has not finished by now, the check inside fails and nothing is
		// shared here; HasConnectionChanged then shares once the connection changes.
		OnClickShareFB();
	}
	
	/// <summary>
	/// Logs the previous nickname, then reads the new one from the popup label.
	/// </summary>
	void OnNickNameChange () {
		Debug.Log (_nickname);
		_nickname = PopUps.transform.Find("Pseudo").Find("input").Find("texte").gameObject.GetComponent<UILabel>().text;
	}
}
