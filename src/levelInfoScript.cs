/*
 * Shows a level info dialogue at scene start. Start hides the controls and menu button, mutes
 * audio and shows the banner. hideInfoDialogue undoes all of that, turns this object off and sets
 * splashScreenScript.shownInfoMessage to 1. Start closes the dialogue at once whenever that flag
 * is already 1.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.SceneManagement;

public class levelInfoScript : MonoBehaviour
{
    public GameObject controlButtons;
    public GameObject menuButton;

    // Start is called before the first frame update
    void Start()
    {
        controlButtons.SetActive(false);
        menuButton.SetActive(false);
        AudioListener.volume = 0f;
        try
        {
            googleMobileAdsScript.bannerView.Show();
        }
        catch (System.Exception error)
        {
            print("No ads initialized");

        }
        if (splashScreenScript.shownInfoMessage == 1)
        {
            hideInfoDialogue();
        }

    }

    public void hideInfoDialogue()
    {
        controlButtons.SetActive(true);
        menuButton.SetActive(true);
        AudioListener.volume = 1f;
        try
        {
            googleMobileAdsScript.bannerView.Hide();
        }
        catch (System.Exception error)
        {
            print("No ads initialized");

        }
        // The flag is set after the object is turned off; the method carries on running after
        // SetActive(false).
        this.gameObject.SetActive(false);
        splashScreenScript.shownInfoMessage = 1;

    }
}
