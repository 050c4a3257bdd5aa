/*
 * Names the game's event messages as one enum whose members take integer values from 0 upward in
 * declaration order.
 */
using UnityEngine;

public enum EventMessage
{
    /// <summary>
    /// Failure is 0 and Success is 1; inserting or reordering members shifts every later value.
    /// </summary>
    Failure,
    Success,
    AlerteDanger,
    AlerteFeuRouge,
    AlerteFeuVert,
    AlerteFeuOrange,
    AlertePieton,
    AlertePriorite,
    AlerteStop,
    AlerteTraffic,
    AlerteVitesse30,
    AlerteVitesse50,
    AlerteVitesse70,
    AlerteVitesse90,
    AlertDelivery,
    AlertDeliveryStop,
    GoodPointFeu,
    BadPointGravat,
    BadPointFeu,
    GoodPointStop,
    BadPointStop,
    BadPointCrash,
    BadPointSpeed,
    CrashFailure,
    FeuFailure,
    FeuSuccess,
    SpeedFailure,
    StopFailure,
    StopSuccess,
    LivraisonSuccess,
    LivraisonFailure,
    SpeedSuccess
}
