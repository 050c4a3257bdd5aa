using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class GyroControl : MonoBehaviour
{
    public bool isPressed;
    public string axisName = "Horizontal";          // The name given to the horizontal axis for the cross platform input.
    [SerializeField]
    private float _axisValue = 1;
    [SerializeField]
    private float _responseSpeed = 8f;
    [SerializeField]
    private float _returnToCentreSpeed = 3f;

    private AxisTouchButton m_PairedWith;           // A reference to an another button that this button can pair with to determine its behaviour.
    private CrossPlatformInputManager.VirtualAxis m_Axis;                       // A reference to this button's virtual axis that it will be updating.
    public float val;
    private void OnEnable()
    {
        // if the axis doesn't exist create a new one in cross platform input
        if (!CrossPlatformInputManager.AxisExists(axisName))
        {
            m_Axis = new CrossPlatformInputManager.VirtualAxis(axisName);
            CrossPlatformInputManager.RegisterVirtualAxis(m_Axis);
        }
        else
        {
            m_Axis = CrossPlatformInputManager.VirtualAxisReference(axisName);
        }
        FindPairedButton();
    }

    private void FindPairedButton()
    {
        var otherAxisButtons = FindObjectsOfType(typeof(AxisTouchButton)) as AxisTouchButton[];

        if (otherAxisButtons != null)
        {
            for (int i = 0; i < otherAxisButtons.Length; i++)
            {
                if (otherAxisButtons[i].axisName == axisName && otherAxisButtons[i] != this)
                {
                    m_PairedWith = otherAxisButtons[i];
                }
            }
        }
    }


    private void FixedUpdate()
    {
        // Tilt times frame time times 20 becomes the target axis value.
        float normalizedAcceleration = Input.acceleration.x*Time.deltaTime*20;
        Debug.Log("normalizedAcceleration "+ normalizedAcceleration);
        // Tilt inside ±0.07 is a dead zone; there the axis returns to centre unless the paired
        // button is held.
        if (Input.acceleration.x > 0.07 || Input.acceleration.x < -0.07)
        {
            // MoveTowards steps at most _responseSpeed per call, so at 8 the axis reaches the
            // target in one step.
            m_Axis.Update(Mathf.MoveTowards(m_Axis.GetValue, normalizedAcceleration, _responseSpeed));
        }
        else if (m_Axis.GetValue != 0)
        {
            if (m_PairedWith == null || !m_PairedWith.isPressed)
            {
                m_Axis.Update( Mathf.MoveTowards(m_Axis.GetValue, 0, _returnToCentreSpeed));
            }
        }
    }


    private void OnDisable()
    {
        // The object is disabled so remove the virtual axis from the cross platform input manager.
        m_Axis.Remove();
    }
}
