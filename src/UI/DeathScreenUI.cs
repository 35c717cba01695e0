/*
 * Shows an end-of-run message when the player reports death, then loads a scene after a delay.
 * Awake subscribes TriggerDeath to the Player's OnDeath event; TriggerDeath sets the text and
 * animator flag and schedules the reload time, which Update polls each frame.
 */
using UnityEngine;
using Tordalio.Game;
using UnityEngine.SceneManagement;

namespace Tordalio.UI
{
    public class DeathScreenUI : MonoBehaviour
    {
        private Animator animator;
        private Player player;
        private UnityEngine.UI.Text text;
        private float resetTimer;
        private bool _isDead = false;

        private static string ANIM_DEATH = "Death";
        public float resetTime = 4.0f;
        public bool HasWonGame = false;

        void Awake()
        {
            animator = transform.parent.GetComponent<Animator>();
            player = FindObjectOfType<Player>();
            text = transform.Find("Text").GetComponent<UnityEngine.UI.Text>();
            player.OnDeath += TriggerDeath;
        }

        public void TriggerDeath(string causeOfDeath, bool hasWon = false) {

            // Only the first call takes effect, so later messages cannot overwrite the text or
            // push back the reset time.
            if (_isDead == true)
                return;

            HasWonGame = hasWon;
            text.text = causeOfDeath;
            animator.SetBool(ANIM_DEATH, true);

            if(HasWonGame == true)
            {
                // A win waits four times as long: with the default resetTime of 4 that is 16
                // seconds instead of 4.
                resetTimer = Time.time + resetTime*4;
            }
            else
            {
                resetTimer = Time.time + resetTime;
            }

            _isDead = true;
        }
         
        void Update()
        {
            if (_isDead == true)
            {
                if (Time.time > resetTimer)
                {
                    // A win returns to the Title scene; otherwise the current scene reloads,
                    // restarting the level.
                    if (HasWonGame == true)
                    {
                        SceneManager.LoadScene("Title");
                    }
                    else
                    {
                        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                    }
                }
            }
        }
    }
}
