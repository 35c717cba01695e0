/*
 * Turns this trigger into a blizzard zone. While the player stays inside, the camera uses its
 * scrambled offset and screen whiteouts repeat at random 5 to 10 second intervals. Each full
 * whiteout scrambles the camera offset and the player's heading.
 */
namespace Tordalio.Scene
{
    using UnityEngine;
    using UnityEngine.UI;
    using Tordalio.Display;
    using Tordalio.Game;
    using Tordalio.Sound;
    using Tordalio.UI;

    public class GameScene3 : MonoBehaviour
    {
        public float MaxScrambleTime = 10.0f;
        public float MinScrambleTime = 5.0f;

        float scrambleTimer;
        YetiCam cam;
        bool doScramble;
        float blizzardTimer;

        Player player;
        WhiteOutUI whiteOut;
        Toggle t;

        private void Start()
        {
            t = FindObjectOfType<Toggle>();
            // Sets the toggle from the current mute state when the scene starts.
            t.isOn = SoundManager.Instance.Muted;

            cam = Camera.main.GetComponent<YetiCam>();
            player = FindObjectOfType<Player>();
            whiteOut = FindObjectOfType<WhiteOutUI>();

            whiteOut.OnFullWhiteout += OnFullWhiteout;
            SoundManager.Instance.PlayMusic((int)Sound.Clip.GameScene3);
        }

        private void Update()
        {
            if(doScramble)
            {
                // scrambleTimer starts at 0, so the first whiteout comes as soon as the player
                // enters the zone.
                if (Time.time > scrambleTimer)
                {
                    whiteOut.WhiteOut();
                    scrambleTimer = Time.time + Random.Range(MinScrambleTime, MaxScrambleTime);
                }
            }
            else
            {
                cam.useScrambledOffset = false;
            }

            // OnTriggerStay keeps extending blizzardTimer by 2 s, so scrambling stops about 2 s
            // after the player leaves.
            if(Time.time > blizzardTimer)
            {
                doScramble = false;
            }
        }

        private void OnFullWhiteout()
        {
            cam.ScrambleOffset();
            player.ScrambleDirection();
        }

        private void OnTriggerStay(Collider col)
        {
            if(col.gameObject.name == "Player")
            {
                doScramble = true;
                blizzardTimer = Time.time + 2.0f;
                cam.useScrambledOffset = true;
            }
        }

        public void ToggleSound()
        {
            Debug.Log("Muted");
            SoundManager.Instance.Muted = !SoundManager.Instance.Muted;
        }
    }
}
