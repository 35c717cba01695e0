/*
 * Marks a checkpoint when an object named Player enters its trigger: the checkpoint ID is written
 * to the shared game data, a sparkle sound and particle effect play, and from then on Update spins
 * the particle system around its local z axis.
 */
using UnityEngine;
using Tordalio.Sound;

using Tordalio.Game;

namespace Tordalio.Game {
    public class CheckPointTree : MonoBehaviour {

        public int CheckPointID;
        public Transform respawnPosition;

        public bool Active = false;
        private ParticleSystem particleEffect;

        public float particleSpinSpeed = 25f;

        private void Awake() {
            particleEffect = transform.Find("ParticleSystem").GetComponent<ParticleSystem>();
        }

        private void Update() {
            if (Active) {
                Vector3 rotation = particleEffect.transform.localEulerAngles;
                // The modulo keeps the angle under 360; at the default 25 degrees per second and
                // 60 frames per second, each frame adds about 0.42 degrees.
                rotation.z = (rotation.z + particleSpinSpeed * Time.deltaTime) % 360;
                particleEffect.transform.localEulerAngles = rotation;
            }
        }

        private void OnTriggerEnter(Collider col) {
            if (col.gameObject.name == "Player") {
                SoundManager.Instance.PlaySFX(SoundManager.SFX_SPARKLE);
                GameDataSingleton.Instance.currentSceneCheckPointID = CheckPointID;
                particleEffect.Play();
                Active = true;
            }
        }

    }
}
