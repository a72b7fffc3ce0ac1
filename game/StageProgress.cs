/*
 * Spawns one marker per build scene except one under this object: fill below the active build
 * index, border otherwise; then destroys only this component.
 */
using System;
using UnityEngine.SceneManagement;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine.UI;
using UnityEngine;

[System.Serializable]
public class StageProgress : MonoBehaviour
{
    public GameObject border;
    public GameObject fill;
    
    public virtual void Start()
    {
        for(var i = 0; (i < (SceneManager.sceneCountInBuildSettings - 1)); i++)
        {
            GameObject obj = null;
            if((i < SceneManager.GetActiveScene().buildIndex))
                obj = GameObject.Instantiate(fill, transform);
            else
                obj = GameObject.Instantiate(border, transform);
            obj.transform.localScale = Vector3.one;
            // Example: with active build index 3, marker 2, the last fill, plays its animation
            // unless PERSONAGEM.dead is set.
            if((((i == (SceneManager.GetActiveScene().buildIndex - 1))) && (!PERSONAGEM.dead)))
                obj.GetComponent<Animator>().Play("Animation");
        }
        GameObject.Destroy(this);
    }
}
