/*
 * Scales a UI bar's width each frame by the player's GetEnergyPercent, taking the width at Awake
 * as full; a 200-wide bar at 0.25 becomes 50 wide.
 */
using UnityEngine;
using Tordalio.Game;
using UnityEngine.UI;

namespace Tordalio.UI
{
    public class EnergyBarUI : MonoBehaviour
    {
        private Player playerRef;
        private float startWidth;
        private UnityEngine.UI.Image image;
        private Vector2 sizeDelta;

        void Awake()
        {
            playerRef = FindObjectOfType<Player>();
            image = GetComponent<UnityEngine.UI.Image>();
            startWidth = image.rectTransform.sizeDelta.x;
            sizeDelta = image.rectTransform.sizeDelta;
        }

        void Update()
        {
            sizeDelta.x = startWidth * playerRef.GetEnergyPercent();
            image.rectTransform.sizeDelta = sizeDelta;
        }
    }
}
