/*
 * Starts the Game music track when the scene wakes, and ToggleSound flips the global mute flag on
 * the SoundManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Tordalio.Scene
{
    using Sound;

    public class GameScene : MonoBehaviour
    {
        Toggle t;
        private void Awake()
        {
            t = FindObjectOfType<Toggle>();
            SoundManager.Instance.PlayMusic((int)Sound.Clip.Game);
        }

        public void ToggleSound()
        {
            Debug.Log("Muted");
            SoundManager.Instance.Muted = !SoundManager.Instance.Muted;
        }
    }
}
