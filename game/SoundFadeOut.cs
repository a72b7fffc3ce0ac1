using UnityEngine;

public class SoundFadeOut : MonoBehaviour
{

    AudioSource sound;
    public float velocidade = 1;
    bool fading;

    // Use this for initialization
    void Start()
    {
        sound = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (fading)
        {
            sound.volume -= Time.deltaTime * velocidade;

            if (sound.volume <= 0)
            {
                sound.volume = 0;
                sound.Stop();
                fading = false;
            }
        }
    }

    // Sent by HoverTargetEffect when it is destroyed
    public void FadeOut()
    {
        fading = true;
    }
}
