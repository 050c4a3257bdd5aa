/// <summary>
/// Lists two control choices, Simple and Gyro, numbered 0 and 1.
/// </summary>
public enum EControl
{
    Simple,
    Gyro
}
