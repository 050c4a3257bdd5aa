/*
 * Holds a parcours id and a level id as public component fields.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class ButtonId : MonoBehaviour
{
    public int _parcoursId;
    public int _levelId;
}
