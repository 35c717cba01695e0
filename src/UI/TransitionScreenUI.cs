/*
 * Drives a scene-transition overlay and signals when the switch can happen. SetAnimator(false)
 * clears the animator flag and starts a SwitchTime countdown; Update then raises SceneSwitchReady
 * once the countdown ends and a listener exists.
 */
using UnityEngine;
using Tordalio.Game;

namespace Tordalio.UI
{
    public class TransitionScreenUI : MonoBehaviour
    {
        public delegate void SceneSwitchReadyEvent();
        public event SceneSwitchReadyEvent SceneSwitchReady;

        private static string ANIM_SCREEN_ACTIVE = "SceneActive";
        public float SwitchTime = 1;

        private Animator animator;
        private Player player;
        private float timer;

        private bool screenActive = true;

        void Awake()
        {
            animator = transform.parent.GetComponent<Animator>();
            SetAnimator(true);
        }

        void Update()
        {
            if(screenActive == false)
            {
                if (Time.time > timer && SceneSwitchReady != null)
                {
                    SceneSwitchReady();
                    // Pushing the timer 2000 seconds ahead stops the event firing again on later
                    // frames while the screen stays inactive.
                    timer = Time.time + 2000f;
                }
            }
        }

        public void SetAnimator(bool value)
        {
            screenActive = value;

            animator.SetBool(ANIM_SCREEN_ACTIVE, screenActive);

            if (screenActive == false)
            {
                timer = Time.time + SwitchTime;
            }
        }

        void OnDestroy()
        {
            SceneSwitchReady = null;
        }
    }
}
