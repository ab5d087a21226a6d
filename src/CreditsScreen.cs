/*
 * Loads the Main Menu scene when joystick button 0 is pressed or MainMenu is called directly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditsScreen : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.JoystickButton0))
        {
            MainMenu();
            Debug.Log("Tried to go to main menu");
        }
    }

    public void MainMenu()
    {
        // Time.timeScale persists across scene loads, so it is set back to 1 before loading.
        Time.timeScale = 1f;
        SceneManager.LoadScene("Main Menu");
    }
}
