using UnityEngine;

/// <summary>
/// Plays a truck's destroyed effect.
/// </summary>
public class truckDestroyedScript : MonoBehaviour
{
    public GameObject destroyedEffect;

    public void truckHasBeenDestroyed()
    {
        destroyedEffect.SetActive(true);
    }
}
