/*
 * Kills the player by drowning, with a splash sound, when a collider tagged "Player" enters this
 * trigger.
 */
using UnityEngine;

namespace Tordalio.Game
{
    using Tordalio.Sound;

    public class Water : MonoBehaviour
    {
        private void OnTriggerEnter(Collider col)
        {
            if(col.gameObject.tag == "Player")
            {
                Player player = col.gameObject.GetComponent<Player>();

                SoundManager.Instance.PlaySFX((int)Sound.Clip.SplashIn, 1.0f);

                player.KillPlayer(Player.DeathReason.Drowning);
            }
        }
    }
}
