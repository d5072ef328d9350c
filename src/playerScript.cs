using UnityEngine;

/// <summary>
/// The level's trucks; activeTruck is the one the player drives.
/// </summary>
public class playerScript : MonoBehaviour
{
    public GameObject[] allTrucks;
    public int activeTruck;

    void Awake()
    {
        activeTruck = splashScreenScript.activeTruck;
    }
}
