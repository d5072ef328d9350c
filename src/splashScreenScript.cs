using UnityEngine;

/// <summary>
/// Choices that outlive the scenes: the truck the player drives (4 is the bus) and whether the
/// level's intro dialog has been shown (1).
/// </summary>
public class splashScreenScript : MonoBehaviour
{
    public static int activeTruck;
    public static int shownInfoMessage;
}
