using UnityEngine;

/// <summary>
/// Blinks the button's widgets while enabled and shows them steadily again when disabled.
/// </summary>
public class UIBoutonClignote : MonoBehaviour
{
    public float period = 0.5f;
    private float _chrono;

    void Update()
    {
        _chrono += Time.deltaTime;
        if (_chrono >= period)
        {
            _chrono = 0;
            foreach (UIWidget widget in GetComponentsInChildren<UIWidget>())
                widget.alpha = widget.alpha < 1 ? 1 : 0.3f;
        }
    }

    void OnDisable()
    {
        _chrono = 0;
        foreach (UIWidget widget in GetComponentsInChildren<UIWidget>())
            widget.alpha = 1;
    }
}
