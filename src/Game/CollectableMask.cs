/*
 * Spins a collectable mask and lets the player pick it up once. Awake reads from the shared game
 * data whether this mask type was already collected and hides the mask child if so. A trigger hit
 * by an object named Player sets the matching flag, plays a sound and particles, and hides the
 * mask. Because the flag lives in game data that survives scene loads, a reloaded scene shows an
 * already collected mask as hidden.
 */
using UnityEngine;
using Tordalio.Sound;

namespace Tordalio.Game {
    public class CollectableMask : MonoBehaviour {

        public enum MaskType { Raven, Wolf }
        public MaskType maskType;

        [Range(0, 250)]
        public float SpinSpeed;
        public bool collected = false;

        private GameObject mask;
        private ParticleSystem particleEffect;

        private void Awake() {
            mask = transform.Find("Mask").gameObject;
            particleEffect = transform.Find("Particle System").GetComponent<ParticleSystem>();

            // Reading the flag here keeps the local collected field in step with game data, and
            // the trigger checks that field to ignore repeat hits.
            switch (maskType) {
                case MaskType.Raven:
                    collected = GameDataSingleton.Instance.RavenMaskCollected;
                    break;
                case MaskType.Wolf:
                    collected = GameDataSingleton.Instance.WolfMaskCollected;
                    break;
                default:
                    break;
            }

            if (collected) {
                mask.SetActive(false);
            }
        }

        private void Update() {
            Vector3 rotation = transform.eulerAngles;
            // The root keeps spinning after collection; only the mask child is hidden.
            rotation.y += Time.deltaTime * SpinSpeed;
            transform.eulerAngles = rotation;
        }

        /// <summary>
        /// Only a collider named Player collects the mask: it is hidden and recorded in the game
        /// data.
        /// </summary>
        private void OnTriggerEnter(Collider col) {
            if (collected || col.gameObject.name != "Player") {
                return;
            }
            collected = true;
            SoundManager.Instance.PlaySFX(SoundManager.SFX_COLLECT);
            if (col.gameObject.name == "Player") {
                switch (maskType) {
                    case MaskType.Raven:
                        GameDataSingleton.Instance.RavenMaskCollected = true;
                        break;
                    case MaskType.Wolf:
                        GameDataSingleton.Instance.WolfMaskCollected = true;
                        break;
                    default:
                        break;
                }
            }
            mask.SetActive(false);
            particleEffect.Play();
        }
    }
}
