/*
 * Rustles grass when something enters its trigger. An object named Player that is not sneaking
 * plays a rustle sound, notifies every Wendingo within its own hearing range, and shows a particle
 * effect if any was in range. The animator trigger fires for any collider except a sneaking
 * player.
 */
using UnityEngine;
using Tordalio.Sound;

namespace Tordalio.Game {
    public class GrassTuft : State {
        private static string GRASS_DISTURBED = "GrassDisturbed";

        private Animator animator;
        private ParticleSystem soundEffect;
        protected override void Awake() {
            base.Awake();
            animator = GetComponent<Animator>();
            soundEffect = transform.Find("SoundEffect").GetComponent<ParticleSystem>();
        }

        private void OnTriggerEnter(Collider col) {
            if (col.gameObject.name == "Player") {
                Player player = col.gameObject.GetComponent<Player>();

                // grass sound if player isnt sneaking
                if (player.CheckSneaking()) {
                    // Returning here also skips the animation trigger below, so a sneaking player
                    // leaves the grass still.
                    return;
                }
                SoundManager.Instance.PlaySFX(SoundManager.SFX_GRASS_RUSTLE);

                // play vfx if theres something nearby
                if (CheckNearbyEnemies()) {
                    soundEffect.Play();
                }
            }
            animator.SetTrigger(GRASS_DISTURBED);
        }

        // Check if there's a near enemy within range
        private bool CheckNearbyEnemies() {
            bool nearbyEnemies = false;
            Wendingo[] enemies = Object.FindObjectsOfType<Wendingo>();
            foreach (Wendingo enemy in enemies) {
                // Each enemy is tested against its own HearingRange, and every enemy in range is
                // notified; the loop does not stop at the first one.
                if (Vector3.Distance(enemy.transform.position, transform.position) < enemy.HearingRange) {
                    nearbyEnemies = true;
                    enemy.NotifySound(transform.position);
                }
            }
            return nearbyEnemies;
        }
    }
}
