/*
 * Serializable two-value enum: Direita is 0 and Esquerda is 1.
 */
using System;
using UnityEngine.SceneManagement;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine.UI;
using UnityEngine;

[Serializable]
public enum Lado
{
        Direita = 0,
        Esquerda = 1
}
