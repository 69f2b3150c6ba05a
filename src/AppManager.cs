/*
 * Quits the app, loads scenes by name, and pauses or resumes game time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AppManager : MonoBehaviour
{
    public void Quit()
    {
        Application.Quit();
    }

    public void ChangeScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
    public void SetPauseState(bool state)
    {
        // Passing true gives timeScale 0, which pauses the game; false gives 1, which resumes it.
        Time.timeScale = System.Convert.ToInt32(!state);
    }
}
