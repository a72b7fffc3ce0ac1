/*
 * Posts the static session counters as a form to dataURL, then zeroes them so the next report
 * starts from nothing. Once sending is set, every later call on this instance returns at once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public partial class PERSONAGEM
{
    private readonly string dataURL = "http://playtest.example/portfolio/in/php/send_playtest_data.php";

    private bool sending = false;

    public virtual IEnumerator SendData()
    {
        if (sending)
            yield break;

        if (!sending)
            sending = true;

        // s_time also gains the level time on each death, in SairTela and SairCaixa.
        s_time += Time.timeSinceLevelLoad;

        WWWForm form = new WWWForm();

        string userID = PlayerPrefs.GetString("userid");

        form.AddField("userid", userID);

        form.AddField("fase", SceneManager.GetActiveScene().buildIndex);

        int s_finalminutes = (int)Mathf.Floor(s_time / 60);
        string s_finalminutescomplement = string.Empty;
        if (s_finalminutes < 10)
            s_finalminutescomplement = "0";

        // Example: s_time 75.5 gives minutes 1, written 01, and seconds 15.5, so tempo is 01:15.5.
        // Seconds keep their fraction.
        float s_finalseconds = s_time - (Mathf.Floor(s_time / 60) * 60);
        string s_finalsecondscomplement = string.Empty;
        if (s_finalseconds < 10)
            s_finalsecondscomplement = "0";

        string s_finaltime = s_finalminutescomplement + s_finalminutes + ":" + s_finalsecondscomplement + s_finalseconds;
        form.AddField("tempo", s_finaltime);

        form.AddField("pulou", s_skip ? 1 : 0);
        form.AddField("venceu", s_win ? 1 : 0);
        form.AddField("saiu", s_quit ? 1 : 0);
        form.AddField("mortes", s_deaths);
        form.AddField("pulos", s_jumps);
        form.AddField("entradas", s_goinside);
        form.AddField("saidas", s_gooutside);
        form.AddField("trocacontrole", s_changecontrols);

        // inputDevice 2 and 1 get their own labels, and any other value reports keyboard.
        string s_controltype = "Keyboard";
        if (inputDevice == 2)
            s_controltype = "XBox Controller";
        if (inputDevice == 1)
            s_controltype = "Joystick";
        form.AddField("tipocontrole", s_controltype);

        WWW w = new WWW(dataURL, form);
        yield return w;
        if (!string.IsNullOrEmpty(w.error))
            print(w.error);
        else
            print("Data sent.");

        // Counters are zeroed after the response, whether or not the request failed.
        s_time = 0;
        s_skip = false;
        s_win = false;
        s_quit = false;

        s_deaths = 0;
        s_jumps = 0;
        s_goinside = 0;
        s_gooutside = 0;
        s_changecontrols = 0;
    }
}
