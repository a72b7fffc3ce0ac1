/*
 * Steps through scenes in build order, and in the first scene Reset quits the app instead.
 * Backward and Forward do nothing at the first and last build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CanvasSceneButtons : MonoBehaviour
{

    public void Reset()
    {
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            Application.Quit();
        }
        else
        {
            // Outside the first scene, Reset sends SairCaixaChamada to the object named
            // PERSONAGEM, which must exist or Find returns null.
            GameObject.Find("PERSONAGEM").SendMessage("SairCaixaChamada");
        }
    }

    public void Backward()
    {
        if (SceneManager.GetActiveScene().buildIndex > 0)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 1);
        }
    }

    public void Forward()
    {
        if (SceneManager.GetActiveScene().buildIndex + 1 < SceneManager.sceneCountInBuildSettings)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
    }

}
