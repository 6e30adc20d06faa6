using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The "Loading" scene opens the track stored in LevelSelection.selectedLevel.
/// </summary>
public class LoadingScene : MonoBehaviour
{

    void Start()
    {
        SceneManager.LoadScene(LevelSelection.selectedLevel);
    }

}
