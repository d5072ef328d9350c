// The program's start. It does Unity's part over the stand-ins in stubs/: holds the scenes in build
// order, builds each from the real classes with the fields its scene wires, sends Awake, Start and
// Update, passes the command line's input on and prints what each action changed (see README).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Plays the game from a list of actions: run fills in the scene table, then each action either
/// stores a setting or is applied and followed by one frame, and show prints what changed.
/// </summary>
public static class unityHost
{
    /// <summary>
    /// Last printed string for each key shown by show. It is cleared on every load, so the first
    /// show after a load prints the whole scene and later ones print only keys whose string
    /// changed.
    /// </summary>
    static Dictionary<string, string> printed = new Dictionary<string, string>();

    /// <summary>
    /// The tests call run directly with their own actions.
    /// </summary>
    public static void Main(string[] args)
    {
        run(args);
    }

    // A setting (key=value) counts from where it stands; the game starts at the first action.
    public static void run(params string[] args)
    {
        // A scene's build index is its position here, so LevelSelect is index 1, which the quit
        // test checks.
        SceneManager.scenes = new[] { "Splash", "LevelSelect", "Level1", "Level2", "Level3" };
        // LoadRequested clears GameObject.all before calling build, so build must create every
        // object the scene needs.
        SceneManager.build = build;
        // This only records a request, and nothing is built before the first load(). Settings
        // given ahead of the first action are therefore stored before the scene's Awake and Start
        // run.
        SceneManager.LoadSceneAsync("LevelSelect");
        foreach (string action in args)
        {
            // Splits at the first '=', ':' or '.' into at most two parts. For example,
            // 'Level1.toOpenLevel' gives Level1 and toOpenLevel, 'hit:40' gives hit and 40, and
            // 'money=1500' gives money and 1500.
            string[] word = action.Split(new[] { '=', ':', '.' }, 2);
            // Any action holding '=' is a setting and runs no frame.
            if (action.Contains('='))
            {
                if (word[0] == "truck")
                {
                    // playerScript.Awake reads this when a level builds, so it must come before
                    // that level loads.
                    splashScreenScript.activeTruck = int.Parse(word[1]);
                }
                else if (word[0] == "scene")
                {
                    // Replaces any pending request, the initial LevelSelect one included, so
                    // 'scene=Level1' before the first action starts straight in Level1.
                    SceneManager.LoadSceneAsync(word[1]);
                }
                else
                {
                    // Every other key becomes a float preference. The invariant culture makes
                    // '0.6' parse the same under any locale.
                    PlayerPrefs.SetFloat(word[0], float.Parse(word[1], CultureInfo.InvariantCulture));
                }
                continue;
            }
            // Completes a load requested since the last frame, such as by a 'scene=' setting,
            // before the action is applied.
            load();
            MonoBehaviour.print("> " + action);
            GameObject level = GameObject.Find("levelController");
            // Find skips inactive objects, so a hidden object counts as missing and is reported as
            // unpressable.
            GameObject pressed = GameObject.Find(word[0]);
            if (word[0] == "escape")
            {
                // GetKeyUp(Escape) is true only during the next frame's Update, because frame
                // resets this afterwards.
                Input.keyReleased = KeyCode.Escape;
            }
            else if (word[0] == "tilt")
            {
                // Only x is set, so 'tilt:0.3' gives (0.3, 0, 0) for a single frame.
                Input.acceleration = new Vector3(float.Parse(word[1], CultureInfo.InvariantCulture), 0, 0);
            }
            else if (word[0] == "exit")
            {
                // Passes the Collider of the named object, as in 'exit:truck0'.
                level.SendMessage("OnTriggerExit", GameObject.Find(word[1]).GetComponent<Collider>());
            }
            else if (word[0] == "hit")
            {
                // Health is set before vehicleWasHit runs, so 'hit:0' is a hit that leaves zero
                // health.
                level.GetComponent<levelController>().vehicleHealth = int.Parse(word[1]);
                level.GetComponent<levelController>().vehicleWasHit();
            }
            else if (pressed == null || pressed.GetComponent<Button>()?.interactable == false)
            {
                MonoBehaviour.print(word[0] + " can't be pressed");
            }
            else
            {
                // Invokes the named method on every component of the object. A name that no
                // component has does nothing.
                pressed.SendMessage(word[1]);
            }
            // Every non-setting action, refused ones included, runs exactly one frame.
            frame();
        }
        // Completes a load requested after the last frame. With no actions at all, this is what
        // builds LevelSelect.
        load();
    }

    /// <summary>
    /// Loads requested during Update complete only after that frame's changes are printed, so the
    /// new scene appears as the next block of output.
    /// </summary>
    static void frame()
    {
        send("Update");
        // Clearing after Update makes a key press or tilt last exactly one frame.
        Input.keyReleased = KeyCode.None;
        Input.acceleration = new Vector3();
        show();
        load();
    }

    /// <summary>
    /// Does nothing unless a load is pending. When one is, every active object gets Awake before
    /// any gets Start.
    /// </summary>
    static void load()
    {
        if (SceneManager.LoadRequested())
        {
            printed.Clear();
            send("Awake");
            send("Start");
            show();
        }
    }

    static void send(string message)
    {
        // Iterates over a copy, so a script that adds objects during the message doesn't break the
        // loop. activeSelf is checked when each object is reached.
        foreach (GameObject o in GameObject.all.ToList())
        {
            if (o.activeSelf)
            {
                o.SendMessage(message);
            }
        }
    }

    // Prints each value that changed since the last print, or the whole scene once it loads.
    static void show()
    {
        // Banner reads 'none' while no BannerView exists, for example when the game starts in a
        // level without passing LevelSelect.
        var now = new Dictionary<string, string>
        {
            ["scene"] = SceneManager.GetActiveScene().name,
            ["time"] = Time.timeScale.ToString(),
            ["sound"] = AudioListener.volume.ToString(),
            ["banner"] = googleMobileAdsScript.bannerView == null ? "none" : googleMobileAdsScript.bannerView.shown ? "shown" : "hidden"
        };
        foreach (string axis in new[] { "Horizontal", "Vertical", "Jump", "Fire2" })
        {
            // GetAxis returns 0 for a missing axis too, so 'unregistered' keeps that case apart
            // from a registered axis at 0.
            now[axis] = CrossPlatformInputManager.AxisExists(axis) ? CrossPlatformInputManager.GetAxis(axis).ToString() : "unregistered";
        }
        // Keys are object names, so objects sharing a name share one entry and the last in the
        // list wins.
        foreach (GameObject o in GameObject.all)
        {
            string value = o.activeSelf ? "shown" : "hidden";
            value += o.GetComponent<Text>() != null ? " " + o.GetComponent<Text>().text : "";
            value += o.GetComponent<Button>() != null ? " interactable " + o.GetComponent<Button>().interactable : "";
            value += o.GetComponent<Animator>() != null ? " enabled " + o.GetComponent<Animator>().enabled : "";
            value += o.GetComponent<Camera>() != null ? " far " + o.GetComponent<Camera>().farClipPlane + " layer 8 cull " + o.GetComponent<Camera>().layerCullDistances[8] : "";
            value += o.GetComponent<Terrain>() != null ? " trees " + o.GetComponent<Terrain>().treeBillboardDistance + "/" + o.GetComponent<Terrain>().treeDistance : "";
            // The position is added only when it is nonzero, so truck1 adds ' at (10, 0, 20)'.
            value += o.transform.position.Equals(new Vector3()) ? "" : " at " + o.transform.position;
            now[o.name] = value;
        }
        // Prints new keys and changed values only. Keys of objects from an earlier scene are never
        // reported as gone.
        foreach (var entry in now.Where(e => !printed.ContainsKey(e.Key) || printed[e.Key] != e.Value))
        {
            MonoBehaviour.print("  " + entry.Key + ": " + entry.Value);
            printed[entry.Key] = entry.Value;
        }
    }

    /// <summary>
    /// The GameObject constructor adds the object to GameObject.all. Objects made inactive are
    /// invisible to Find and get no messages until a script shows them.
    /// </summary>
    static GameObject add(string name, bool active = true)
    {
        return new GameObject(name) { activeSelf = active };
    }

    // What each scene holds, as the scene files would wire it.
    static void build(string scene)
    {
        // The ads object comes first in the list, so its Start creates and shows the banner before
        // the other Start calls.
        if (scene == "LevelSelect")
        {
            add("ads").AddComponent<googleMobileAdsScript>();
            levelButtonController select = add("levelSelect").AddComponent<levelButtonController>();
            select.loadingImage = add("loadingImage", false);
            select.levelButtons = new Button[3];
            // Only Level1 starts interactable. Each button's clicker knows the selector object and
            // its level number, and only Level3 gets onlyBusLevel 1.
            for (int n = 1; n <= select.levelButtons.Length; n++)
            {
                GameObject button = add("Level" + n);
                select.levelButtons[n - 1] = button.AddComponent<Button>();
                select.levelButtons[n - 1].interactable = n == 1;
                buttonClickDetect detect = button.AddComponent<buttonClickDetect>();
                detect.levelButtonController = select.gameObject;
                detect.levelNumber = n;
                detect.onlyBusLevel = n == 3 ? 1 : 0;
            }
        }
        else if (scene.StartsWith("Level"))
        {
            playerScript player = add("player").AddComponent<playerScript>();
            player.allTrucks = new GameObject[5];
            for (int k = 0; k < player.allTrucks.Length; k++)
            {
                // Index 4 is the bus and 0 to 3 are truck0 to truck3. Each gets a hidden
                // '<name>Fire' object as its destroyed effect.
                player.allTrucks[k] = add(k == 4 ? "bus" : "truck" + k);
                player.allTrucks[k].tag = "Player";
                player.allTrucks[k].transform.position = new Vector3(10 * k, 0, 20);
                player.allTrucks[k].AddComponent<Collider>();
                player.allTrucks[k].AddComponent<truckDestroyedScript>().destroyedEffect = add(player.allTrucks[k].name + "Fire", false);
            }
            // Both cameras carry the MainCamera tag, so a tag search finds both.
            foreach (string name in new[] { "camera", "rearCamera" })
            {
                GameObject camera = add(name);
                camera.tag = "MainCamera";
                camera.AddComponent<Camera>();
            }
            GameObject terrain = add("Terrain");
            terrain.AddComponent<Terrain>();
            terrain.AddComponent<Collider>();
            levelController level = add("levelController").AddComponent<levelController>();
            level.controllButtons = add("controls");
            level.touchControlls = add("touch");
            level.tiltControlls = add("tilt", false);
            level.wheelControlls = add("wheel", false);
            level.pauseMenu = add("pauseMenu", false);
            level.hitMenu = add("hitMenu", false);
            level.destroyedMenu = add("destroyedMenu", false);
            level.failedMenu = add("failedMenu", false);
            level.loadingImage = add("loadingImage", false);
            level.killCam = add("killCam", false);
            level.timer = add("timer", false);
            // The Animator starts disabled; the player leaving the trigger is expected to enable
            // it.
            level.animator = add("animator").AddComponent<Animator>();
            level.animator.enabled = false;
            level.smEmitter = add("smEmitter");
            level.trRenderer = add("trRenderer");
            level.moneyText = add("money").AddComponent<Text>();
            level.vehicleHealthText = add("health").AddComponent<Text>();
            level.menuButton = add("menuButton");
            level.player = player.gameObject;
            level.onlyOneHitAllowed = scene == "Level2" ? 1 : 0;
            // levelInfo gets the very objects the controller uses for controls and the menu
            // button.
            levelInfoScript info = add("levelInfo").AddComponent<levelInfoScript>();
            info.controlButtons = level.controllButtons;
            info.menuButton = level.menuButton;
        }
    }
}
