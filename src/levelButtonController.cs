/*
 * Runs the level-select screen. Start unlocks buttons from saved flags. goToLevel, which
 * buttonClickDetect calls after setting levelNumber, hides this object, starts loading scene
 * "Level"+levelNumber asynchronously, shows the loading image and hides the banner ad.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class levelButtonController : MonoBehaviour
{

    public Button[] levelButtons;
    private int[] levelsUnlocked;
    private int[] levelNum;
    public GameObject loadingImage;
    public GameObject buttonsForLevels;
    public int levelNumber;

    void Start()
    {
        // The array has one slot more than there are buttons, so it is indexed by level number;
        // slot 0 stays 0.
        levelsUnlocked = new int[levelButtons.Length + 1];
        for (int i = 1; i <= levelButtons.Length; i++)
        {

            string currentLevel = "Level" + i;

            levelsUnlocked[i] = PlayerPrefs.GetInt(currentLevel, 0);

            print(currentLevel + " unlocked: " + levelsUnlocked[i]);
            // Level 1 is skipped, so the first button keeps its state from the scene. For N of 3
            // or more, a flag of 1 enables button N-1.
            if ((levelsUnlocked[i] == 1) && (i != 1))
            {
                levelButtons[i - 1].GetComponent<Button>().interactable = true;
            }
        }

    }

    public void goToLevel()
    {
        gameObject.SetActive(false);
        SceneManager.LoadSceneAsync("Level" + levelNumber);
        loadingImage.SetActive(true);

        print("Go to level: " + levelNumber);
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
