/*
 * An empty component with no members that adds no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class JUKEBOX : MonoBehaviour {

}
