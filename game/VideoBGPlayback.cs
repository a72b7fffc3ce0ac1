/*
 * Loops the alpha of the renderer's first material through timed states held in visivel: hidden
 * for tempoInvisivel seconds, fading in, then opaque, with a fade-out state that returns to
 * hidden. On Android and iOS the object is destroyed, and audio can start once in Start.
 */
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
    /// Starting at 2 makes the renderer begin fully transparent.
    /// </summary>
    private int visivel = 2;
    
    private float timerInvisivel;
    
    public int tempoInvisivel = 2;
    
    private Renderer r;
    
    public virtual void Start()
    {
        if((Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer))
            GameObject.Destroy(gameObject);
        r = GetComponent<Renderer>();
        if(playAudio)
            GetComponent<AudioSource>().Play();
    }
    
    public virtual void Update()
    {
        if(visivel == 0)
        {
            var cor = r.materials[0].color;
            cor.a = 1;
            r.materials[0].color = cor;
            timerInvisivel = (timerInvisivel + Time.deltaTime);
        }
        else if(visivel == 1)
        {
            var cor = r.materials[0].color;
            // Alpha drops by 2 per second, so a fade from 1 takes about half a second.
            cor.a -= Time.deltaTime * 2;
            r.materials[0].color = cor;
            if(!(r.materials[0].color.a > 0))
            {
                cor = r.materials[0].color;
                cor.a = 0;
                r.materials[0].color = cor;
                visivel = 2;
                timerInvisivel = 0;
            }
        }
        else if(visivel == 2)
        {
            var cor = r.materials[0].color;
            cor.a = 0;
            r.materials[0].color = cor;
            timerInvisivel = (timerInvisivel + Time.deltaTime);
            // Example: with 2, it switches on the first frame the summed time passes 2 seconds.
            if(!(timerInvisivel <= tempoInvisivel))
            {
                visivel = 3;
                timerInvisivel = 0;
            }
        }
        else if(visivel == 3)
        {
            var cor = r.materials[0].color;
            cor.a += Time.deltaTime * 2;
            r.materials[0].color = cor;
            timerInvisivel = (timerInvisivel + Time.deltaTime);
            if(!(r.materials[0].color.a < 1))
            {
                cor = r.materials[0].color;
                cor.a = 1;
                r.materials[0].color = cor;
                visivel = 0;
            }
        }
    }
}
