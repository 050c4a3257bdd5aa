using UnityEngine;

/// <summary>
/// Spaces the comebacks of the opposite-way cars.
/// </summary>
public static class TrafficCreator
{
    private static float _spawnInterval = 3f;
    private static float _lastSpawnTime;

    /// <summary>
    /// The time at which the next car may come back: later than now, and at least the interval
    /// after the previous car's.
    /// </summary>
    public static float GetSpawnTime()
    {
        _lastSpawnTime = Mathf.Max(Time.time, _lastSpawnTime) + _spawnInterval;
        return _lastSpawnTime;
    }
}
