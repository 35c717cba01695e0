/*
 * Kills the player with the Blizzard death reason when an object named Player enters this trigger;
 * other colliders are ignored.
 */
using UnityEngine;
using Tordalio.Game;

namespace Tordalio.Game {
    public class BlizzardBoundaries : MonoBehaviour {

        private void OnTriggerEnter(Collider col) {
            if (col.gameObject.name == "Player") {
                // Kill Player
                Player player = col.gameObject.GetComponent<Player>();
                player.KillPlayer(Player.DeathReason.Blizzard);
            }
        }

    }
}
