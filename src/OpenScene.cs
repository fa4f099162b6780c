/*
 * Loads a scene by name or by build index, replacing the scenes that are loaded now.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OpenScene : MonoBehaviour
{


	public OpenScene (){}


    public void Open(string sceneName)
    {
       SceneManager.LoadScene(sceneName);
    }

	public void Open(int idScene)
	{
		SceneManager.LoadScene(idScene);
	}
}
