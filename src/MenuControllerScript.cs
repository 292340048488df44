/*
 * Runs the menus and pausing. Start freezes scaled time. A mode pick, then a time pick, fill
 * ModeTimeChallenge. startGame reads the time pick to set up the timer, closes the menus and sets
 * timeScale back to 1. PauseMenu and Resume switch timeScale between 0 and 1, lower or restore the
 * music volume, and swap the pause menu with the pause hint object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuControllerScript : MonoBehaviour
{
    public bool GameIsPaused;
    public GameObject pauseMenuUI;
    public PlayerCubeController player;
    public GameObject howtopause;
    public int mode;

    public GameObject modeMenu;
    public GameObject timeMenu;
    public GameObject challengeMenu;

    /// <summary>
    /// Index 0 holds the mode from modeChosen, index 1 the time choice from timeChosen and index 2
    /// the challenge from challengeChosen.
    /// </summary>
    public int[] ModeTimeChallenge = new int[3];
    public string currentMenu = "Mode";

    public timerScript timer;
    public GameObject timerObject;
    public float timeToAdd;
    public AudioSource audioSource;
    public void Start()
    {
        // Nothing driven by scaled time moves until startGame sets timeScale to 1. That includes
        // the puzzle maker's delayed activation of the player.
        Time.timeScale = 0f;
    }
    public void PauseMenu()
    {
        Time.timeScale = 0f;
        audioSource.volume = 0.3f;

        pauseMenuUI.SetActive(true); 
        GameIsPaused = true;
        howtopause.SetActive(false);
    }

   public void Resume()
    {
        pauseMenuUI.SetActive(false);
        Time.timeScale = 1f;
        audioSource.volume = 0.6f;
        GameIsPaused = false;
        howtopause.SetActive(true);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Only steps back from the time menu to the mode menu. In any other currentMenu state it does
    /// nothing.
    /// </summary>
    public void Back()
    {
        if(currentMenu == "Time")
        {
            modeMenu.SetActive(true); timeMenu.SetActive(false);
        }
    }
    public void ResetGame()
    {

        SceneManager.LoadScene("CurrentGameScene");
    }
    public void timeUnlimited()
    {
        timeChosen(1);
    }
    public void modeChosen(int choice)
    {
        ModeTimeChallenge[0] = choice;
        timeMenu.SetActive(true); modeMenu.SetActive(false);
        currentMenu = "Time";

    }
    public void timeChosen(int choice)
    {
        ModeTimeChallenge[1] = choice;

        // Choices 2, 3 and 4 set the seconds added to the timer for each completed set (10, 8 and
        // 5.5). Choice 1 leaves timeToAdd at its current value.
        if (ModeTimeChallenge[1] == 2)
        {
            timeToAdd = 10f;
        }
        else if (ModeTimeChallenge[1] == 3)
        {
            timeToAdd = 8f;
        }
        else if (ModeTimeChallenge[1] == 4)
        {
            timeToAdd = 5.5f;
        }
        startGame();
        timeMenu.SetActive(false);
    }
    public void challengeChosen(int choice)
    {
        ModeTimeChallenge[2] = choice;
        startGame();
    }

    public void startGame()
    {
        // Choice 1 hides the timer, and choices 2, 3 and 4 start it at 45, 30 or 15 seconds. Any
        // other value leaves the timer as it was before the menus close and time resumes.
        if (ModeTimeChallenge[1] == 1)
        {
            timerObject.SetActive(false);
        }
        else if (ModeTimeChallenge[1] == 2)
        {
            timer.currentTime = 45;
            timer.startingtime = 45;
            timerObject.SetActive(true);
        }
        else if (ModeTimeChallenge[1] == 3)
        {
            timer.currentTime = 30;
            timer.startingtime = 30;
            timerObject.SetActive(true);
        }
        else if (ModeTimeChallenge[1] == 4)
        {

            timer.currentTime = 15;
            timer.startingtime = 15;
            timerObject.SetActive(true);

        }
        pauseMenuUI.SetActive(false);
        challengeMenu.SetActive(false);
        Time.timeScale = 1f;
        
        GameIsPaused = false;
        howtopause.SetActive(true);
    }
}
