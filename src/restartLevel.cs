/*
 * Each frame, pressing R reloads the active scene and pressing Escape quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class restartLevel : MonoBehaviour {

	void Update () {
		if (Input.GetKeyDown(KeyCode.R))
		{
			Restart();
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Quit();
		}
	}

	void Quit()
	{
		Application.Quit();
	}

	void Restart()
	{
		// Reloading by build index requires the scene to be listed in the build settings.
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}
}
