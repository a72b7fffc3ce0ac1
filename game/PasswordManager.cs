/*
 * Gates a scene behind a password checked by a web server, skipping ahead when a user is already
 * saved. Either CheckAccess overload starts Accessing, which posts the password and, on a "true"
 * reply, saves it as user and loads the next build scene; otherwise it clears the field and shows
 * a message in the placeholder. The checking flag blocks a second request while one is in flight.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PasswordManager : MonoBehaviour
{
    string accessURL = "http://game-server.example/portfolio/in/php/user_access.php";

    bool checking = false;

    Text placeHolder;
    InputField password;

    public void CheckAccess(string pass)
    {
        if (!checking)
        {
            StartCoroutine(Accessing(pass));
        }
    }

    /// <summary>
    /// Reads the field found by Start and Update, so it needs those lookups to have run first.
    /// </summary>
    public void CheckAccess()
    {
        if (!checking)
        {
            StartCoroutine(Accessing(password.text));
        }
    }

    IEnumerator Accessing(string pass)
    {
        checking = true;

        WWWForm form = new WWWForm();
        form.AddField("password", pass);

        WWW w = new WWW(accessURL, form);
        yield return w;

        if (!string.IsNullOrEmpty(w.error))
        {
            print(w.error);
            password.text = string.Empty;
            placeHolder.text = w.error;
        }
        else
        {
            // Only the exact reply "true" grants access; any other text counts as a wrong
            // password.
            if (w.text == "true")
            {
                PlayerPrefs.SetString("user", pass);
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
            }
            else
            {
                password.text = string.Empty;
                placeHolder.text = "Wrong password. Please try again";
            }
        }

        checking = false;
    }

    void Start()
    {
        placeHolder = GameObject.Find("Placeholder").GetComponent<Text>();
        password = GameObject.Find("InputField").GetComponent<InputField>();

        // A saved user skips the prompt; otherwise the image and button are switched on.
        if (PlayerPrefs.GetString("user") != string.Empty)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
        else
        {
            GameObject.Find("Image").GetComponent<UnityEngine.UI.Image>().enabled = true;
            GameObject.Find("Button").GetComponent<UnityEngine.UI.Image>().enabled = true;
        }
    }

    void Update()
    {
        placeHolder = GameObject.Find("Placeholder").GetComponent<Text>();
        password = GameObject.Find("InputField").GetComponent<InputField>();

        if (Input.GetKeyDown(KeyCode.Escape)) Application.Quit();
    }
}
