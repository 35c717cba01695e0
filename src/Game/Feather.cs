using UnityEngine;
using Tordalio.Sound;

namespace Tordalio.Game {
    /// <summary>
    /// Hovering, spinning pickup run by the State machine: Active, then Collected while it shrinks,
    /// then Hidden; Respawn grows it back to Active.
    /// </summary>
    public class Feather : State {
        // (constants inherited from State class used in state machine)
        const int StateCollected = 2;
        const int StateHidden = 3;
        const int StateRespawn = 4;

        // What type of feather is it
        public enum FeatherType {EnergyReplenisher, EnergyTotalIncreaser}
        public FeatherType featherType;

        // Reference to player
        private Player player;

        // How fast does the feather spin
        public float SpinSpeed;

        // How far does the feather travel up and down while hovering
        public float FloatMagnitude;

        // How fast does the feather disappear when collected
        public float DisappearSpeed;
        
        // the energy points which the collectable gives
        public float EnergyPoints;

        // the feathers position in world space
        private Vector3 position;
        private Vector3 rotation;
        private Vector3 scale;

        // The height from where it starts.
        private float startHeight;

        // size change when collected or spawning
        private float scaleTime;

        // is the feather collected
        private bool collected;


        // Operations

        /* -------------- AWAKE -------------- */
        protected override void Awake() {

            // The x and z captured here stay fixed, because hovering only rewrites y.
            position = transform.position;
            startHeight = position.y;
            rotation = transform.eulerAngles;
            player = FindObjectOfType<Player>();

            SetState(StateActive);
        }

        /* -------------- OTHER UPDATE -------------- */
        protected void UpdateCollected() {
            // Rate 4 shrinks the scale from 1 to 0 in 0.25 s.
            scaleTime -= Time.deltaTime * 4f;
            if (scaleTime < 0) {
                scale = Vector3.zero;
                transform.localScale = scale;
                SetState(StateHidden);
            } else {
                scale = Vector3.one * scaleTime;
                transform.localScale = scale;
            }
        }
        
        protected void UpdateHidden() {}
        
        protected void UpdateRespawn() {
            // Rate 10 grows the scale from 0 to 1 in 0.1 s; collected is cleared only once it is
            // fully grown.
            scaleTime += Time.deltaTime * 10f;
            if (scaleTime > 1f) {
                scale = Vector3.one;
                transform.localScale = scale;
                SetState(StateActive);
                collected = false;
            } else {
                scale = Vector3.one * scaleTime;
                transform.localScale = scale;
            }
        }

        /* Sets functions to be called in the update() state machine */
        protected override void AssignNewState(int id) {
            // The base call handles the inherited states, and the switch adds handlers for this
            // class's own states.
            base.AssignNewState(id);
            switch(id) {
                case StateCollected: currentState += UpdateCollected; break;
                case StateHidden: currentState += UpdateHidden; break;
                case StateRespawn: currentState += UpdateRespawn; break;
            }
        }

        protected override void UpdateActive() {
            // Feather Spins
            rotation.y += SpinSpeed * Time.deltaTime;
            transform.eulerAngles = rotation;

            // Feather floats
            position.y = startHeight + Mathf.Sin(Time.time) * FloatMagnitude;
            transform.position = position;
            

        }

        private void OnTriggerEnter(Collider col) {
            // Matches by tag here, unlike the name checks in the other triggers.
            if ( col.gameObject.tag == "Player") {
                if (featherType == FeatherType.EnergyReplenisher) {
                    player.CollectedFeather(EnergyPoints);
                } else {
                    player.UpgradeEnergyCapacity(EnergyPoints);
                }
                
                SoundManager.Instance.PlaySFX(SoundManager.SFX_COLLECT);
                SoundManager.Instance.PlaySFX(SoundManager.SFX_FLAP);
                // Starts the shrink from full size.
                scaleTime = 1f;
                collected = true;
                SetState(StateCollected);
            }
            
        }

    }
}
