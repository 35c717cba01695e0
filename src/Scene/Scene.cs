/*
 * Scene loads scenes by name. TitleScene activates its state on wake; its start button plays the
 * MainMenu music and loads the GameScene, and ToggleSound flips the global mute flag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Tordalio.Scene
{
    using Tordalio.Sound;

    public class Scene : State
    {
        public void SwitchScene(string newScene)
        {
            SceneManager.LoadScene(newScene);
        }
    }

    public class TitleScene : Scene
    {
        public static string GAME_SCENE = "GameScene";

        UnityEngine.UI.Toggle t;
        protected override void Awake()
        {
            base.Awake();
            t = FindObjectOfType<UnityEngine.UI.Toggle>();
            SetState(StateActive);
        }

        public void OnStartGameClick()
        {
            SoundManager.Instance.PlayMusic((int)Sound.Clip.MainMenu);
            SwitchScene(GAME_SCENE);
        }

        public void ToggleSound()
        {
            Debug.Log("Muted");
            SoundManager.Instance.Muted = !SoundManager.Instance.Muted;
        }
    }
}
