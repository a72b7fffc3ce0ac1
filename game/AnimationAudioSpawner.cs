/*
 * Instantiates the Resources prefab named by audioPrefabName whenever SpawnAudio runs.
 */
using UnityEngine;

public class AnimationAudioSpawner : MonoBehaviour
{
    public string audioPrefabName = "MapProgress";
    void SpawnAudio()
    {
        Instantiate(Resources.Load(audioPrefabName));
    }
}
