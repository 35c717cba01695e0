using UnityEngine;
using Tordalio.Game;

namespace Tordalio.Display
{
    /// <summary>
    /// On the main camera: follows the player at an offset and looks at him, or at LookTarget while
    /// useLookTarget is set.
    /// </summary>
    public class YetiCam : MonoBehaviour
    {
        public Transform LookTarget;
        public Vector3 Offset = new Vector3(0.0f, 3.0f, -6.0f);

        public bool useLookTarget;
        public bool useScrambledOffset;

        private Vector3 scrambledOffset;
        private Transform player;

        private void Start()
        {
            player = FindObjectOfType<Player>().transform;
            scrambledOffset = Offset;
        }

        private void LateUpdate()
        {
            transform.position = player.position + (useScrambledOffset ? scrambledOffset : Offset);
            transform.LookAt(useLookTarget ? LookTarget.position : player.position);
        }

        public void ScrambleOffset()
        {
            // Same height as the normal offset, anywhere around the player within its distance.
            float range = Offset.magnitude;
            scrambledOffset = new Vector3(Random.Range(-range, range), Offset.y, Random.Range(-range, range));
        }
    }
}
