/*
 * Starts the GameScene2 music track in Start, and ToggleSound flips the SoundManager's global mute
 * flag each time it is called.
 */
using Tordalio.Display;
using Tordalio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Tordalio.Scene
{
    using Game;
    using Tordalio.Sound;

    public class GameScene2 : MonoBehaviour
    {
        Toggle t;

        private void Start()
        {
            t = FindObjectOfType<Toggle>();
            SoundManager.Instance.PlayMusic((int)Sound.Clip.GameScene2);
        }
        public void ToggleSound()
        {
            Debug.Log("Muted");
            SoundManager.Instance.Muted = !SoundManager.Instance.Muted;
        }
    }
}
