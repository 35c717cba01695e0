/*
 * When a collider tagged "Player" enters the trigger, this starts the transition screen and waits
 * for its SceneSwitchReady event. It then resets the checkpoint ID to 0, so the next scene's
 * Player keeps its placed position, and loads SceneToSwitchTo.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Tordalio.UI;

namespace Tordalio.Scene
{
    public class LevelSwitchScript : MonoBehaviour
    {
        public string SceneToSwitchTo = string.Empty;

        private void OnTriggerEnter(Collider col)
        {
            if (col.gameObject.tag == "Player")
            {
                TransitionScreenUI t = FindObjectOfType<TransitionScreenUI>();
                t.SceneSwitchReady += DoSwitch;
                t.SetAnimator(false);
            }
        }

        void DoSwitch()
        {
            GameDataSingleton.Instance.currentSceneCheckPointID = 0;
            SceneManager.LoadScene(SceneToSwitchTo);
        }
    }
}
