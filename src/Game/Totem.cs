/*
 * Runs the ending sequence. When the player enters the trigger, it takes away control, forces
 * human form, calms the storm, fades the daylight and walks the player to CinematicPos. On arrival
 * it recolours the eye material and, two seconds later, kills the player with the Victory reason.
 */
using UnityEngine;
using Tordalio.Display;
using Tordalio.UI;

namespace Tordalio.Game
{
    public class Totem : MonoBehaviour
    {
        public Transform CinematicPos;
        public Color newColour;
        public Material eyeMaterial;
        private bool endGame;
        private float timer;
        private Player player;

        public Light DayLight;
        public GameObject NightLight;

        public GameObject effect;

        public GameObject NightPoint;

        private bool fadeLight;

        private void OnTriggerEnter(Collider col)
        {
            // Matches the object's name, not its tag as the other triggers do.
            if (col.gameObject.name == "Player")
            {
                player = col.gameObject.GetComponent<Player>();
                player.SetControl(false);
                player.SwitchForm(Player.PlayerForm.Human);

                fadeLight = true;
                effect.SetActive(true);

                WhiteOutUI w = FindObjectOfType<WhiteOutUI>();
                w.ChangeStormIntensity(0);

                YetiCam c = Camera.main.GetComponent<YetiCam>();
                c.useLookTarget = true;
                player.MoveTo(CinematicPos.transform.position);
                // Subscribing lets the player's walk state end on arrival; each new entry adds
                // another handler.
                player.OnArrived += OnPlayerInPosition;
            }
        }

        private void Update()
        {
            if(fadeLight)
            {
                // Intensity falls by 1 per second, so a light at 1 switches to night after one
                // second.
                DayLight.intensity -= Time.deltaTime;
                if (DayLight.intensity <= 0.0f)
                {
                    NightLight.SetActive(true);
                    NightPoint.SetActive(true);
                    fadeLight = false;
                }
                
            }

            if (endGame && Time.time > timer)
            {
                // Clearing endGame makes the victory fire once per arrival.
                player.KillPlayer(Player.DeathReason.Victory);
                endGame = false;
            }
        }

        private void OnPlayerInPosition()
        {
            eyeMaterial.SetColor("_Emission", newColour);
            endGame = true;
            timer = Time.time + 2.0f;
        }
    }
}
