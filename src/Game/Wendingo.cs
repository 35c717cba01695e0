using UnityEngine;
using Tordalio.Sound;

namespace Tordalio.Game {
    /// <summary>
    /// The creature waits until a sound within HearingRange sends it to where the sound came from;
    /// touching the player kills him.
    /// </summary>
    public class Wendingo : State {
        // (constants inherited from State class used in state machine)
        const int StateMoveToSound = 2;

        public float HearingRange = 8.0f;
        public float Speed = 2.0f;

        private Vector3 soundPosition;

        protected override void Awake() {
            base.Awake();
            SetState(StateActive);
        }

        public void NotifySound(Vector3 position) {
            SoundManager.Instance.PlaySFX(SoundManager.SFX_WENDINGO);
            soundPosition = position;
            SetState(StateMoveToSound);
        }

        protected override void AssignNewState(int id) {
            base.AssignNewState(id);
            switch(id) {
                case StateMoveToSound: currentState += UpdateMoveToSound; break;
            }
        }

        protected void UpdateMoveToSound() {
            Vector3 toSound = soundPosition - transform.position;
            float step = Speed * Time.deltaTime;
            // Stops on the spot once it is within one step.
            if (toSound.sqrMagnitude <= step * step) {
                transform.position = soundPosition;
                SetState(StateActive);
            } else {
                transform.position += toSound.normalized * step;
            }
        }

        private void OnTriggerEnter(Collider col) {
            if (col.gameObject.name == "Player") {
                Player player = col.gameObject.GetComponent<Player>();
                player.KillPlayer(Player.DeathReason.Wendingo);
            }
        }
    }
}
