/*
 * Pause menu on a CanvasGroup. Escape or Show slows game time to a near stop and shows the panel,
 * and resuming restores normal speed and hides it. Retry resets the speed and reloads Main, and
 * Quit exits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(CanvasGroup))]
public class Pause : MonoBehaviour
{
    private CanvasGroup canvasGroup;

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Show();
        }
    }

    public void Show()
    {
        // The scale is tiny but not zero, so game time still advances, at one ten-thousandth of
        // normal speed.
        Time.timeScale = 0.0001f;
        canvasGroup.Show();
    }

    private void Hide()
    {
        Time.timeScale = 1;
        canvasGroup.Hide();
    }

    public void ResumePlay()
    {
        Hide();
    }

    public void Retry()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene("Main");
    }

    public void Quit()
    {
        Application.Quit();
    }
}
