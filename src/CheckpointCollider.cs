/*
 * Raises OnCollision when a collider enters the trigger, and reports whether that collider belongs
 * to the player, meaning its parent is named "MKR". Entries whose parent is named "CheckOffroad"
 * are ignored. After the player's first pass, later player entries are dropped unless this is the
 * last checkpoint.
 */
using UnityEngine;

public class CheckpointCollider : MonoBehaviour
{
    public delegate void Collision(CheckpointCollider checkpoint, bool isPlayer, Collider collider);

    public event Collision OnCollision;

    [SerializeField]
    private int _addTime;
    public int AddTime
    {
        get { return _addTime; }
        // The empty setter throws away any assignment, so the value only ever comes from the
        // serialized field.
        private set { }
    }
    [SerializeField]
    private bool _isLastCheckpoint;
    public bool IsLastCheckpoint
    {
        get { return _isLastCheckpoint; }
        private set { }
    }

    private bool _alreadyCollide = false;
    private bool _isPlayer = false;

    private void OnTriggerEnter(Collider other)
    {
        if(other.transform.parent.name == "CheckOffroad")
        {
            return;
        }
        _isPlayer = false;
        if (other.transform.parent.name == "MKR")
        {
            _isPlayer = true;
        }

        // The player counts once per checkpoint, except on the last one; other vehicles every time.
        if (_alreadyCollide && _isPlayer && !_isLastCheckpoint)
            return;

        if (_isPlayer)
            _alreadyCollide = true;

        if (OnCollision != null)
            OnCollision(this, _isPlayer, other);
    }
}
