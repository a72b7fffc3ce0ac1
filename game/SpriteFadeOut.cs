/*
 * Fades an enabled sprite's alpha down by velocidade per second, then disables it and resets its
 * colour to white. While disabled it keeps the colour white, so enabling it again starts a new
 * fade from full opacity.
 */
using UnityEngine;

public class SpriteFadeOut : MonoBehaviour
{

    SpriteRenderer sprite;
    public float velocidade = 1;

    // Use this for initialization
    void Start()
    {
        sprite = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (sprite.enabled == true)
        {
            Color temp = sprite.color;
            temp.a -= Time.deltaTime * velocidade;
            sprite.color = temp;

            if (sprite.color.a <= 0)
            {
                sprite.enabled = false;
                sprite.color = Color.white;
            }
        }
        else
        {
            if (sprite.color != Color.white) sprite.color = Color.white;
        }
    }
}
