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
        creditsOpen = false;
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
        // Escape hides the credits. creditsOpen, the flag FPCamera checks before quitting, tells
        // whether they were open as the frame began, so the Escape that closes them never quits;
        // Play clears it, as the hidden menu no longer updates.
        creditsOpen = credits && credits.activeSelf;
        if (credits && Input.GetKeyDown(KeyCode.Escape))
        {
            credits.SetActive(false);
        }
    }
}
