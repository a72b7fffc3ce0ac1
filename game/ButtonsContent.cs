/*
 * Opens one of four fixed web pages when OnMousePress gets a matching id, and can remove its own
 * object at start. The id is matched without regard to case, and an unknown id does nothing.
 */
using UnityEngine;

public class ButtonsContent : MonoBehaviour
{

    const string feedbackURL = "https://feedback.example/messages";
    const string facebookURL = "https://social.example/official";
    const string gamejoltURL = "https://games.example/official";
    const string hotsiteURL = "https://www.studio.example/in";

    public bool destroyThisAndChildren;

    // Use this for initialization
    void Start()
    {
        // Destroying gameObject also takes its children with it, so a flagged copy of this object
        // leaves the scene at its first frame.
        if (destroyThisAndChildren)
        {
            Destroy(gameObject);
        }
    }

    public void OnMousePress(string id)
    {
        id = id.ToLower();

        switch (id)
        {
            default:
                // Do nothing
                break;
            case "feedback":
                Application.OpenURL(feedbackURL);
                break;
            case "facebook":
                Application.OpenURL(facebookURL);
                break;
            case "gamejolt":
                Application.OpenURL(gamejoltURL);
                break;
            case "hotsite":
                Application.OpenURL(hotsiteURL);
                break;
        }
    }
}
