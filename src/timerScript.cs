/*
 * Counts the round down in scaled seconds and shows the whole-second value. At zero it shows a
 * lose message, freezes time and hides the pause button and pause menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class timerScript : MonoBehaviour
{
    public float currentTime = 1f;
    public float startingtime = 10f;
    public bool gameover;
    public float completedscales;
    public Text text;
    public PlayerCubeController player;

    public GameObject pauseButton;
    public GameObject pauseMenu;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (gameover == false)
        {
            currentTime -= 1 * Time.deltaTime;

            // The cast truncates, so 12.7 seconds shows as 12.
            text.text = ((int)currentTime).ToString();
        }

        // This check runs every frame, so the lose state is applied again as long as currentTime
        // stays at or below zero.
        if (currentTime <= 0f)
        {
            text.text = "YOU LOSE";
            Time.timeScale = 0f;
            pauseButton.SetActive(false);
            pauseMenu.SetActive(false);
        }
        
    }

    public void startGameInTimer()
    {
        currentTime = startingtime;
    }
}
