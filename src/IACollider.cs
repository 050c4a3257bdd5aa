/*
 * A trigger volume that retunes the EVP.VehicleIAInput on the parent of the entering collider. It
 * either resets that input with ToBaseValue, or applies each setting whose Use flag is on and
 * leaves the other settings as they were.
 */
using System;
using UnityEngine;

[Serializable]
public class IACollider : MonoBehaviour
{
    /// <summary>
    /// Pairs a value with a Use flag so the inspector can mark a setting as unset, because a plain
    /// int or float field cannot hold null.
    /// </summary>
    [Serializable]
    public class IntNullable
    {
        public bool Use; 
        public int Value;
    }
    [Serializable]
    public class FloatNullable
    {
        public bool Use;
        public float Value;
    }

    [SerializeField]
    private bool _toBaseValue;

    [SerializeField]
    private IntNullable _difficulty;

    [SerializeField]
    private IntNullable _helper1Offset;

    [SerializeField]
    private IntNullable _helper2Offset;

    [SerializeField]
    private IntNullable _helper3Offset;


    [SerializeField]
    private FloatNullable _sensibilityFactor;
    
    [SerializeField]
    private FloatNullable _smoothTime;

    private void OnTriggerEnter(Collider other)
    {
        Debug.Log("Enter IA Collider: "+ other.transform.parent.name);
        // Colliders whose parent has no VehicleIAInput are ignored after the log line.
        EVP.VehicleIAInput ia = other.transform.parent.GetComponent<EVP.VehicleIAInput>();
        if (ia == null)
            return;

        // _toBaseValue takes priority: when it is set, none of the other settings are applied on
        // this entry.
        if (_toBaseValue)
        {
            ia.ToBaseValue();
            return;
        }

        if (_difficulty.Use)
        {
            ia.SetDifficulty(_difficulty.Value);
        }
        if (_helper1Offset.Use)
        {
            ia.SetHelper1Offset(_helper1Offset.Value);
        }
        if (_helper2Offset.Use)
        {
            ia.SetHelper2Offset(_helper2Offset.Value);
        }
        if (_helper3Offset.Use)
        {
            ia.SetHelper3Offset(_helper3Offset.Value);
        }

        if (_sensibilityFactor.Use)
        {
            ia.SetSensibilityFactor(_sensibilityFactor.Value);
        }
        if (_smoothTime.Use)
        {
            ia.SetSmoothTime(_smoothTime.Value);
        }

    }

}
