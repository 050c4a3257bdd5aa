// Stand-in for NGUI's UIButtonMessage: a click sends functionName, with the button as argument,
// to target (the button's own object when target is not set).
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        GameObject receiver = target != null ? target : gameObject;
        receiver.SendMessage(functionName, gameObject);
    }
}
