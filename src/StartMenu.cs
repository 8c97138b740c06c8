using UnityEngine;

public class StartMenu : MonoBehaviour
{
    public GameObject InGameHUD;
    public GameObject credits;
    public static bool creditsOpen;
    public void Play()
    {
        InGameHUD.SetActive(true);
        gameObject.SetActive(false);
        // Restores time and locks and hides the cursor for mouse look.
        Time.timeScale = 1;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    public void Credits()
    {
        creditsOpen = true;
        credits.SetActive(true);
    }

    private void Update()
    {
        // Escape hides the credits and clears creditsOpen, the flag FPCamera checks before
        // quitting.
        if (credits && Input.GetKeyDown(KeyCode.Escape))
        {
            credits.SetActive(false);
            creditsOpen = false;
        }
    }
}
