/*
 * Sets IsInRange while a collider tagged "Player" stays in this trigger and the player is in human
 * form. The flag clears half a second after the last such contact.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tordalio.Game
{
    using Tordalio.UI;

    public class SignPost : State
    {
        public string Message = "Sign";
        public bool IsInRange;

        private Player player;
        private float timer;

        protected override void Awake()
        {
            base.Awake();

            player = FindObjectOfType<Player>();

            SetState(StateActive);
        }

        protected override void UpdateActive()
        {
            base.UpdateActive();

            // OnTriggerStay keeps pushing timer ahead, so leaving the trigger or switching form
            // drops the flag 0.5 s later.
            if (Time.time > timer)
                IsInRange = false;
        }

        private void OnTriggerStay(Collider col)
        {
            if(col.gameObject.tag == "Player" && player.currentPlayerForm == Player.PlayerForm.Human)
            {
                IsInRange = true;
                timer = Time.time + 0.5f;
            }
        }
    }
}
