/*
 * Sets the alpha of a UI Image on the same GameObject to show storm intensity, moving the level
 * each frame at one unit per second of elapsed time. ChangeStormIntensity slides the level to a
 * target and then settles in Steady. WhiteOut ramps it to 1, raises OnFullWhiteout, and falls back
 * to the level it started from. Awake fetches the Image that Update writes to.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tordalio.UI
{
    public class WhiteOutUI : MonoBehaviour
    {
        public enum StormMode
        {
            WhiteOut,
            Change,
            Steady,
        }

        public delegate void OnFullWhiteoutEvent();
        public event OnFullWhiteoutEvent OnFullWhiteout;

        public StormMode currentStormMode = StormMode.Steady;

        private Image image;
        private float whiteOutPercent = 0.5f;
        private float timer = 0.0f;
        private float dir = 1.0f;
        private float targetValue = 0.5f;

        private void Awake()
        {
            image = GetComponent<Image>();
        }

        void Update()
        {
            Color color = image.color;
            switch (currentStormMode)
            {
                // Steady leaves the alpha as last written, so before any change the Image keeps
                // its own alpha rather than 0.5.
                case StormMode.Steady:
                    break;
                case StormMode.Change:

                    if (targetValue > whiteOutPercent)
                    {
                        // For example, moving from 0.5 to 1.0 takes half a second.
                        whiteOutPercent += Time.deltaTime;
                        if (whiteOutPercent >= targetValue)
                        {
                            whiteOutPercent = targetValue;
                            currentStormMode = StormMode.Steady;
                        }
                    }
                    else
                    {
                        whiteOutPercent -= Time.deltaTime;
                        if (whiteOutPercent <= targetValue)
                        {
                            whiteOutPercent = targetValue;
                            currentStormMode = StormMode.Steady;
                        }
                    }
                    color.a = whiteOutPercent;
                    break;

                case StormMode.WhiteOut:
                    // From 0.3 this rises for 0.7 seconds to 1, then falls for 0.7 seconds back to
                    // 0.3.
                    whiteOutPercent += Time.deltaTime * dir;
                    if (whiteOutPercent >= 1.0f)
                    {
                        // Capped at full white, the level then heads back down at the same rate.
                        whiteOutPercent = 1.0f;
                        dir = -1.0f;
                        if (OnFullWhiteout != null)
                        {
                            OnFullWhiteout();
                        }
                    }
                    // The target equals the starting level, so this can only trip on the falling
                    // pass.
                    if(whiteOutPercent < targetValue)
                    {
                        whiteOutPercent = targetValue;
                        currentStormMode = StormMode.Steady;
                    }
                    color.a = whiteOutPercent;

                    break;
            }

            image.color = color;
        }

        public void WhiteOut()
        {
            dir = 1.0f;
            // The current level becomes the floor where the flash ends.
            targetValue = whiteOutPercent;
            currentStormMode = StormMode.WhiteOut;
        }

        public void ChangeStormIntensity(float percent)
        {
            // The percent is used directly as alpha, so 0 is clear and 1 is fully white.
            targetValue = percent;
            currentStormMode = StormMode.Change;
        }

        void OnDestroy()
        {
            // Clearing the event drops the references it holds to its listeners.
            OnFullWhiteout = null;
        }
    }
}
