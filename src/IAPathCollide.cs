/*
 * Exposes an IsMoving flag that starts false and is never changed; collisions are received but do
 * nothing.
 */
using UnityEngine;

public class IAPathCollide : MonoBehaviour
{
    public bool IsMoving
    {
        get;
        private set;
    }

    private void Awake()
    {
        IsMoving = false;
    }

    private void OnCollisionEnter(Collision collision)
    {
    }
}
