/*
 * Shows and places the driving HUD's pop-ups: short scoring messages under BadGoodPoints, a danger
 * notice, a speed-limit sign and a large alert panel for traffic lights, stops, traffic and
 * deliveries. Awake caches the child objects into static fields, so the static DisplayEvent and
 * DisplayEventBig can be called from anywhere once an instance has woken. Most displays show one
 * child of a group by hiding the whole group, reactivating the group alone and then its chosen
 * child. Update and the two Ajust methods move the small alerts so they stay clear of whichever
 * groups are visible.
 */
using UnityEngine;

public class EventManager : MonoBehaviour
{
    /// <summary>
    /// Static references to the HUD groups and their children, filled by Awake; they stay null
    /// until an instance with this child hierarchy has woken, and a later instance overwrites them.
    /// </summary>
    static GameObject AlertesBig;
    static GameObject AlertesVit;
    static GameObject FondAlertes;
    static GameObject AlerteDanger;

    static GameObject AlerteFeuRouge;
    static GameObject AlerteFeuVert;
    static GameObject AlerteFeuOrange;
    static GameObject AlerteStop;
    static GameObject AlerteTraffic;
    static GameObject AlerteDelivery;

    static GameObject AlerteVitesse;
    static GameObject AlerteVitesseLabel;
    static GameObject AlerteProgressBar;

    static GameObject BadGoodPoints;
    static GameObject CrashFailure;
    static GameObject GravatFailure;
    static GameObject FeuFailure;
    static GameObject FeuSuccess;
    static GameObject SpeedFailure;
    static GameObject StopFailure;
    static GameObject StopSuccess;
    static GameObject LivraisonSuccess;
    static GameObject LivraisonFailure;

    static GameObject FailureEvent;
    static GameObject SucessEvent;

    static GameObject AlertesLittle = null;

    /// <summary>
    /// True when the big panel was last opened for a traffic light; lets repeated light calls swap
    /// only the visible light instead of restarting the panel. Stop, traffic and delivery alerts
    /// clear it.
    /// </summary>
    static bool alertBigFeu = false;

    /// <summary>
    /// Object the big-alert progress bar measures distance to; callers set it before
    /// DisplayEventBig, which hands it to EventProgressBar.
    /// </summary>
    public static Transform Target;

    // Use this for initialization
    void Awake()
    {
        // Groups are looked up before their children because each child lookup goes through its
        // group's transform; a missing name makes the .gameObject access throw.
        AlertesLittle = transform.Find("AlertesLittle").gameObject;
        AlertesBig = transform.Find("AlertesBig").gameObject;
        AlertesVit = transform.Find("AlertesVit").gameObject;

        FondAlertes = AlertesLittle.transform.Find("FondAlertes").gameObject;
        AlerteDanger = AlertesLittle.transform.Find("AlerteDanger").gameObject;

        AlerteFeuRouge = AlertesBig.transform.Find("AlerteFeuRouge").gameObject;
        AlerteFeuVert = AlertesBig.transform.Find("AlerteFeuVert").gameObject;
        AlerteFeuOrange = AlertesBig.transform.Find("AlerteFeuOrange").gameObject;
        AlerteTraffic = AlertesBig.transform.Find("AlerteTraffic").gameObject;
        // The exception from a missing AlerteDelivery child is swallowed, so the field keeps its
        // previous value, null on first load.
        try
        {
            AlerteDelivery = AlertesBig.transform.Find("AlerteDelivery").gameObject;
        }catch(System.Exception)
        {

        }
        AlerteStop = AlertesBig.transform.Find("AlerteStop").gameObject;

        AlerteVitesse = AlertesVit.transform.Find("AlerteVitesse").gameObject;
        AlerteVitesseLabel = AlertesVit.transform.Find("AlerteVitesseLabel").gameObject;

        AlerteProgressBar = AlertesBig.transform.Find("AlerteProgressBar").gameObject;

        BadGoodPoints = transform.Find("BadGoodPoints").gameObject;
        CrashFailure = BadGoodPoints.transform.Find("CrashFailure").gameObject;
        GravatFailure = BadGoodPoints.transform.Find("GravatFailure").gameObject;
        FeuFailure = BadGoodPoints.transform.Find("FeuFailure").gameObject;
        FeuSuccess = BadGoodPoints.transform.Find("FeuSuccess").gameObject;
        SpeedFailure = BadGoodPoints.transform.Find("SpeedFailure").gameObject;
        StopFailure = BadGoodPoints.transform.Find("StopFailure").gameObject;
        StopSuccess = BadGoodPoints.transform.Find("StopSuccess").gameObject;
        LivraisonSuccess = BadGoodPoints.transform.Find("LivraisonSuccess").gameObject;
        LivraisonFailure = BadGoodPoints.transform.Find("LivraisonFailure").gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        // Re-runs placement every frame while a group is visible, so the speed sign and danger
        // notice move as soon as the big panel or speed sign appears or hides.
        if (AlertesVit.active)
            AjustAlertVitY(AlerteVitesse, AlerteVitesseLabel);
        if (AlertesLittle.active)
            AjustLittleAlertY(AlerteDanger);

    }

    /// <summary>
    /// Handles the small alerts. The scoring messages share the BadGoodPoints group, so a new one
    /// replaces whatever message is showing and restarts the group's EventChrono.
    /// </summary>
    public static void DisplayEvent(EventMessage em)
    {
        switch (em)
        {
            // Shared pattern: deactivate the group and all its children, reactivate only the
            // group, restart and enable its EventChrono, then activate the chosen message with its
            // own children.
            case EventMessage.CrashFailure:
                BadGoodPoints.SetActiveRecursively(false);
                BadGoodPoints.active = true;
                BadGoodPoints.GetComponent<EventChrono>().Restart();
                BadGoodPoints.GetComponent<EventChrono>().enabled = true;

                CrashFailure.SetActiveRecursively(true);
                break;

            case EventMessage.LivraisonFailure:
                BadGoodPoints.SetActiveRecursively(false);
                BadGoodPoints.active = true;
                BadGoodPoints.GetComponent<EventChrono>().Restart();
                BadGoodPoints.GetComponent<EventChrono>().enabled = true;

                LivraisonFailure.SetActiveRecursively(true);
                break;

            case EventMessage.LivraisonSuccess:
                BadGoodPoints.SetActiveRecursively(false);
                BadGoodPoints.active = true;
                BadGoodPoints.GetComponent<EventChrono>().Restart();
                BadGoodPoints.GetComponent<EventChrono>().enabled = true;

                LivraisonSuccess.SetActiveRecursively(true);
                break;

            case EventMessage.BadPointGravat:
                BadGoodPoints.SetActiveRecursively(false);
                BadGoodPoints.active = true;
                BadGoodPoints.GetComponent<EventChrono>().Restart();
                BadGoodPoints.GetComponent<EventChrono>().enabled = true;

                GravatFailure.SetActiveRecursively(true);
                break;


            case EventMessage.FeuFailure:
                BadGoodPoints.SetActiveRecursively(false);
                BadGoodPoints.active = true;
                BadGoodPoints.GetComponent<EventChrono>().Restart();
                BadGoodPoints.GetComponent<EventChrono>().enabled = true;

                FeuFailure.SetActiveRecursively(true);
                break;

            case EventMessage.FeuSuccess:
                BadGoodPoints.SetActiveRecursively(false);
                BadGoodPoints.active = true;
                BadGoodPoints.GetComponent<EventChrono>().Restart();
                BadGoodPoints.GetComponent<EventChrono>().enabled = true;

                FeuSuccess.SetActiveRecursively(true);
                break;

            // A delivery stop reuses the LivraisonSuccess message.
            case EventMessage.AlertDeliveryStop:
                BadGoodPoints.SetActiveRecursively(false);
                BadGoodPoints.active = true;
                BadGoodPoints.GetComponent<EventChrono>().Restart();
                BadGoodPoints.GetComponent<EventChrono>().enabled = true;

                LivraisonSuccess.SetActiveRecursively(true);

                break;

            // Clears the group only when the speeding message is the one on screen, so a speed
            // success does not hide another message.
            case EventMessage.SpeedSuccess:
                if (SpeedFailure.activeSelf)
                    BadGoodPoints.SetActiveRecursively(false);
                break;

            // Shown only when no scoring message is visible, so repeated calls while speeding
            // neither restart the timer nor replace another message.
            case EventMessage.SpeedFailure:
                if (!BadGoodPoints.activeSelf)
                {
                    BadGoodPoints.SetActiveRecursively(false);
                    BadGoodPoints.active = true;
                    BadGoodPoints.GetComponent<EventChrono>().Restart();
                    BadGoodPoints.GetComponent<EventChrono>().enabled = true;

                    SpeedFailure.SetActiveRecursively(true);
                }
                break;

            case EventMessage.StopFailure:
                BadGoodPoints.SetActiveRecursively(false);
                BadGoodPoints.active = true;
                BadGoodPoints.GetComponent<EventChrono>().Restart();
                BadGoodPoints.GetComponent<EventChrono>().enabled = true;

                StopFailure.SetActiveRecursively(true);
                break;

            case EventMessage.StopSuccess:
                BadGoodPoints.SetActiveRecursively(false);
                BadGoodPoints.active = true;
                BadGoodPoints.GetComponent<EventChrono>().Restart();
                BadGoodPoints.GetComponent<EventChrono>().enabled = true;

                StopSuccess.SetActiveRecursively(true);
                break;

            // Opens only when the danger notice is not already showing, so repeated calls do not
            // reset it. Placement is set while the group is still hidden, since it depends only on
            // the big panel and speed groups.
            case EventMessage.AlerteDanger:
                if (!AlerteDanger.active)
                {
                    AlertesLittle.SetActiveRecursively(false);
                    AjustLittleAlertY(AlerteDanger);
                    AlertesLittle.active = true;
                    FondAlertes.active = true;
                    AlerteDanger.active = true;
                    // Unlike BadGoodPoints, this EventChrono is enabled without a Restart call.
                    AlertesLittle.GetComponent<EventChrono>().enabled = true;
                }
                break;

            // The four speed cases differ only in the label text; each rebuilds the speed group,
            // placing it with AjustAlertVitY first.
            case EventMessage.AlerteVitesse30:
                AlertesVit.SetActiveRecursively(false);
                AjustAlertVitY(AlerteVitesse, AlerteVitesseLabel);
                AlertesVit.active = true;
                AlerteVitesse.active = true;
                AlerteVitesseLabel.GetComponent<UILabel>().text = "30";
                AlerteVitesseLabel.active = true;
                break;

            case EventMessage.AlerteVitesse50:
                AlertesVit.SetActiveRecursively(false);
                AjustAlertVitY(AlerteVitesse, AlerteVitesseLabel);
                AlertesVit.active = true;
                AlerteVitesse.active = true;
                AlerteVitesseLabel.GetComponent<UILabel>().text = "50";
                AlerteVitesseLabel.active = true;
                break;

            case EventMessage.AlerteVitesse70:
                AlertesVit.SetActiveRecursively(false);
                AjustAlertVitY(AlerteVitesse, AlerteVitesseLabel);
                AlertesVit.active = true;
                AlerteVitesse.active = true;
                AlerteVitesseLabel.GetComponent<UILabel>().text = "70";
                AlerteVitesseLabel.active = true;
                break;

            case EventMessage.AlerteVitesse90:
                AlertesVit.SetActiveRecursively(false);
                AjustAlertVitY(AlerteVitesse, AlerteVitesseLabel);
                AlertesVit.active = true;
                AlerteVitesse.active = true;
                AlerteVitesseLabel.GetComponent<UILabel>().text = "90";
                AlerteVitesseLabel.active = true;
                break;
        }
    }

    /// <summary>
    /// Handles the big panel, which holds one alert at a time plus AlerteProgressBar; each opening
    /// path resets the slider to 1, passes Target to EventProgressBar and calls its Start so
    /// distance is measured from the truck's current position.
    /// </summary>
    public static void DisplayEventBig(EventMessage em)
    {
        // Returns quietly when no instance has woken yet.
        if (AlertesBig == null)
            return;

        switch (em)
        {
            // The three light cases share one rule. Panel visible with a non-light alert: replace
            // it and restart the bar. Panel visible with a light: switch to this colour's icon
            // only, keeping the bar running. Panel hidden: open it fresh.
            case EventMessage.AlerteFeuRouge:
                if (AlertesBig.active)
                {
                    if (!alertBigFeu)
                    {
                        Debug.Log("feu");
                        alertBigFeu = true;
                        AlertesBig.SetActiveRecursively(false);
                        AlertesBig.active = true;
                        AlerteFeuRouge.active = true;

                        // Brings back the bar and its children, which the group-wide deactivation
                        // just hid.
                        AlerteProgressBar.SetActiveRecursively(true);
                        AlerteProgressBar.GetComponent<UISlider>().sliderValue = 1f;

                        AlertesBig.GetComponent<EventProgressBar>().Target = Target;
                        AlertesBig.GetComponent<EventProgressBar>().Start();
                        AlertesBig.GetComponent<EventProgressBar>().enabled = true;
                    }
                    else
                    {
                        AlerteFeuOrange.active = false;
                        AlerteFeuVert.active = false;
                        AlerteFeuRouge.active = true;
                    }
                }
                else
                {
                    // alertBigFeu may still be true from an earlier light because hiding the panel
                    // does not clear it; this branch ignores it.
                    alertBigFeu = true;
                    AlertesBig.SetActiveRecursively(false);
                    AlertesBig.active = true;
                    AlerteFeuRouge.active = true;

                    AlerteProgressBar.SetActiveRecursively(true);
                    AlerteProgressBar.GetComponent<UISlider>().sliderValue = 1f;

                    AlertesBig.GetComponent<EventProgressBar>().Target = Target;
                    AlertesBig.GetComponent<EventProgressBar>().Start();
                    AlertesBig.GetComponent<EventProgressBar>().enabled = true;
                }
                break;

            case EventMessage.AlerteFeuVert:
                if (AlertesBig.active)
                {
                    if (!alertBigFeu)
                    {
                        alertBigFeu = true;
                        AlertesBig.SetActiveRecursively(false);
                        AlertesBig.active = true;
                        AlerteFeuVert.active = true;

                        AlerteProgressBar.SetActiveRecursively(true);
                        AlerteProgressBar.GetComponent<UISlider>().sliderValue = 1f;

                        AlertesBig.GetComponent<EventProgressBar>().Target = Target;
                        AlertesBig.GetComponent<EventProgressBar>().Start();
                        AlertesBig.GetComponent<EventProgressBar>().enabled = true;
                    }
                    else
                    {
                        AlerteFeuOrange.active = false;
                        AlerteFeuRouge.active = false;
                        AlerteFeuVert.active = true;
                    }
                }
                else
                {
                    alertBigFeu = true;
                    AlertesBig.SetActiveRecursively(false);
                    AlertesBig.active = true;
                    AlerteFeuVert.active = true;

                    AlerteProgressBar.SetActiveRecursively(true);
                    AlerteProgressBar.GetComponent<UISlider>().sliderValue = 1f;

                    AlertesBig.GetComponent<EventProgressBar>().Target = Target;
                    AlertesBig.GetComponent<EventProgressBar>().Start();
                    AlertesBig.GetComponent<EventProgressBar>().enabled = true;
                }
                break;

            case EventMessage.AlerteFeuOrange:
                if (AlertesBig.active)
                {
                    if (!alertBigFeu)
                    {
                        Debug.Log("feu");
                        alertBigFeu = true;
                        AlertesBig.SetActiveRecursively(false);
                        AlertesBig.active = true;
                        AlerteFeuOrange.active = true;

                        AlerteProgressBar.SetActiveRecursively(true);
                        AlerteProgressBar.GetComponent<UISlider>().sliderValue = 1f;

                        AlertesBig.GetComponent<EventProgressBar>().Target = Target;
                        AlertesBig.GetComponent<EventProgressBar>().Start();
                        AlertesBig.GetComponent<EventProgressBar>().enabled = true;
                    }
                    else
                    {
                        AlerteFeuRouge.active = false;
                        AlerteFeuVert.active = false;
                        AlerteFeuOrange.active = true;
                    }
                }
                else
                {
                    alertBigFeu = true;
                    AlertesBig.SetActiveRecursively(false);
                    AlertesBig.active = true;
                    AlerteFeuOrange.active = true;

                    AlerteProgressBar.SetActiveRecursively(true);
                    AlerteProgressBar.GetComponent<UISlider>().sliderValue = 1f;

                    AlertesBig.GetComponent<EventProgressBar>().Target = Target;
                    AlertesBig.GetComponent<EventProgressBar>().Start();
                    AlertesBig.GetComponent<EventProgressBar>().enabled = true;
                }
                break;

            // A stop alert opens on a hidden panel or replaces a traffic alert, but does not
            // interrupt a light or delivery alert.
            case EventMessage.AlerteStop:
                if ((!AlertesBig.active) || (AlerteTraffic.active == true))
                {
                    Debug.Log("stop");
                    // Clearing the flag lets a later light call replace this stop alert and
                    // restart the bar.
                    alertBigFeu = false;
                    AlertesBig.SetActiveRecursively(false);
                    AlertesBig.active = true;
                    AlerteStop.active = true;

                    AlerteProgressBar.SetActiveRecursively(true);
                    AlerteProgressBar.GetComponent<UISlider>().sliderValue = 1f;

                    AlertesBig.GetComponent<EventProgressBar>().Target = Target;
                    AlertesBig.GetComponent<EventProgressBar>().Start();
                    AlertesBig.GetComponent<EventProgressBar>().enabled = true;
                }
                break;

            // Traffic alerts open only on a hidden panel and never replace another alert.
            case EventMessage.AlerteTraffic:
                if (!AlertesBig.active)
                {
                    alertBigFeu = false;
                    AlertesBig.SetActiveRecursively(false);
                    AlertesBig.active = true;
                    AlerteTraffic.active = true;

                    AlerteProgressBar.SetActiveRecursively(true);
                    AlerteProgressBar.GetComponent<UISlider>().sliderValue = 1f;

                    AlertesBig.GetComponent<EventProgressBar>().Target = Target;
                    AlertesBig.GetComponent<EventProgressBar>().Start();
                    AlertesBig.GetComponent<EventProgressBar>().enabled = true;
                }
                break;

            // Delivery opens unconditionally, replacing any big alert, after setting IsDelivery on
            // the object named Computations; the chained calls throw if that object or component
            // is missing.
            case EventMessage.AlertDelivery:
                Debug.Log("delivery start");
                Computations cp = GameObject.Find("Computations").GetComponent<Computations>();
                cp.IsDelivery = true;

                alertBigFeu = false;
                AlertesBig.SetActiveRecursively(false);
                AlertesBig.active = true;
                AlerteDelivery.active = true;

                AlerteProgressBar.SetActiveRecursively(true);
                AlerteProgressBar.GetComponent<UISlider>().sliderValue = 1f;

                AlertesBig.GetComponent<EventProgressBar>().Target = Target;
                AlertesBig.GetComponent<EventProgressBar>().Start();
                AlertesBig.GetComponent<EventProgressBar>().enabled = true;
                break;
        }
    }

    /// <summary>
    /// Places the danger notice and its background from which groups are visible: y is 0.18 with
    /// the big panel visible and 0.31 otherwise; x is 0 for the background and -0.08 for the
    /// notice, both shifted a further -0.08 when the speed sign is visible. Example: both groups
    /// visible gives background (-0.08, 0.18) and notice (-0.16, 0.18).
    /// </summary>
    static void AjustLittleAlertY(GameObject Alerte)
    {
        if ((AlertesBig.active) && (!AlertesVit.active))
        {
            FondAlertes.GetComponent<UIAnchor>().relativeOffset.y = 0.18f;
            Alerte.GetComponent<UIAnchor>().relativeOffset.y = 0.18f;

            FondAlertes.GetComponent<UIAnchor>().relativeOffset.x = 0.0f;
            Alerte.GetComponent<UIAnchor>().relativeOffset.x = -0.08f;
        }
        else if ((!AlertesBig.active) && (!AlertesVit.active))
        {
            FondAlertes.GetComponent<UIAnchor>().relativeOffset.y = 0.31f;
            Alerte.GetComponent<UIAnchor>().relativeOffset.y = 0.31f;

            FondAlertes.GetComponent<UIAnchor>().relativeOffset.x = 0.0f;
            Alerte.GetComponent<UIAnchor>().relativeOffset.x = -0.08f;
        }
        else if ((AlertesBig.active) && (AlertesVit.active))
        {
            FondAlertes.GetComponent<UIAnchor>().relativeOffset.y = 0.18f;
            Alerte.GetComponent<UIAnchor>().relativeOffset.y = 0.18f;

            FondAlertes.GetComponent<UIAnchor>().relativeOffset.x = -0.08f;
            Alerte.GetComponent<UIAnchor>().relativeOffset.x = -0.16f;
        }
        else if ((!AlertesBig.active) && (AlertesVit.active))
        {
            FondAlertes.GetComponent<UIAnchor>().relativeOffset.y = 0.31f;
            Alerte.GetComponent<UIAnchor>().relativeOffset.y = 0.31f;

            FondAlertes.GetComponent<UIAnchor>().relativeOffset.x = -0.08f;
            Alerte.GetComponent<UIAnchor>().relativeOffset.x = -0.16f;
        }

    }

    /// <summary>
    /// Only y changes: 0.18 when the big panel is visible, 0.28 otherwise, applied to sign and
    /// label together so the number stays on the sign.
    /// </summary>
    static void AjustAlertVitY(GameObject Alerte, GameObject AlerteLabel)
    {
        if (AlertesBig.active)
        {
            Alerte.GetComponent<UIAnchor>().relativeOffset.y = 0.18f;
            AlerteLabel.GetComponent<UIAnchor>().relativeOffset.y = 0.18f;
        }
        else
        {
            Alerte.GetComponent<UIAnchor>().relativeOffset.y = 0.28f;
            AlerteLabel.GetComponent<UIAnchor>().relativeOffset.y = 0.28f;
        }
    }

}
