/*
 * Drives a single menu scene for a truck game. Click handlers only set mode flags and raise
 * switchMenu, and Update reads those flags once per raised switch to show exactly one panel after
 * hiding the others. The selected course is kept in PlayerPrefs under "ParcoursId". That value
 * picks both the truck shown on the customisation panel and the colour keys saved for it. When
 * returning from a level, DataManager's BackToMenu, BackToParcours and NextParcours values are
 * read in Awake and Update. Those values either reopen a menu or chain straight into the next
 * level, which is loaded through an additive interstitial scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/*
 * Management of menu :
 *  - level selection
 * 	- sound, setting
 * 	- facebook and others menu
 * 	- etc ...
 */
public class MenusManager : MonoBehaviour {
	
	// DataManager
	public DataManager dataManager;
	/// <summary>
	/// Holds the five language buttons; Start points each of them at the "_Localization" object,
	/// and Update hides the bar once a return from a level is handled.
	/// </summary>
	public GameObject langBar;
	
	/// <summary>
	/// Backdrop shown with the main menu; the course, credits and customisation handlers hide it
	/// before their panel appears.
	/// </summary>
	public GameObject BackGround;
	
	// Menus
	public GameObject menuEtapes1;
	public GameObject menuEtapes2;
	public GameObject menuEtapes3;
	public GameObject menuEtapes4;
	public GameObject menuEtapes5;
	public GameObject menuPrincipal;
	public GameObject credits;
	public GameObject menuParcours;
	public GameObject Custom;
	
	/// <summary>
	/// Overlay whose picture and title are set per level just before a level load starts.
	/// </summary>
	public GameObject LoadingLevel;
	/// <summary>
	/// Optional panel shown when a social sign-in is tried without a connection; a null reference
	/// is tolerated.
	/// </summary>
	public GameObject NoInternet;
	
	/// <summary>
	/// Mode flags read by Update in a fixed priority: main menu, course list, credits,
	/// customisation, then step panel. If several are set, the earliest one wins.
	/// </summary>
	bool isMenuPrincipal;
	/// <summary>
	/// One-shot request for Update to redraw the panels; Update clears it after a single pass.
	/// </summary>
	bool switchMenu;
	bool isCredits;
	bool isParcours;
	/// <summary>
	/// Step panel to show, 1 to 5; 0 means none.
	/// </summary>
	int isEtape;
	bool isCustom;

	/// <summary>
	/// Level buttons; Awake subscribes LaunchLevel to each, and each button's ButtonId supplies the
	/// course and level numbers.
	/// </summary>
	[SerializeField] private UIEventListener[] ButtonsLevelListeners;
	/// <summary>
	/// Colour swatches; each click runs ChangeTruckColor with the swatch's ColorSelector colour.
	/// </summary>
	[SerializeField] private UIEventListener[] ButtonsColorsListeners;
	/// <summary>
	/// Mirrors the "ParcoursId" preference when a course is opened; within this class it is only
	/// printed to the log.
	/// </summary>
	private int ParcoursId;
	/// <summary>
	/// Fade state: Update moves _colorTruckFrom toward _colorTruckTo while _changeTruckColor is
	/// set.
	/// </summary>
	private Color _colorTruckTo;
	private Color _colorTruckFrom;
	/// <summary>
	/// Truck sprite picked by the customisation panel; it must be set before any swatch click or
	/// colour change reaches it.
	/// </summary>
	private UISprite _TruckSprite;
	private UITexture _TruckCarrosserieMaterial;
	private bool _changeTruckColor;
	/// <summary>
	/// Colour that OnClickValidateCustom saves, taken from the last swatch or from the sprite when
	/// the panel opens.
	/// </summary>
	private Color TruckColor;
	// Control
	public GameObject ControlGO;
	
	// Load
	private AsyncOperation async;
	public UISlicedSprite Fond;
	public UISlicedSprite progress;
	/// <summary>
	/// While true, Update shows no panel; in this class only the two level-return branches of
	/// Update clear it.
	/// </summary>
	public bool isLangSelection = true;
	
	/// <summary>
	/// Creates the body-colour holder, finds the DataManager by object name, wires button events
	/// and sets the control icon.
	/// </summary>
	void Awake () {

		_TruckCarrosserieMaterial = new UITexture();
		
		dataManager = GameObject.Find ("DataManager").GetComponent<DataManager>();
		// if come from an offroad = need an other return
		if (dataManager.NextParcours != 0 && !checkNextLevel(dataManager.BackToParcours * 100 + dataManager.NextParcours)){
			dataManager.BackToMenu = true;
			BackGround.SetActive(true);
		}
		// Subscribing here, before any click can arrive, means LaunchLevel and ChangeTruckColor
		// are in place for the first frame.
		for (int i = 0; i < ButtonsLevelListeners.Length; i++) {
			ButtonsLevelListeners[i].onClick += LaunchLevel;
		}
		for (int j = 0; j < ButtonsColorsListeners.Length; j++) {
			ButtonsColorsListeners[j].onClick += ChangeTruckColor;
		}

		SetControlIcon();
		
	}
	
	/// <summary>
	/// Accepts a code of course × 100 + level that falls in a known range. The ranges are 1–109,
	/// 201–210, 301–305, 401–405 and 501–505. For example, 204 is accepted and 306 is refused. A
	/// refused non-zero code also clears DataManager.BackToParcours. A code of 0 returns false
	/// without touching it.
	/// </summary>
	bool checkNextLevel(int level){
		if (level == 0){
			return false;
		}
		// level 1 
		if (level <= 109){
			return true;
		}
		// level 2
		if (level > 200 && level <= 210){
			return true;
		}
		// level 3
		if (level > 300 && level <= 305){
			return true;
		}
		// level 4
		if (level > 400 && level <= 405){
			return true;
		}
		// level 5
		if (level > 500 && level <= 505){
			return true;
		}
		
		// Side effect: a rejected code stops Update from treating the return as a return to a
		// course.
		dataManager.BackToParcours = 0;
		return false;
	}
	
	
	/// <summary>
	/// Chooses the first panel. A current step of 0 in rates selects the main menu. Otherwise the
	/// step panel is chosen from rates.currentParcours, for example course 3 opens menuEtapes3. The
	/// panel only appears once isLangSelection is cleared.
	/// </summary>
	void Start(){
		isEtape	= 0;
		switchMenu	= true;
		if (rates.currentEtape == 0){
			isMenuPrincipal	= true;
			isCredits 	= false;
			isParcours 	= false;
			isCustom 	= false;
			
		} else {
			isMenuPrincipal	= false;
			isCredits		= false;
			isParcours		= false;
			isCustom		= false;
			isEtape		= rates.currentParcours;
		
		}

		
		bool isInternet = ConnectionManager.instance.HasInternet;
		// The connect button is shown by default; an already connected session swaps it for the
		// disconnect button carrying the user's picture.
		menuPrincipal.transform.Find("BtnAnchor").Find("ConnectFacebook").gameObject.active = true;
		if(ConnectionManager.instance._isConnectedFB) {
			// Display photo
			menuPrincipal.transform.Find("BtnAnchor").Find("ConnectFacebook").gameObject.active = false;
			menuPrincipal.transform.Find("BtnAnchor").Find("DeconnectFacebook").Find("FacebookConnected").GetComponent<UITexture>().material.mainTexture = ConnectionManager.instance.User.userPicure;
			menuPrincipal.transform.Find("BtnAnchor").Find("DeconnectFacebook").gameObject.active = true;		
		}
		
		langBar.transform.Find("ButtonEnglish").GetComponent<UIButtonMessage>().target = GameObject.Find("_Localization");
		langBar.transform.Find("ButtonFrench").GetComponent<UIButtonMessage>().target = GameObject.Find("_Localization");
		langBar.transform.Find("ButtonGerman").GetComponent<UIButtonMessage>().target = GameObject.Find("_Localization");
		langBar.transform.Find("ButtonItalian").GetComponent<UIButtonMessage>().target = GameObject.Find("_Localization");
		langBar.transform.Find("ButtonSpanish").GetComponent<UIButtonMessage>().target = GameObject.Find("_Localization");
		
	}
	
	void resetBackgrounds(){
		UITexture[] textures = BackGround.GetComponentsInChildren<UITexture>();
		foreach(UITexture t in textures){
			t.alpha = 0f;
		}
		UILabel[] labels = BackGround.GetComponentsInChildren<UILabel>();
		foreach(UILabel l in labels){
			l.alpha = 0f;
		}
	}
	
	/// <summary>
	/// Runs three stages each frame: the truck colour fade, handling of a return from a level, then
	/// the one-shot panel switch.
	/// </summary>
	void Update(){
		if(_changeTruckColor) {
			// Each frame the colour moves a fraction deltaTime × 2 of the remaining distance
			// toward the target, then that result becomes the new start. At 60 fps this is about
			// 3% per frame. The fade ends only when the colours compare equal.
			if(_TruckSprite.color != _colorTruckTo) {
				_TruckSprite.color = Color.Lerp(_colorTruckFrom, _colorTruckTo, Time.deltaTime * 2);
				_colorTruckFrom = _TruckSprite.color;
				_TruckCarrosserieMaterial.color = _colorTruckTo;
			}
			else {
				_changeTruckColor = false;
			}
		}
		// A request to return to the main menu takes priority and returns early, so the
		// panel-switch stage is skipped that frame.
		if (dataManager.BackToMenu){
			isMenuPrincipal 		= true;
			dataManager.BackToMenu 	= false;
			
			DesactivateAllPanels();
			GameObject.Find("UI Root menu(2D)").transform.Find("Camera").gameObject.SetActive(true);
			
			// Langbar
			isLangSelection = false;
			langBar.SetActive(false);
			
			isEtape		= 0;
			
			ShowMenuPrincipal();
			return;
			
		} else if (dataManager.BackToParcours != 0) {
			GameObject.Find("UI Root menu(2D)").transform.Find("Camera").gameObject.SetActive(true);
			BackGround.SetActive(false);
			isMenuPrincipal	= false;
			isParcours		= false;
			
			// LangBar
			isLangSelection = false;
			langBar.SetActive(false);
			
			// When the chained level is valid, switchMenu is cleared so no menu panel is drawn
			// over the loading screen. Both return values are then zeroed so the chain runs once.
			if (dataManager.NextParcours != 0 && checkNextLevel(dataManager.BackToParcours * 100 + dataManager.NextParcours)){
				DesactivateAllPanels();
				switchMenu		= false;
				LaunchLevelByID(dataManager.BackToParcours, dataManager.NextParcours);
				dataManager.NextParcours = 0;
				dataManager.BackToParcours = 0;
			} else {
				
				// The panel is drawn by the switch stage below only if switchMenu is still raised.
				isEtape		= dataManager.BackToParcours;
				dataManager.BackToParcours = 0;
				
				Debug.Log("etapes : " + isEtape);
				if (isEtape != 0){
					DesactivateAllPanels();
					// Courses 2 and 4 are swapped here: returning to course 2 opens menuEtapes4,
					// and returning to course 4 opens menuEtapes2.
					switch (isEtape){
						case 2:
							isEtape = 4;
							break;
						case 4:
							isEtape = 2;
							break;
						default:
							break;
					}
				}
			}
			
		}
		
		if(!isLangSelection){
			if(switchMenu){
							
				if (isMenuPrincipal) {
					
					DesactivateAllPanels();
					ShowMenuPrincipal();
				
				} else if (isParcours) {
					
					DesactivateAllPanels();
		
					menuParcours.SetActive(true);
				
				} else if (isCredits) {
					
					DesactivateAllPanels();
	
					credits.SetActive(true);
					
				} else if (isCustom) {
					
					DesactivateAllPanels();
					
					Custom.SetActive(true);
					Debug.Log("parcours id : " + ParcoursId);
					// The stored course chooses which truck background and colourable sprite are
					// visible. Course 1 uses the T keys, 2 the K keys, 3 the C keys, and 4 or any
					// other value the D keys. A saved colour is applied at once with alpha forced
					// to 1.
					switch(PlayerPrefs.GetInt("ParcoursId")) {
						case 1:
							Custom.transform.Find("Trucks").Find("Background_construction").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("Background_construction-lourde").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("Background_distribution").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("Background_longue-distance").gameObject.SetActive(true);
							Custom.transform.Find("Trucks").Find("ColoredSprite_construction").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("ColoredSprite_construction-lourde").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("ColoredSprite_distribution").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("ColoredSprite_longue-distance").gameObject.SetActive(true);
							_TruckSprite = Custom.transform.Find("Trucks").Find("ColoredSprite_longue-distance").GetComponent<UISprite>();
						  
							if(PlayerPrefs.HasKey("TruckTColorR"))
							{
								Color _c;
								_c.r = PlayerPrefs.GetFloat("TruckTColorR");
								_c.g = PlayerPrefs.GetFloat("TruckTColorG");
								_c.b = PlayerPrefs.GetFloat("TruckTColorB");
								_c.a = 1;
								ChangeTruckColor(_c);
							}
							break;
						case 2:
							Custom.transform.Find("Trucks").Find("Background_construction").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("Background_construction-lourde").gameObject.SetActive(true);
							Custom.transform.Find("Trucks").Find("Background_distribution").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("Background_longue-distance").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("ColoredSprite_construction").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("ColoredSprite_construction-lourde").gameObject.SetActive(true);
							Custom.transform.Find("Trucks").Find("ColoredSprite_distribution").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("ColoredSprite_longue-distance").gameObject.SetActive(false);
							_TruckSprite = Custom.transform.Find("Trucks").Find("ColoredSprite_construction-lourde").GetComponent<UISprite>();
							
							if(PlayerPrefs.HasKey("TruckKColorR"))
							{
								Color _c;
								_c.r = PlayerPrefs.GetFloat("TruckKColorR");
								_c.g = PlayerPrefs.GetFloat("TruckKColorG");
								_c.b = PlayerPrefs.GetFloat("TruckKColorB");
								_c.a = 1;
								ChangeTruckColor(_c);
							}
							break;
						case 3:
							Custom.transform.Find("Trucks").Find("Background_construction").gameObject.SetActive(true);
							Custom.transform.Find("Trucks").Find("Background_construction-lourde").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("Background_distribution").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("Background_longue-distance").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("ColoredSprite_construction").gameObject.SetActive(true);
							Custom.transform.Find("Trucks").Find("ColoredSprite_construction-lourde").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("ColoredSprite_distribution").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("ColoredSprite_longue-distance").gameObject.SetActive(false);
							_TruckSprite = Custom.transform.Find("Trucks").Find("ColoredSprite_construction").GetComponent<UISprite>();
							
							if(PlayerPrefs.HasKey("TruckCColorR"))
							{
								Color _c;
								_c.r = PlayerPrefs.GetFloat("TruckCColorR");
								_c.g = PlayerPrefs.GetFloat("TruckCColorG");
								_c.b = PlayerPrefs.GetFloat("TruckCColorB");
								_c.a = 1;
								ChangeTruckColor(_c);
							}
							break;
						case 4:
							Custom.transform.Find("Trucks").Find("Background_construction").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("Background_construction-lourde").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("Background_distribution").gameObject.SetActive(true);
							Custom.transform.Find("Trucks").Find("Background_longue-distance").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("ColoredSprite_construction").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("ColoredSprite_construction-lourde").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("ColoredSprite_distribution").gameObject.SetActive(true);
							Custom.transform.Find("Trucks").Find("ColoredSprite_longue-distance").gameObject.SetActive(false);							
							_TruckSprite = Custom.transform.Find("Trucks").Find("ColoredSprite_distribution").GetComponent<UISprite>();
							
							if(PlayerPrefs.HasKey("TruckDColorR"))
							{
								Color _c;
								_c.r = PlayerPrefs.GetFloat("TruckDColorR");
								_c.g = PlayerPrefs.GetFloat("TruckDColorG");
								_c.b = PlayerPrefs.GetFloat("TruckDColorB");
								_c.a = 1;
								ChangeTruckColor(_c);
							}
							break;
						default:
							Custom.transform.Find("Trucks").Find("Background_construction").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("Background_construction-lourde").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("Background_distribution").gameObject.SetActive(true);
							Custom.transform.Find("Trucks").Find("Background_longue-distance").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("ColoredSprite_construction").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("ColoredSprite_construction-lourde").gameObject.SetActive(false);
							Custom.transform.Find("Trucks").Find("ColoredSprite_distribution").gameObject.SetActive(true);
							Custom.transform.Find("Trucks").Find("ColoredSprite_longue-distance").gameObject.SetActive(false);							
							_TruckSprite = Custom.transform.Find("Trucks").Find("ColoredSprite_distribution").GetComponent<UISprite>();
							
							if(PlayerPrefs.HasKey("TruckDColorR"))
							{
								Color _c;
								_c.r = PlayerPrefs.GetFloat("TruckDColorR");
								_c.g = PlayerPrefs.GetFloat("TruckDColorG");
								_c.b = PlayerPrefs.GetFloat("TruckDColorB");
								_c.a = 1;
								ChangeTruckColor(_c);
							}
							break;
					}
					// Validate without a swatch keeps the colour shown.
					TruckColor = _TruckSprite.color;

				} else if (isEtape != 0){
	
					DesactivateAllPanels();
					// Values outside 1–5 hide every panel and show nothing.
					switch(isEtape){
					case 1: 
						menuEtapes1.SetActive(true);
						break;
					case 2:
						menuEtapes2.SetActive(true);
						break;
					case 3:
						menuEtapes3.SetActive(true);
						break;
					case 4:
						menuEtapes4.SetActive(true);
						break;
					case 5:
						menuEtapes5.SetActive(true);
						// The control icon is refreshed whenever the fifth step panel opens, both
						// here and in LaunchParcours5.
						SetControlIcon();
						break;
					default:
						break;
					}
	
				} else {
					DesactivateAllPanels();
					ShowMenuPrincipal();
				} 
				
				switchMenu = false;
				
			}
		}
		
	}
	
	/// <summary>
	/// Shows the main menu with its backdrop and syncs the sound icon with the shared Sound.isON
	/// flag.
	/// </summary>
	void ShowMenuPrincipal(){
		menuPrincipal.SetActive(true);
		BackGround.SetActive(true);

		if (Sound.isON){
			menuPrincipal.transform.Find("BtnAnchor").Find("Sound").Find("On").gameObject.active= true;
			menuPrincipal.transform.Find("BtnAnchor").Find("Sound").Find("Off").gameObject.active = false;
		} else {
			menuPrincipal.transform.Find("BtnAnchor").Find("Sound").Find("On").gameObject.active= false;
			menuPrincipal.transform.Find("BtnAnchor").Find("Sound").Find("Off").gameObject.active = true;
		}
	}
	
	/// <summary>
	/// isCustom is left as is, but isParcours comes earlier in Update's priority order, so the
	/// course list wins.
	/// </summary>
	void OnClickNext(){
		
		BackGround.SetActive(false);
		isMenuPrincipal	= false;
		isCredits 	= false;
		isParcours 	= true;
		switchMenu 	= true;
	}

	/// <summary>
	/// Panels are hidden now, and Update redraws the customisation panel on the next frame.
	/// </summary>
	void OnClickCustom(){
		DesactivateAllPanels();
		
		BackGround.SetActive(false);
		isMenuPrincipal	= false;
		isParcours 	= false;
		isCustom 	= true;
		isCredits 	= false;
		switchMenu 	= true;
	}
	
	/// <summary>
	/// Saves TruckColor as three floats under the course's key plus "R", "G" and "B". For course 2
	/// these are "TruckKColorR", "TruckKColorG" and "TruckKColorB". Any unknown course id falls to
	/// the D key, matching the default truck on the panel.
	/// </summary>
	void OnClickValidateCustom(){
		string key = string.Empty;
		switch(PlayerPrefs.GetInt("ParcoursId")) {
			case 1:
				key = "TruckTColor";
				break;
			case 2:
				key = "TruckKColor";
				break;
			case 3:
				key = "TruckCColor";
				break;
			case 4:
			default:
				key = "TruckDColor";
				break;
		}
		PlayerPrefs.SetFloat(key + "R", TruckColor.r);
		PlayerPrefs.SetFloat(key + "G", TruckColor.g);
		PlayerPrefs.SetFloat(key + "B", TruckColor.b);
		OnClickBackCustom();
	}
	/// <summary>
	/// Returns to the step panel of the stored course; a stored id of 0 or above 5 leaves every
	/// panel hidden.
	/// </summary>
	void OnClickBackCustom(){
		switch(PlayerPrefs.GetInt("ParcoursId")) {
			case 1:
				LaunchParcours1();
				break;
			case 2:
				LaunchParcours2();
			break;
			case 3:
				LaunchParcours3();
			break;
			case 4:
				LaunchParcours4();
			break;
			case 5:
				LaunchParcours5();
			break;
		}		
		
	  
	}	
	
	void OnClickCredits(){
		
		BackGround.SetActive(false);
		isParcours 	= false;
		isMenuPrincipal	= false;
		isCustom	= false;
		isCredits 	= true;
		switchMenu 	= true;

	}

	/// <summary>
	/// Opens the French privacy page only when the current language is exactly "Francais", and the
	/// English page otherwise.
	/// </summary>
	void OnClickPolicyPrivacy(){
		if	(Localization.instance.currentLanguage == "Francais"){
			Application.OpenURL("https://corporate.vehicle-maker.example/fr/protection-des-donnees-personnelles/");
		} else {
			Application.OpenURL("https://corporate.vehicle-maker.example/en/privacy/");
		}
	}

	/// <summary>
	/// Flips the shared sound flag and shows the matching icon; ShowMenuPrincipal repeats the same
	/// icon logic when the menu is redrawn.
	/// </summary>
	void OnClickSound(){
		
		Sound.isON = !Sound.isON;

		if (Sound.isON){
			menuPrincipal.transform.Find("BtnAnchor").Find("Sound").Find("On").gameObject.active= true;
			menuPrincipal.transform.Find("BtnAnchor").Find("Sound").Find("Off").gameObject.active = false;
		} else {
			menuPrincipal.transform.Find("BtnAnchor").Find("Sound").Find("On").gameObject.active= false;
			menuPrincipal.transform.Find("BtnAnchor").Find("Sound").Find("Off").gameObject.active = true;
		}
		
	}
	
	void OnClickNextTrailer(){
		isMenuPrincipal 		= true;
		switchMenu 		= true;
	}
	
	
	void OnClickNextCabin(){
		isMenuPrincipal 		= true;
		switchMenu 		= true;
	}
	
	// Gestion des retours et du quit
	void OnClickBack(){
		isMenuPrincipal 		= true;
		isCredits 		= false;
		isParcours 		= false;
		isEtape	= 0;
		switchMenu 		= true;
	}
	
	void OnClickBackToMenuParcours(){
		isMenuPrincipal 		= false;
		isCredits 		= false;
		isParcours 		= true;
		isEtape	= 0;
		switchMenu 		= true;
	}
	void OnClickQuit(){
		Application.Quit();
	}
	
	/// <summary>
	/// Hides the main menu, credits, customisation, course list and the five step panels;
	/// LoadingLevel and BackGround are left unchanged.
	/// </summary>
	void DesactivateAllPanels(){
		menuPrincipal.SetActive(false);
		credits.SetActive(false);
		Custom.SetActive(false);
		menuParcours.SetActive(false);
		menuEtapes1.SetActive(false);
		menuEtapes2.SetActive(false);
		menuEtapes3.SetActive(false);
		menuEtapes4.SetActive(false);
		menuEtapes5.SetActive(false);
	}
	
	/// <summary>
	/// Each LaunchParcours method stores the course id, which the customisation panel, its
	/// validation and the back action read, and shows the step panel directly instead of going
	/// through Update's flags.
	/// </summary>
	void LaunchParcours1(){
		PlayerPrefs.SetInt("ParcoursId", 1);
		ParcoursId = 1;
		DesactivateAllPanels();
		menuEtapes1.SetActive(true);
	}
	
	void LaunchParcours2(){
		PlayerPrefs.SetInt("ParcoursId", 2);
		ParcoursId = 2;
		DesactivateAllPanels();
		menuEtapes2.SetActive(true);
	}
	
	void LaunchParcours3(){
		PlayerPrefs.SetInt("ParcoursId", 3);
		ParcoursId = 3;
		DesactivateAllPanels();
		menuEtapes3.SetActive(true);
	}
	
	void LaunchParcours4(){
		PlayerPrefs.SetInt("ParcoursId", 4);
		ParcoursId = 4;
		DesactivateAllPanels();
		menuEtapes4.SetActive(true);
	}
	
	void LaunchParcours5(){
		PlayerPrefs.SetInt("ParcoursId", 5);
		ParcoursId = 5;
		DesactivateAllPanels();
		menuEtapes5.SetActive(true);
		SetControlIcon();
	}
	
	/// <summary>
	/// Starts a fade from the sprite's current colour to the swatch colour. It also records that
	/// colour as the one to save on validation.
	/// </summary>
	void ChangeTruckColor(GameObject go) {
		TruckColor = go.GetComponent<ColorSelector>().color;
		_colorTruckFrom = _TruckSprite.color;
		_colorTruckTo = TruckColor;
		_changeTruckColor = true;
	}
	
	/// <summary>
	/// Applies a colour instantly with no fade; used when a saved colour is restored.
	/// </summary>
	void ChangeTruckColor(Color c) {
		_TruckSprite.color = c;
		_TruckCarrosserieMaterial.color = c;
	}
	
	/// <summary>
	/// Builds the level code as course × 100 + level from the clicked button's ButtonId. It then
	/// records the position in rates, chooses the loading picture and title, and starts the load.
	/// For example, course 2 level 7 gives 207, which selects the distribution D1018 picture and
	/// the "TruckD18" title, and the scene name "Etape_2_7".
	/// </summary>
	void LaunchLevel(GameObject go){
		DesactivateAllPanels();
		int targetRate = 0;
		int levelTmp = go.GetComponent<ButtonId>()._parcoursId * 100 + go.GetComponent<ButtonId>()._levelId;
		// If several entries share the number, the last match is kept.
		for (int i = 0; i < rates.ratesList.Count; i++){
			if (rates.ratesList[i].numero == levelTmp){
				targetRate	= i;
			}
		}
		
		// rates must be updated before loading; Start reads rates.currentEtape and
		// rates.currentParcours to pick the panel when the menu scene opens again.
		rates.currentEtape		= go.GetComponent<ButtonId>()._levelId;
		rates.currentParcours	= go.GetComponent<ButtonId>()._parcoursId;

		if(levelTmp == 101 || levelTmp == 103 || levelTmp == 105 || levelTmp == 107 || levelTmp == 109)
		{
			LoadingLevel.transform.Find("Background_Loading").GetComponent<UITexture>().material.mainTexture = (Texture)Resources.Load("descriptif_longue-distance_T", typeof(Texture2D));
			LoadingLevel.transform.Find("Title_Loading").GetComponent<UILocalize>().key = "TruckT";
		} else if(levelTmp == 102 || levelTmp == 104 || levelTmp == 106 || levelTmp == 108) {
			LoadingLevel.transform.Find("Background_Loading").GetComponent<UITexture>().material.mainTexture = (Texture)Resources.Load("descriptif_longue-distance_TSLEEPER", typeof(Texture2D));
			LoadingLevel.transform.Find("Title_Loading").GetComponent<UILocalize>().key = "TruckTHigh";
		} else if(levelTmp == 201 || levelTmp == 202|| levelTmp == 204 || levelTmp == 207 || levelTmp == 208|| levelTmp == 210) {
			LoadingLevel.transform.Find("Background_Loading").GetComponent<UITexture>().material.mainTexture = (Texture)Resources.Load("descriptif_distribution_D1018", typeof(Texture2D));
			LoadingLevel.transform.Find("Title_Loading").GetComponent<UILocalize>().key = "TruckD18";
		} else if(levelTmp == 203 || levelTmp == 205|| levelTmp == 206 || levelTmp == 209) {
			LoadingLevel.transform.Find("Background_Loading").GetComponent<UITexture>().material.mainTexture = (Texture)Resources.Load("descriptif_distribution_DWIDE", typeof(Texture2D));
			LoadingLevel.transform.Find("Title_Loading").GetComponent<UILocalize>().key = "TruckDWide";
		} else if(levelTmp == 301 || levelTmp == 303 || levelTmp == 305) {
			LoadingLevel.transform.Find("Background_Loading").GetComponent<UITexture>().material.mainTexture = (Texture)Resources.Load("descriptif_construction_C380", typeof(Texture2D));
			LoadingLevel.transform.Find("Title_Loading").GetComponent<UILocalize>().key = "TruckC250";
		} else if(levelTmp == 302 || levelTmp == 304) {
			LoadingLevel.transform.Find("Background_Loading").GetComponent<UITexture>().material.mainTexture = (Texture)Resources.Load("descriptif_construction_C250", typeof(Texture2D));
			LoadingLevel.transform.Find("Title_Loading").GetComponent<UILocalize>().key = "TruckC380";
		} else if(levelTmp == 401 || levelTmp == 402 || levelTmp == 403 || levelTmp == 404 || levelTmp == 405 || levelTmp == 406 || levelTmp == 407 || levelTmp == 408 || levelTmp == 409 || levelTmp == 410) {
			LoadingLevel.transform.Find("Background_Loading").GetComponent<UITexture>().material.mainTexture = (Texture)Resources.Load("descriptif_construction-lourde_K", typeof(Texture2D));
			LoadingLevel.transform.Find("Title_Loading").GetComponent<UILocalize>().key = "TruckK";
		} else {
			// Any code not listed above, including course 5 levels, gets the off-road picture and
			// title.
			LoadingLevel.transform.Find("Background_Loading").GetComponent<UITexture>().material.mainTexture = (Texture)Resources.Load("descriptif_offroad", typeof(Texture2D));
			LoadingLevel.transform.Find("Title_Loading").GetComponent<UILocalize>().key = "TruckOffroadTHigh";
		} 		
		LoadingLevel.SetActive(true);
		
		PlayerPrefs.SetInt ("CurrentEtape", rates.currentEtape);
		StartCoroutine (LoadLevel(string.Concat("Etape_", go.GetComponent<ButtonId>()._parcoursId,"_", go.GetComponent<ButtonId>()._levelId)));
	}
	
	/// <summary>
	/// Same flow as LaunchLevel, driven by numbers instead of a button; Update uses it to chain
	/// into the next level after a return.
	/// </summary>
	void LaunchLevelByID(int parcours, int etape){
		DesactivateAllPanels();
		int levelId = parcours * 100 + etape;
		int targetRate = 0;
		for (int i = 0; i < rates.ratesList.Count; i++){
			if (rates.ratesList[i].numero == levelId){
				targetRate	= i;
			}
		}

		rates.currentEtape =  etape;
		rates.currentParcours = parcours;

		if(levelId == 101 || levelId == 103 || levelId == 105 || levelId == 107 || levelId == 109) {
			LoadingLevel.transform.Find("Background_Loading").GetComponent<UITexture>().material.mainTexture = (Texture)Resources.Load("descriptif_longue-distance_T", typeof(Texture2D));
			LoadingLevel.transform.Find("Title_Loading").GetComponent<UILocalize>().key = "TruckT";
		} else if(levelId == 102 || levelId == 104 || levelId == 106 || levelId == 108) {
			LoadingLevel.transform.Find("Background_Loading").GetComponent<UITexture>().material.mainTexture = (Texture)Resources.Load("descriptif_longue-distance_TSLEEPER", typeof(Texture2D));
			LoadingLevel.transform.Find("Title_Loading").GetComponent<UILocalize>().key = "TruckTHigh";
		} else if(levelId == 201 || levelId == 202|| levelId == 204 || levelId == 207 || levelId == 208|| levelId == 210) {
			LoadingLevel.transform.Find("Background_Loading").GetComponent<UITexture>().material.mainTexture = (Texture)Resources.Load("descriptif_distribution_D1018", typeof(Texture2D));
			LoadingLevel.transform.Find("Title_Loading").GetComponent<UILocalize>().key = "TruckD18";
		} else if(levelId == 203 || levelId == 205|| levelId == 206 || levelId == 209) {
			LoadingLevel.transform.Find("Background_Loading").GetComponent<UITexture>().material.mainTexture = (Texture)Resources.Load("descriptif_distribution_DWIDE", typeof(Texture2D));
			LoadingLevel.transform.Find("Title_Loading").GetComponent<UILocalize>().key = "TruckDWide";
		} else if(levelId == 301 || levelId == 303 || levelId == 305) {
			LoadingLevel.transform.Find("Background_Loading").GetComponent<UITexture>().material.mainTexture = (Texture)Resources.Load("descriptif_construction_C380", typeof(Texture2D));
			LoadingLevel.transform.Find("Title_Loading").GetComponent<UILocalize>().key = "TruckC250";
		} else if(levelId == 302 || levelId == 304) {
			LoadingLevel.transform.Find("Background_Loading").GetComponent<UITexture>().material.mainTexture = (Texture)Resources.Load("descriptif_construction_C250", typeof(Texture2D));
			LoadingLevel.transform.Find("Title_Loading").GetComponent<UILocalize>().key = "TruckC380";
		} else if(levelId == 401 || levelId == 402 || levelId == 403 || levelId == 404 || levelId == 405 || levelId == 406 || levelId == 407 || levelId == 408 || levelId == 409 || levelId == 410) {
			LoadingLevel.transform.Find("Background_Loading").GetComponent<UITexture>().material.mainTexture = (Texture)Resources.Load("descriptif_construction-lourde_K", typeof(Texture2D));
			LoadingLevel.transform.Find("Title_Loading").GetComponent<UILocalize>().key = "TruckK";
		} else {
			LoadingLevel.transform.Find("Background_Loading").GetComponent<UITexture>().material.mainTexture = (Texture)Resources.Load("descriptif_offroad", typeof(Texture2D));
			LoadingLevel.transform.Find("Title_Loading").GetComponent<UILocalize>().key = "TruckOffroadTHigh";
		} 
		LoadingLevel.SetActive(true);
		
		PlayerPrefs.SetInt ("CurrentEtape", rates.currentEtape);
		StartCoroutine (LoadLevel(string.Concat("Etape_", rates.currentParcours,"_", rates.currentEtape)));
	}
	
	/// <summary>
	/// Logs the level name through ConnectionManager's analytics hook, then loads an interstitial
	/// scene additively and waits for it to finish. The level name itself is not used to load a
	/// scene here.
	/// </summary>
	IEnumerator LoadLevel(string level) {

		Debug.Log("level " + level);
		ConnectionManager.instance.LogAchievedLevelEvent(DataManager.instance.GetAnalyticsPrefix(level));
		if(Application.isMobilePlatform) {
			// Aspect ratio above 1.4 picks the wide layout: 16:9 is about 1.78 and gets
			// "Interstitiel", while 4:3 is about 1.33 and gets "Interstitiel_4-3".
			if(Camera.main.aspect > 1.4f) {
				yield return SceneManager.LoadSceneAsync("Interstitiel", LoadSceneMode.Additive);
			}
			else {
				yield return SceneManager.LoadSceneAsync("Interstitiel_4-3", LoadSceneMode.Additive);
			}
		}
		else {
			yield return SceneManager.LoadSceneAsync("Interstitiel_web", LoadSceneMode.Additive);
		}
	}
	
	
	/// <summary>
	/// Toggles between Simple and Gyro, saves the choice at once and updates the icon. Any
	/// non-Simple value becomes Simple.
	/// </summary>
	void OnClickCarControl(){
		EControl eControl = GetControl();
		if(eControl == EControl.Simple)
			eControl = EControl.Gyro;
		else
			eControl = EControl.Simple;
		
		PlayerPrefs.SetString("control", eControl.ToString());
		PlayerPrefs.Save();
		SetControlIcon();
	}
	
	/// <summary>
	/// Defaults to Simple when no choice is stored. System.Enum.Parse throws if the stored text is
	/// not an EControl member name.
	/// </summary>
	EControl GetControl()
	{
		EControl eControl = EControl.Simple;
		if(PlayerPrefs.HasKey("control"))
		{
			eControl = (EControl)System.Enum.Parse(typeof(EControl), PlayerPrefs.GetString("control"));
		}
		return eControl;
	}
	
	/// <summary>
	/// Shows the arrow pictogram for Simple and the gyro pictogram for any other mode.
	/// </summary>
	void SetControlIcon(){
		EControl eControl = GetControl();
		if(eControl == EControl.Simple)
		{
			ControlGO.transform.Find("pictoFleche").gameObject.active = true;
			ControlGO.transform.Find("pictoGyro").gameObject.active = false;
		}
		else
		{
			ControlGO.transform.Find("pictoFleche").gameObject.active = false;
			ControlGO.transform.Find("pictoGyro").gameObject.active = true;
		}
	}
	// connect / disconnect to facebook
	void OnClickFacebook() {
		Debug.Log("Connecting to facebook");
		if(ConnectionManager.instance.HasInternet == false) {
			if(NoInternet != null) {
				NoInternet.gameObject.SetActive(true);
			}
			return;
		}
		ConnectionManager.instance.HasConnectionChange = HasConnectionChanged;
		ConnectionManager.instance.GetPictureFromFacebook = ShowPicture;	
		ConnectionManager.instance.Connect("facebook", null);
	}
	
	/// <summary>
	/// The buttons are swapped back at once, without waiting for any result from Disconnect.
	/// </summary>
	void OnClickFacebookDeconnect() {
		ConnectionManager.instance.Disconnect("facebook");
		menuPrincipal.transform.Find("BtnAnchor").Find("ConnectFacebook").gameObject.active = true;
		menuPrincipal.transform.Find("BtnAnchor").Find("DeconnectFacebook").gameObject.active = false;
	}
	
	/// <summary>
	/// On a connection change the user's picture is requested; ShowPicture receives it through the
	/// callback set in OnClickFacebook.
	/// </summary>
	void HasConnectionChanged(bool s) {
		// when the user connected to his facebook account get a preview of the image
		Debug.Log("Triger : connection changed : " + s);
		ConnectionManager.instance.GetUserPicture ();
	}
	
	/// <summary>
	/// Same button swap that Start does for a session that is already connected.
	/// </summary>
	void ShowPicture(Texture2D t) {
		menuPrincipal.transform.Find("BtnAnchor").Find("ConnectFacebook").gameObject.active = false;
		menuPrincipal.transform.Find("BtnAnchor").Find("DeconnectFacebook").Find("FacebookConnected").GetComponent<UITexture>().material.mainTexture = t;
		menuPrincipal.transform.Find("BtnAnchor").Find("DeconnectFacebook").gameObject.active = true;
	}
	
	/// <summary>
	/// These three handlers each open an external web page in the platform's browser.
	/// </summary>
	void redirectRT(){
		Application.OpenURL("http://www.vehicle-maker.example/");
	}
	
	void redirectRTDeliver(){
		Application.OpenURL("http://www.vehicle-maker.example/");
	}
	void redirectSF(){
		Application.OpenURL("http://www.game-studio.example/");
	}
}
