/*
 * Sends a level-select press to the shared levelButtonController by copying this button's
 * levelNumber onto it and calling goToLevel. A button with onlyBusLevel 1 does this only while
 * splashScreenScript.activeTruck is 4.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class buttonClickDetect : MonoBehaviour
{

    public GameObject levelButtonController;
    public int levelNumber;
    public int onlyBusLevel;
    void Start()
    {

    }

    public void toOpenLevel()
    {

        // A value of onlyBusLevel other than 0 or 1 matches neither branch, so the press does
        // nothing.
        if (onlyBusLevel == 1)
        {
            if (splashScreenScript.activeTruck != 4)
            {
                print("Not bus level");
            }
            else
            {
                levelButtonController.GetComponent<levelButtonController>().levelNumber = levelNumber;
                levelButtonController.GetComponent<levelButtonController>().goToLevel();
            }
        }
        else if (onlyBusLevel == 0)
        {

            levelButtonController.GetComponent<levelButtonController>().levelNumber = levelNumber;
            levelButtonController.GetComponent<levelButtonController>().goToLevel();
        }

    }
}
