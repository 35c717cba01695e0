/*
 * Shows a sign-post message panel while the player is near a sign post, using the State base class
 * with the active state entered in Awake.
 */
using UnityEngine;
using Tordalio.Game;

namespace Tordalio.UI
{
    public class SignPostUI : State
    {
        private SignPost[] signPosts;
        private UnityEngine.UI.Text text;
        private float timer;

        private Animator animator;


        protected override void Awake()
        {
            base.Awake();

            signPosts = FindObjectsOfType<SignPost>();
            text = transform.Find("Text").GetComponent<UnityEngine.UI.Text>();
            animator = transform.parent.GetComponent<Animator>();

            SetState(StateActive);
        }

        protected override void UpdateActive()
        {
            base.UpdateActive();

            // Checks run at most every half second; timer starts at 0, so the first active frame
            // checks at once.
            if (Time.time > timer)
            {
                CheckSignPosts();
                timer = Time.time + 0.5f;
            }
        }

        private void CheckSignPosts()
        {
            // The first in-range sign post in array order wins and its message is shown; if none
            // is in range the panel is hidden.
            foreach (SignPost signPost in signPosts)
            {
                if (signPost.IsInRange)
                {
                    text.text = signPost.Message;
                    animator.SetBool("SignPost", true);
                    return;
                }
            }
            animator.SetBool("SignPost", false);
        }
    }
}
