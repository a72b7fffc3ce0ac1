/*
 * Runs a title screen that fades a full-screen texture, fetches a user id from a web server once,
 * and moves to the next scene after a key press. Start either finds a saved userid or starts
 * GenerateUserID, which stores the reply or "NoID" and sets userIDchecked. Update counts timerFade
 * down while waiting, then up after a key, and loads the next build scene once the id is known and
 * the timer passes 3. OnGUI turns timerFade into overlay alpha, and InputAtivo saves the device
 * kind used last.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MENUINICIAL : MonoBehaviour
{

    GUITexture whiteBG;

    bool userIDchecked = false;

    /// <summary>
    /// Fade clock in seconds: falls from 2 while waiting, rises after a key press, and OnGUI reads
    /// it as alpha.
    /// </summary>
    private float timerFade = 2;

    bool inside = true;
    
    string accessURL = "http://game-server.example/portfolio/in/php/signup_player.php";

    // Use this for initialization
    void Start()
    {
        whiteBG = GameObject.Find("WhiteFade").GetComponent<GUITexture>();
        whiteBG.color = new Color(1, 1, 1, 0);

        Cursor.visible = false;

        if (PlayerPrefs.GetString("userid") != string.Empty)
        {
            userIDchecked = true;
        }
        else
        {
            StartCoroutine(GenerateUserID());
        }
    }

    IEnumerator GenerateUserID()
    {
        WWW w = new WWW(accessURL);
        yield return w;

        if (!string.IsNullOrEmpty(w.error))
        {
            print(w.error);
            // On a failed request "NoID" is stored, so the saved id is no longer empty and later
            // starts skip the request.
            PlayerPrefs.SetString("userid", "NoID");
        }
        else
        {
            PlayerPrefs.SetString("userid", w.text);
        }

        userIDchecked = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(2))
        {
            Application.Quit();
        }

        if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Escape))
        {
            PlayerPrefs.SetInt("fIN", 0);
            Application.Quit();
        }
        else if (Input.GetKeyDown(KeyCode.Period) || Input.GetKeyDown(KeyCode.JoystickButton5))
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
        else if (Input.anyKeyDown && timerFade < 0.5f && inside && !Input.GetMouseButtonDown(0))
        {
            inside = false;
            Cursor.visible = false;
            if (timerFade < 1) timerFade = 1;
        }

        if (inside)
        {
            timerFade -= Time.deltaTime;

            if (timerFade < 0 && !Cursor.visible)
            {
                Cursor.visible = true;
            }
        }
        else
        {
            if (userIDchecked)
            {
                timerFade += Time.deltaTime;

                if (timerFade > 3)
                {
                    PlayerPrefs.SetInt("fIN", 0);
                    SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
                }
            }
        }

    }

    IEnumerator Players()
    {
        yield return new WaitForSeconds(1.5f);
    }

    void OnGUI()
    {

        if (inside && PlayerPrefs.GetInt("fIN") == 0)
        {
            GUI.color = new Color(0.101960786f, 0.101960786f, 0.101960786f, timerFade * 0.8f);
        }
        else if (inside && PlayerPrefs.GetInt("fIN") == 2)
        {
            GUI.color = new Color(1, 1, 1, timerFade * 1);
        }
        else
        {
            GUI.color = new Color(1, 1, 1, 0);

            Color temp = whiteBG.color;
            // After a key, white alpha runs from (1 − 1) × 0.5 = 0 up to (3 − 1) × 0.5 = 1 as
            // timerFade climbs to 3.
            temp.a = (timerFade - 1) * 0.5f;
            whiteBG.color = temp;
        }


        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), whiteBG.texture);
    }

    void Telas()
    {

    }

    /// <summary>
    /// Message text is "Keyboard" or "Joystick&amp;n"; n indexes GetJoystickNames, and a name
    /// containing XBOX saves Device 2, any other pad 1.
    /// </summary>
    void InputAtivo(string i)
    {
        if (Regex.Split(i, "&")[0] == "Joystick")
        {
            if (Input.GetJoystickNames()[int.Parse(Regex.Split(i, "&")[1])].IndexOf("XBOX") >= 0)
            {
                PlayerPrefs.SetInt("Device", 2);
                Cursor.visible = false;
            }
            else
            {
                PlayerPrefs.SetInt("Device", 1);
                Cursor.visible = false;
            }
        }
        else if (i == "Keyboard")
        {
            PlayerPrefs.SetInt("Device", 0);
            Cursor.visible = true;
        }
    }

}
