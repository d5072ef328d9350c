/*
 * Runs a level while it is played. Awake applies saved settings: camera distances, quality,
 * control layout and money. Start resets the shared input axes, picks touch, tilt or wheel
 * controls, registers its own axes and sets tree distances. UI buttons call the control methods,
 * which write to CrossPlatformInputManager axes by name. Pause, restart, quit and the failure path
 * each set Time.timeScale, AudioListener.volume, the menus and the banner ad. Restart and quit put
 * time and volume back to 1 before loading a scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class levelController : MonoBehaviour
{
    //Are the controlls seen?
    public GameObject controllButtons;

    //What type of controlls are seen? Touch, Tilt or Wheel
    public GameObject touchControlls;
    public GameObject tiltControlls;
    public GameObject wheelControlls;

    //Other scriopt gameobjects
    public GameObject pauseMenu;
    public GameObject hitMenu;
    public GameObject audioListenerObject;

    //Menu buttons
    public GameObject menuButton;

    //Other level specific gameObjects
    public GameObject destroyedMenu;
    public GameObject loadingImage;
    public GameObject failedMenu;
    public int isMenuOpen;
    public int i;
    public GameObject timer;
    public GameObject smEmitter;
    public GameObject trRenderer;
    public GameObject[] allMainCameras;

    //Terrain settings
    public GameObject terrain;
    public GameObject player;
    public GameObject killCam;
    /// <summary>
    /// There is one entry per Unity layer. An entry of 0 makes that layer use the camera's far clip
    /// plane, and Awake gives only layer 8 the value objectsCullDistance.
    /// </summary>
    private float[] distance = new float[32];

    //Money variables
    public Text moneyText;
    public int money;
    /// <summary>
    /// Awake multiplies this by incomeMultiplyer once, so 100 with a multiplier of 2 becomes 200.
    /// It is not worked out again if the multiplier changes later.
    /// </summary>
    public int income = 100;
    public int incomeMultiplyer = 1;
    //Vehicle variables
    public Text vehicleHealthText;
    public int vehicleHealth = 100;
    /// <summary>
    /// Start acts only on 0, 2 and 5; any other value leaves the terrain as authored. The saved
    /// setting defaults to 5.
    /// </summary>
    public int levelsQualitySettings;
    /// <summary>
    /// With 0, a fatal hit destroys the truck and ends on destroyedMenu. Any other value skips
    /// destroying the truck and ends on hitMenu.
    /// </summary>
    public int onlyOneHitAllowed;
    public Animator animator;

    //Controll settings
    //1 - tilt controlls; 2 - wheel controlls
    private int gamepadLayout;
    private CrossPlatformInputManager.VirtualAxis m_buttonFire;
    private CrossPlatformInputManager.VirtualAxis m_HorizontalVirtualAxis;
    private CrossPlatformInputManager.VirtualAxis m_VerticalVirtualAxis;
    //Controll names
    public string vfireName = "Fire2";
    public string horizontalAxisName = "Horizontal";
    public string verticalAxisName = "Vertical";
    /// <summary>
    /// This scales the accelerometer x value and is read from settings only when gamepadLayout is
    /// 1.
    /// </summary>
    private float tiltMultiplyer = 1;
    public int objectsCullDistance = 55;
    /// <summary>
    /// Set to 1 when the failure sequence starts, so later hits at zero health do not start it
    /// again.
    /// </summary>
    public int isVehicleDestroyed;
    void Awake()
    {
        //Initializing objects with money
        income = income * incomeMultiplyer;
        //Initializing cull layer
        distance[8] = objectsCullDistance;
        // Every camera tagged MainCamera gets the saved visibility distance (500 by default) and
        // the cull array.
        allMainCameras = GameObject.FindGameObjectsWithTag("MainCamera");
        terrain = GameObject.Find("Terrain");
        levelsQualitySettings = PlayerPrefs.GetInt("levelsQualitySettings", 5);
        foreach (GameObject camera in allMainCameras)
        {
            camera.GetComponent<Camera>().farClipPlane = PlayerPrefs.GetFloat("visibilityLevel", 500f);
            camera.GetComponent<Camera>().layerCullDistances = distance;
        }
        gamepadLayout = PlayerPrefs.GetInt("gamepadLayout", 0);
        //Loading money amount from settings
        money = PlayerPrefs.GetInt("money", 0);
        // N0 adds group separators and drops decimals, so 12500 shows as 12,500 in an English
        // culture.
        moneyText.text = money.ToString("N0");

    }

    void Start()
    {

        //Setting controll system
        try
        {
            // Zeroes both driving axes and sets the handbrake axis negative before the controls
            // are chosen. Any exception is caught, so Start still goes on to the control setup.
            ButtonReleased();
            speedButtonsReleased();
            CrossPlatformInputManager.SetAxisNegative("Jump");
        }
        catch (System.Exception error)
        {
        }
        try
        {
            // Any exception from the ad call is caught, so the level still starts.
            googleMobileAdsScript.bannerView.Hide();
        }
        catch (System.Exception error)
        {
            print("No ads initialized");

        }
        if (gamepadLayout == 1)
        {
            touchControlls.SetActive(false);
            tiltControlls.SetActive(true);
            wheelControlls.SetActive(false);
            tiltMultiplyer = PlayerPrefs.GetFloat("tiltSensitivityLevel", 1);

        }
        else if (gamepadLayout == 2)
        {
            touchControlls.SetActive(false);
            tiltControlls.SetActive(false);
            wheelControlls.SetActive(true);
        }
        // This runs after the layout is chosen. Each axis name is unregistered before it is
        // registered again, so the same name is not registered twice, for example after a restart
        // reloads the scene.
        CreateVirtualAxes();

        // For example, quality 2 gives tree billboards from 25 and trees up to 170. Quality 0 also
        // turns off the smoke and trail objects.
        if (levelsQualitySettings == 0)
        {
            smEmitter.SetActive(false);
            trRenderer.SetActive(false);
            terrain.GetComponent<Terrain>().treeBillboardDistance = 5;
            terrain.GetComponent<Terrain>().treeDistance = 110;
        }
        else if (levelsQualitySettings == 2)
        {
            terrain.GetComponent<Terrain>().treeBillboardDistance = 25;
            terrain.GetComponent<Terrain>().treeDistance = 170;

        }
        else if (levelsQualitySettings == 5)
        {
            terrain.GetComponent<Terrain>().treeBillboardDistance = 55;
            terrain.GetComponent<Terrain>().treeDistance = 240;
        }
    }
    void Update()
    {

        // Escape is ignored while menuButton is hidden, for example after the vehicle is
        // destroyed.
        if (Input.GetKeyUp(KeyCode.Escape) && menuButton.activeSelf)
        {
            //Toggle pause menu with escape
            showPauseMenu();
        }
        if (gamepadLayout == 1)
        {
            // This runs every frame and overrides the touch buttons. An acceleration.x of 0.4 with
            // a sensitivity of 1.5 gives an axis value of 0.6.
            CrossPlatformInputManager.SetAxis("Horizontal", Input.acceleration.x * tiltMultiplyer);
        }
    }
    void OnTriggerExit(Collider col)
    {

        // Only a collider tagged Player leaving this trigger starts the timer and the animator.
        if (col.tag == "Player")
        {
            timer.SetActive(true);
            animator.enabled = true;
        }
    }

    //Control functions
    public void leftButtonPressed()
    {
        CrossPlatformInputManager.SetAxisNegative("Horizontal");
    }
    public void ButtonReleased()
    {
        CrossPlatformInputManager.SetAxisZero("Horizontal");
    }
    public void rightButtonPressed()
    {
        CrossPlatformInputManager.SetAxisPositive("Horizontal");
    }
    public void upButtonPressed()
    {
        CrossPlatformInputManager.SetAxisPositive("Vertical");
    }
    public void backButtonPressed()
    {
        CrossPlatformInputManager.SetAxisNegative("Vertical");
    }
    public void speedButtonsReleased()
    {
        CrossPlatformInputManager.SetAxisZero("Vertical");
    }
    public void handbrakeButtonPressed()
    {
        CrossPlatformInputManager.SetAxisPositive("Jump");

    }
    public void handbrakeButtonReleased()
    {
        // On release the handbrake axis is set to negative, not zero, which matches the reset in
        // Start.
        CrossPlatformInputManager.SetAxisNegative("Jump");

    }


    //Pause menu
    public void resumeGame()
    {
        // showPauseMenu toggles, so calling it while the menu is open closes it.
        showPauseMenu();
    }
    public void restartGame()
    {
        // Time scale and volume are reset before the reload, because pausing set both to 0 and
        // both outlast a scene load.
        AudioListener.volume = 1f;
        Time.timeScale = 1f;
        Resources.UnloadUnusedAssets();
        // The scene loads by build index. The SetActive calls below still run on the current
        // objects before the load takes effect.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        pauseMenu.SetActive(false);
        failedMenu.SetActive(false);
        try
        {
            googleMobileAdsScript.bannerView.Hide();
        }
        catch (System.Exception error)
        {
            print("No ads initialized");

        }
        try
        {
            loadingImage.SetActive(true);
        }
        catch (System.Exception error)
        {
            Debug.Log("Image not set");
        }

    }

    public void quitGame()
    {
        AudioListener.volume = 1f;
        Time.timeScale = 1f;
        Resources.UnloadUnusedAssets();
        // Loads the scene at build index 1 and shows the banner again.
        SceneManager.LoadScene(1);
        try
        {
            googleMobileAdsScript.bannerView.Show();
        }
        catch (System.Exception error)
        {
            print("No ads initialized");

        }
        try
        {
            loadingImage.SetActive(true);
        }
        catch (System.Exception error)
        {
            Debug.Log("Image not set");
        }
    }


    public void changeCamera()
    {
        // The axis stays at 1 until resetCameraButton sets it back, so a reader polling it sees a
        // press every frame until then.
        CrossPlatformInputManager.SetAxis(vfireName, 1);

    }

    //Method needs to be called to restart variable back to 0!
    public void resetCameraButton()
    {
        CrossPlatformInputManager.SetAxis(vfireName, 0);
    }
    //Show pause menu
    public void showPauseMenu()
    {


        // isMenuOpen holds the toggle state. With 0 the game pauses: time stops, audio mutes, the
        // controls hide and the banner shows. With 1 each of these is undone.
        if (isMenuOpen == 0)
        {
            Time.timeScale = 0;
            pauseMenu.SetActive(true);
            controllButtons.SetActive(false);
            isMenuOpen = 1;
            try
            {
                googleMobileAdsScript.bannerView.Show();
            }
            catch (System.Exception error)
            {
                print("No ads initialized");

            }
            AudioListener.volume = 0f;


        }
        else
        {
            AudioListener.volume = 1f;
            controllButtons.SetActive(true);
            Time.timeScale = 1;
            pauseMenu.SetActive(false);
            isMenuOpen = 0;
            try
            {
                googleMobileAdsScript.bannerView.Hide();
            }
            catch (System.Exception error)
            {
                print("No ads initialized");

            }
        }
    }


    //Vehicle controll functions
    public void planeDestroyed()
    {
        // Time stops at once here, with no delay, unlike the levelFailed path.
        Time.timeScale = 0;
        controllButtons.SetActive(false);
        menuButton.SetActive(false);
        destroyedMenu.SetActive(true);
        try
        {
            googleMobileAdsScript.bannerView.Show();
        }
        catch (System.Exception error)
        {
            print("No ads initialized");
        }
    }
    public void vehicleWasHit()
    {

        // Shows health as a percentage. Failure starts only when health is 0 or below and the
        // vehicle has not already been destroyed.
        vehicleHealthText.text = vehicleHealth + "%";
        if (vehicleHealth <= 0 && isVehicleDestroyed == 0)
        {
            if (onlyOneHitAllowed == 0)
            {
                controllButtons.SetActive(false);
                // Finds the active truck through playerScript.allTrucks[activeTruck] and runs its
                // destruction before the delayed menu.
                player.GetComponent<playerScript>().allTrucks[player.GetComponent<playerScript>().activeTruck].GetComponent<truckDestroyedScript>().truckHasBeenDestroyed();
                StartCoroutine(levelFailed());
                killCam.SetActive(true);
                // Puts the kill camera at an offset of (-5, 3, 4) from the truck, so a truck at
                // (10, 0, 0) gives (5, 3, 4).
                killCam.transform.position = player.GetComponent<playerScript>().allTrucks[player.GetComponent<playerScript>().activeTruck].transform.position + new Vector3(-5, 3, 4);
                isVehicleDestroyed = 1;
                try
                {
                    // The axes are released so the wrecked vehicle stops getting held input; any
                    // exception is caught.
                    ButtonReleased();
                    speedButtonsReleased();
                }
                catch (System.Exception error)
                {
                }
            }
            else
            {
                controllButtons.SetActive(false);
                StartCoroutine(levelFailed());
                killCam.SetActive(true);
                killCam.transform.position = player.GetComponent<playerScript>().allTrucks[player.GetComponent<playerScript>().activeTruck].transform.position + new Vector3(-5, 3, 4);
                isVehicleDestroyed = 1;
                try
                {
                    ButtonReleased();
                    speedButtonsReleased();
                }
                catch (System.Exception error)
                {
                }
            }
            // Hiding the menu button also turns off the Escape pause toggle in Update.
            menuButton.SetActive(false);
        }
    }

    IEnumerator levelFailed()
    {
        // These waits use scaled time, so the 1 s and 2 s delays would stall while timeScale is 0.
        yield return new WaitForSeconds(1f);
        showAds();
        yield return new WaitForSeconds(2f);
        AudioListener.volume = 0f;
        // About three seconds after the hit, time and audio stop before the failure menu shows.
        Time.timeScale = 0f;
        if (onlyOneHitAllowed == 0)
        {
            destroyedMenu.SetActive(true);
        }
        else
        {
            hitMenu.SetActive(true);
        }
        showAds();
    }
    void showAds()
    {
        try
        {
            googleMobileAdsScript.bannerView.Show();
        }
        catch (System.Exception error)
        {
            print("No ads initialized");

        }
    }

    //Control functions
    //Control system starts here!
    private void CreateVirtualAxes()
    {

        // create new axes based on axes names we have provided
        CrossPlatformInputManager.UnRegisterVirtualAxis(vfireName);
        // This fire axis is the one changeCamera and resetCameraButton write to.
        m_buttonFire = new CrossPlatformInputManager.VirtualAxis(vfireName);
        CrossPlatformInputManager.RegisterVirtualAxis(m_buttonFire);

        CrossPlatformInputManager.UnRegisterVirtualAxis(horizontalAxisName);
        m_HorizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(horizontalAxisName);
        CrossPlatformInputManager.RegisterVirtualAxis(m_HorizontalVirtualAxis);

        CrossPlatformInputManager.UnRegisterVirtualAxis(verticalAxisName);
        m_VerticalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(verticalAxisName);
        CrossPlatformInputManager.RegisterVirtualAxis(m_VerticalVirtualAxis);

    }
}
