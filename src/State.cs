/*
 * Runs a per-frame callback chosen by an integer state ID: SetState swaps the handler held in
 * currentState, and Update invokes it each frame. Subclasses override AssignNewState to map more
 * IDs and override UpdateActive or UpdatePaused for per-state work.
 */
using UnityEngine;

namespace Tordalio
{
    public class State : MonoBehaviour
    {
        public const int StateNull = -1;
        public const int StatePaused = 0;
        public const int StateActive = 1;

        public delegate void CurrentState();

        public event CurrentState currentState;

        /// <summary>
        /// Starts at StateNull, so a first SetState with any other ID passes the equality check;
        /// Update does nothing until then.
        /// </summary>
        protected int currentStateID = StateNull;
        protected int previousStateID;

        protected bool _bLogStates = false;

        public delegate void OnPausedEvent();
        public event OnPausedEvent OnPause;

        public delegate void OnResumeEvent();
        public event OnResumeEvent OnResume;

        protected virtual void Awake()
        {
    
        }

        // Update is called once per frame
        public void Update()
        {
            if (currentState != null)
            {
                currentState();
            }
        }

        public void SetState(int newState)
        {
            // Re-entering the current state returns early, keeping previousStateID and avoiding a
            // duplicate subscription.
            if(newState == currentStateID)
                return;

            previousStateID = currentStateID;
            
            // Clearing first means only the new state's handler runs; it also drops any handler
            // added to currentState from outside.
            ClearState(); //Clear States
            AssignNewState(newState); //Assign New States
            currentStateID = newState;
        }

        private void ClearState()
        {
            currentState = null;
            
        }

        protected virtual void AssignNewState(int id)
        {
            // StateNull and unknown IDs add nothing, leaving Update idle.
            switch (id)
            {
                case StatePaused:
                    currentState += UpdatePaused;
                    break;
                case StateActive:
                    currentState += UpdateActive;
                    break;
                case StateNull:
                default:
                    break;
            }

        }

        protected virtual void UpdateActive ()
        {
        }

        protected virtual void UpdatePaused()
        {
        }

        public virtual void Pause()
        {
        }
        public virtual void Resume() { }
        public virtual void OnDestroy()
        {
            currentState = null;
        }

    }
}
