using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The "SelectLevel" scene. A track button stores its track's scene name, read by the "Loading"
/// scene, and opens the car selection.
/// </summary>
public class LevelSelection : MonoBehaviour
{

    public static string selectedLevel;

    /// <summary>
    /// Called by the scene's track buttons with the track's scene name.
    /// </summary>
    public void selectLevel(string levelName)
    {
        selectedLevel = levelName;
        SceneManager.LoadScene("CarSelection");
    }

}
