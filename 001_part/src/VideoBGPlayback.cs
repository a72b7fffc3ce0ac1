using System;
using UnityEngine.SceneManagement;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine.UI;
using UnityEngine;

[System.Serializable]
public class VideoBGPlayback : MonoBehaviour
{
    public bool playAudio;
    
    /// <summary>
    /// State of the picture: 0 shown, 1 fading out, 2 hidden, 3 fading in. Starting at 2 means the
    /// picture begins hidden.
    /// </summary>
    private System.Int32 visivel = 2;
    
    private System.Single timerInvisivel;
    
    public System.Int32 tempoInvisivel = 2;
    
    private Renderer r;
    
    public virtual void Start()
    {
        // On Android and iOS the whole object is removed, not just hidden.
        if((Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer))
            GameObject.Destroy(gameObject);
        r = GetComponent<Renderer>();
        if(playAudio)
            GetComponent<AudioSource>().Play();
    }
    
    public virtual void Update()
    {
        var step0 = 0;
        step0 = visivel;
        if(0 == step0)
        {
            var step1 = 0;
            step1 = 1;
            var color_atomic1 = r.materials[0].color;
            color_atomic1.a = step1;
            r.materials[0].color = color_atomic1;
            timerInvisivel = (timerInvisivel + Time.deltaTime);
        }
        else if(1 == step0)
        {
            var step2 = 0f;
            // Alpha drops 2 per second, so a full fade takes about half a second.
            step2 = (r.materials[0].color.a - (Time.deltaTime * 2));
            var color_atomic2 = r.materials[0].color;
            color_atomic2.a = step2;
            r.materials[0].color = color_atomic2;
            // The last step can overshoot below 0, so alpha is set to exactly 0 before waiting.
            if(!(r.materials[0].color.a > 0))
            {
                var step3 = 0;
                step3 = 0;
                var color_atomic3 = r.materials[0].color;
                color_atomic3.a = step3;
                r.materials[0].color = color_atomic3;
                visivel = 2;
                timerInvisivel = 0;
            }
        }
        else if(2 == step0)
        {
            var step4 = 0;
            step4 = 0;
            var color_atomic4 = r.materials[0].color;
            color_atomic4.a = step4;
            r.materials[0].color = color_atomic4;
            timerInvisivel = (timerInvisivel + Time.deltaTime);
            // Stays hidden for tempoInvisivel seconds, then starts fading in with the timer reset.
            if(!(timerInvisivel <= tempoInvisivel))
            {
                visivel = 3;
                timerInvisivel = 0;
            }
        }
        else if(3 == step0)
        {
            var step5 = 0f;
            step5 = (r.materials[0].color.a + (Time.deltaTime * 2));
            var color_atomic5 = r.materials[0].color;
            color_atomic5.a = step5;
            r.materials[0].color = color_atomic5;
            timerInvisivel = (timerInvisivel + Time.deltaTime);
            // Alpha is clamped to exactly 1 after the overshoot, then the state moves to shown.
            if(!(r.materials[0].color.a < 1))
            {
                var step6 = 0;
                step6 = 1;
                var color_atomic6 = r.materials[0].color;
                color_atomic6.a = step6;
                r.materials[0].color = color_atomic6;
                visivel = 0;
            }
        }
    }
}
