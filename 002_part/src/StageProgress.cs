using UnityEngine;
using UnityEngine.SceneManagement;

public class StageProgress : MonoBehaviour
{
    public GameObject border;
    public GameObject fill;

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < SceneManager.sceneCountInBuildSettings - 1; i++)
        {
            GameObject Go;
            if (i < SceneManager.GetActiveScene().buildIndex)
            {
                Go = Instantiate(fill, transform) as GameObject;
            }
            else
            {
                Go = Instantiate(border, transform) as GameObject;
            }

            Go.transform.localScale = Vector3.one;

            if (i == SceneManager.GetActiveScene().buildIndex - 1)
            {
                Go.GetComponent<Animator>().Play("Animation");
            }
        }

        Destroy(this);
    }
}
