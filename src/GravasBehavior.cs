using UnityEngine;

/// <summary>
/// A gravas block carried by the truck: tells once that it has fallen onto the road (layer 10).
/// </summary>
public class GravasBehavior : MonoBehaviour
{
    public delegate void _hasHitTheRoadEvent(int value);
    public event _hasHitTheRoadEvent _hasHitTheRoad;

    private int _roadLayer = 10;
    private bool _isLost = false;

    void OnCollisionEnter(Collision collision)
    {
        if (_isLost || collision.gameObject.layer != _roadLayer)
            return;

        _isLost = true;
        if (_hasHitTheRoad != null)
            _hasHitTheRoad(1);
    }
}
