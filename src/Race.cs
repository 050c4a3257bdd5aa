/*
 * Holds the settings of one race, set in the inspector on a race prefab, and hands them out
 * through read-only properties. RaceManager instantiates the prefab and reads these values in
 * Init. Awake gathers the checkpoint colliders beneath the race.
 */
using EVP;
using FG;
using UnityEngine;
using UnityEngine.UI;



public class Race : MonoBehaviour
{
    public enum EGameType {  Checkpoint,  IA }

    /// <summary>
    /// One entry per opponent car that RaceManager spawns. Yposition is the spawn height and
    /// Rotation the spawn Euler angles. The two materials are applied only when both are set.
    /// </summary>
    [System.Serializable]
    public class VehicleIA
    {
        public int Difficulty;
        public Material MaterialBody;
        public Material MaterialWindow;
        public float Yposition;
        public Vector3 Rotation;
    }

    [SerializeField]
    EGameType _gameType;
    [SerializeField]
    VehicleIA[] _vehiclesIA;
    [SerializeField]
    float _targetTime;
    [SerializeField]
    int _timeLeftStart;
    [SerializeField]
    Sprite _raceSprite;
    [SerializeField]
    string _titleDescriptionKey;
    [SerializeField]
    string _textDescriptionKey;
    [SerializeField]
    Vector3 _startPosition;
    [SerializeField]
    Vector3 _startRotation;

    CheckpointCollider[] _checkpointsCollider;

    /// <summary>
    /// The private setters are empty, so assigning a property does nothing; the values come only
    /// from the serialized fields.
    /// </summary>
    public EGameType GameType { get { return _gameType; } private set { } }
    public VehicleIA[] VehicleIAInput { get { return _vehiclesIA; } private set { } }
    public float TargetTime { get { return _targetTime; } private set { } }
    public int TimeLeftStart { get { return _timeLeftStart; } private set { } }
    public Sprite RaceSprite { get { return _raceSprite; } private set { } }
    public string TitleDescriptionKey { get { return _titleDescriptionKey; } private set { } }
    public string TextDescriptionKey { get { return _textDescriptionKey; } private set { } }
    public Vector3 StartPosition { get { return _startPosition; } private set { } }
    public Vector3 StartRotation { get { return _startRotation; } private set { } }
    public CheckpointCollider[] CheckpointsCollider { get { return _checkpointsCollider; } private set { } }

    void Awake()
    {
        // Runs when the prefab is instantiated, so the array is filled before RaceManager.Init
        // reads CheckpointsCollider. It includes this object and active children only.
        _checkpointsCollider = GetComponentsInChildren<CheckpointCollider>();
    }
}
