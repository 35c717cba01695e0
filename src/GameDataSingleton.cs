/*
 * Holds game progress in one lazily created component whose object survives scene loads, so mask
 * flags, the checkpoint ID, the feather count and the energy boost persist across scenes.
 */
using UnityEngine;

public class GameDataSingleton : MonoBehaviour {

    // singleton
    private static GameDataSingleton instance;
    public static GameDataSingleton Instance {
        get
        {
            if (instance == null) {
                GameObject go = new GameObject();
                instance = go.AddComponent<GameDataSingleton>();

                DontDestroyOnLoad(go);
                
            }
            return instance;
        }

    }

    // masks collected
    public bool RavenMaskCollected;
    public bool WolfMaskCollected;
    // checkpoints
    public int currentSceneCheckPointID;
    // feathers collected overall
    public int numFeathersCollected;
    public float TotalEnergyBoosted;
}
