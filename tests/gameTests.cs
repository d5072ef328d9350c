/*
 * Plays the game end to end through unityHost.run and checks both the printed change log and the
 * objects left in the last loaded scene. The constructor resets the preferences, time, volume and
 * splash choices before each test, and play captures everything printed. The helpers look up only
 * active objects of the current scene. Static state is not reset between two play calls in one
 * test, so a second run starts from what the first left, apart from the scene rebuilt by the load.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

// The engine's state is static, as in Unity, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game through the start in example/: one test for each thing it does, then the branches
// they rest on.
public class gameTests
{
    /// <summary>
    /// xUnit makes a new instance per test, so this runs before each one. The virtual axes and the
    /// banner are not reset here, so a test that needs one sets it itself.
    /// </summary>
    public gameTests()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        AudioListener.volume = 1;
        splashScreenScript.activeTruck = 0;
        splashScreenScript.shownInfoMessage = 0;
    }

    static string play(params string[] args)
    {
        var output = new StringWriter();
        // Redirects print, Debug.Log and the banner's messages into the writer. Console output
        // stays redirected after run returns.
        Console.SetOut(output);
        unityHost.run(args);
        return output.ToString();
    }

    /// <summary>
    /// False both for a hidden object and for one that does not exist.
    /// </summary>
    static bool shows(string name)
    {
        return GameObject.Find(name) != null;
    }

    static string text(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    /// <summary>
    /// Looks the controller up on every use, so after a reload it returns the new scene's one.
    /// </summary>
    static levelController level
    {
        get { return GameObject.Find("levelController").GetComponent<levelController>(); }
    }

    static bool bannerShown
    {
        get { return googleMobileAdsScript.bannerView.shown; }
    }

    [Fact]
    public void levelSelectUnlocksStoredLevels()
    {
        // Both settings are stored before the first action's load builds LevelSelect, so the level
        // select sees Level2 as 1 and Level3 as 0.
        string output = play("Level2=1", "Level3=0");
        Assert.Contains("Level2 unlocked: 1", output);
        Assert.Contains("Level3 unlocked: 0", output);
        Assert.True(GameObject.Find("Level1").GetComponent<Button>().interactable);
        Assert.True(GameObject.Find("Level2").GetComponent<Button>().interactable);
        Assert.False(GameObject.Find("Level3").GetComponent<Button>().interactable);
    }

    [Fact]
    public void levelButtonOpensItsLevel()
    {
        string output = play("Level1.toOpenLevel");
        int pressed = output.IndexOf("Go to level: 1");
        // Takes the log between the press message and the new scene's name. That span is what the
        // press changed before the load completed.
        string beforeLoad = output.Substring(pressed, output.IndexOf("scene: Level1") - pressed);
        Assert.Contains("levelSelect: hidden", beforeLoad);
        Assert.Contains("loadingImage: shown", beforeLoad);
        Assert.Contains("banner: hidden", beforeLoad);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void levelStartAppliesSavedSettings()
    {
        // A value of 1 skips the intro dialog. Fire2 is set to 1 first so the test can see the
        // level start leave it at 0.
        splashScreenScript.shownInfoMessage = 1;
        CrossPlatformInputManager.SetAxis("Fire2", 1);
        play("money=1500", "visibilityLevel=300", "Level1.toOpenLevel");
        Assert.Equal("1,500", text("money"));
        foreach (GameObject camera in GameObject.FindGameObjectsWithTag("MainCamera"))
        {
            Assert.Equal(300, camera.GetComponent<Camera>().farClipPlane);
            Assert.Equal(55, camera.GetComponent<Camera>().layerCullDistances[8]);
        }
        Assert.Equal(55, GameObject.Find("Terrain").GetComponent<Terrain>().treeBillboardDistance);
        Assert.Equal(240, GameObject.Find("Terrain").GetComponent<Terrain>().treeDistance);
        Assert.True(CrossPlatformInputManager.AxisExists("Fire2"));
        Assert.Equal(0, CrossPlatformInputManager.GetAxis("Fire2"));
        Assert.False(bannerShown);
    }

    [Fact]
    public void driveButtonsSetTheAxes()
    {
        play("Level1.toOpenLevel", "levelInfo.hideInfoDialogue", "levelController.leftButtonPressed");
        Assert.Equal(-1, CrossPlatformInputManager.GetAxis("Horizontal"));
        var presses = new (string, string, float)[]
        {
            ("rightButtonPressed", "Horizontal", 1), ("ButtonReleased", "Horizontal", 0),
            ("upButtonPressed", "Vertical", 1), ("backButtonPressed", "Vertical", -1), ("speedButtonsReleased", "Vertical", 0),
            ("handbrakeButtonPressed", "Jump", 1), ("handbrakeButtonReleased", "Jump", -1),
            ("changeCamera", "Fire2", 1), ("resetCameraButton", "Fire2", 0)
        };
        // Each press goes to the controller directly, without a frame, and its axis is checked at
        // once.
        foreach (var (press, axis, value) in presses)
        {
            level.gameObject.SendMessage(press);
            Assert.Equal(value, CrossPlatformInputManager.GetAxis(axis));
        }
    }

    [Fact]
    public void pauseTogglesTheGame()
    {
        // The intro dialog is closed first; with it open, escape is expected to do nothing, as a
        // later test checks.
        play("Level1.toOpenLevel", "levelInfo.hideInfoDialogue", "escape");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, AudioListener.volume);
        Assert.True(shows("pauseMenu"));
        Assert.False(shows("controls"));
        Assert.True(bannerShown);
        level.showPauseMenu();
        Assert.Equal(1, Time.timeScale);
        Assert.False(shows("pauseMenu"));
        Assert.False(bannerShown);
    }

    [Fact]
    public void restartReloadsTheLevelAndQuitReturns()
    {
        string output = play("Level2=1", "Level2.toOpenLevel", "levelInfo.hideInfoDialogue", "levelController.changeCamera", "escape", "levelController.restartGame");
        Assert.Contains("loadingImage: shown", output.Substring(output.IndexOf("> levelController.restartGame")));
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        // RegisterVirtualAxis prints this text when a name is registered twice, so its absence
        // shows the reload registers no axis again.
        Assert.DoesNotContain("already a virtual axis", output);
        Assert.Equal(0, CrossPlatformInputManager.GetAxis("Fire2"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, AudioListener.volume);
        Assert.False(shows("pauseMenu"));
        Assert.False(bannerShown);
        // Level2's unlock and the closed dialog carry over from the first play, since the
        // constructor does not run between them.
        play("Level1.toOpenLevel", "escape", "levelController.quitGame");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, Time.timeScale);
        Assert.True(bannerShown);
    }

    [Fact]
    public void hitAtZeroHealthDestroysTheActiveTruck()
    {
        // truck=2 comes before the level so that playerScript.Awake picks truck 2. The hit at 40
        // is expected to leave killCam hidden.
        play("truck=2", "Level1.toOpenLevel", "levelInfo.hideInfoDialogue", "levelController.upButtonPressed", "hit:40");
        Assert.False(shows("killCam"));
        // Called directly, so the destruction is checked without a further frame.
        level.vehicleHealth = 0;
        level.vehicleWasHit();
        Assert.Equal("0%", text("health"));
        Assert.False(shows("controls"));
        Assert.Equal("(15, 3, 24)", GameObject.Find("killCam").transform.position.ToString());
        Assert.Equal(0, CrossPlatformInputManager.GetAxis("Vertical"));
        Assert.True(shows("truck2Fire"));
        Assert.True(shows("destroyedMenu"));
        Assert.Equal(0, Time.timeScale);
        Assert.True(bannerShown);
    }

    [Fact]
    public void planeDestroyedShowsTheMenuAtOnce()
    {
        play("Level1.toOpenLevel", "levelInfo.hideInfoDialogue", "levelController.planeDestroyed");
        Assert.True(shows("destroyedMenu"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void onlyThePlayerLeavingTheTriggerStartsTheTimer()
    {
        // Terrain has a Collider but stays Untagged, while every truck is tagged Player.
        play("Level1.toOpenLevel", "exit:Terrain");
        Assert.False(shows("timer"));
        Assert.False(GameObject.Find("animator").GetComponent<Animator>().enabled);
        play("Level1.toOpenLevel", "exit:truck0");
        Assert.True(shows("timer"));
        Assert.True(GameObject.Find("animator").GetComponent<Animator>().enabled);
    }

    [Fact]
    public void introDialogHoldsTheLevelUntilClosedOnce()
    {
        play("Level1.toOpenLevel");
        Assert.False(shows("menuButton"));
        Assert.Equal(0, AudioListener.volume);
        Assert.True(bannerShown);
        GameObject.Find("levelInfo").GetComponent<levelInfoScript>().hideInfoDialogue();
        Assert.True(shows("menuButton"));
        Assert.Equal(1, AudioListener.volume);
        Assert.False(bannerShown);
        // The second play is expected to skip the dialog that the first one closed.
        play("Level1.toOpenLevel");
        Assert.False(shows("levelInfo"));
        Assert.True(shows("menuButton"));
    }

    [Fact]
    public void bannerIsMadeAtStartAndTheGameGoesOnWithoutOne()
    {
        // Even with no actions, the final load builds LevelSelect and the ads Start creates the
        // banner.
        play();
        Assert.True(bannerShown);
        googleMobileAdsScript.bannerView = null;
        // Starting directly in Level1 never builds the ads object, so the banner stays null for
        // the whole run.
        string output = play("scene=Level1", "levelInfo.hideInfoDialogue", "escape");
        Assert.Contains("No ads initialized", output);
        Assert.True(shows("pauseMenu"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void busLevelOpensOnlyForTheBus()
    {
        // Level3 is the only bus level, and index 4 is the bus. Truck 1 is refused there and the
        // scene stays LevelSelect.
        string output = play("Level3=1", "truck=1", "Level3.toOpenLevel");
        Assert.Contains("Not bus level", output);
        Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
        play("Level3=1", "truck=4", "Level3.toOpenLevel");
        Assert.Equal("Level3", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void escapeIsIgnoredWhileTheMenuButtonIsHidden()
    {
        play("Level1.toOpenLevel", "escape");
        Assert.False(shows("pauseMenu"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void secondHitAtZeroHealthDoesNotFailAgain()
    {
        // The second hit starts at zero health already and is expected to update the text without
        // showing the banner again.
        string output = play("Level1.toOpenLevel", "hit:0", "hit:-10");
        string secondHit = output.Substring(output.IndexOf("> hit:-10"));
        Assert.Contains("health: shown -10%", secondHit);
        Assert.DoesNotContain("Banner shown", secondHit);
    }

    [Fact]
    public void oneHitLevelShowsHitMenuAndLeavesTheTruck()
    {
        // Level2 is the level built with onlyOneHitAllowed 1.
        play("Level2=1", "Level2.toOpenLevel", "hit:0");
        Assert.True(shows("hitMenu"));
        Assert.False(shows("destroyedMenu"));
        Assert.False(shows("truck0Fire"));
    }

    [Theory]
    [InlineData(0, "touch", 0)]
    [InlineData(1, "tilt", 0.6f)]
    [InlineData(2, "wheel", 0)]
    public void gamepadLayoutPicksTheControls(int layout, string controls, float horizontal)
    {
        // With tiltSensitivityLevel 2, 'tilt:0.3' is expected to give 0.6 on Horizontal, and only
        // under the tilt layout.
        play("gamepadLayout=" + layout, "tiltSensitivityLevel=2", "Level1.toOpenLevel", "tilt:0.3");
        // FindAll keeps the names of shown objects, so exactly one of the three layouts must be
        // active.
        Assert.Equal(new[] { controls }, Array.FindAll(new[] { "touch", "tilt", "wheel" }, shows));
        Assert.Equal(horizontal, CrossPlatformInputManager.GetAxis("Horizontal"), 5);
    }

    [Theory]
    [InlineData(0, 5, 110, false)]
    [InlineData(2, 25, 170, true)]
    [InlineData(3, 50, 5000, true)]
    public void qualityLevelSetsTheTrees(int quality, float billboard, float trees, bool effects)
    {
        // The quality preference is stored before the level's objects start and is expected to
        // decide both the tree distances and whether the effect objects stay shown.
        play("levelsQualitySettings=" + quality, "Level1.toOpenLevel");
        Assert.Equal(billboard, GameObject.Find("Terrain").GetComponent<Terrain>().treeBillboardDistance);
        Assert.Equal(trees, GameObject.Find("Terrain").GetComponent<Terrain>().treeDistance);
        Assert.Equal(effects, shows("smEmitter"));
        Assert.Equal(effects, shows("trRenderer"));
    }
}
