using UnityEngine;
using Tordalio.Example;
using Tordalio.Game;
using Tordalio.Sound;
using Xunit;
using Object = UnityEngine.Object;

// The engine's world, the game data and the sound manager are shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tordalio.Tests
{
    /// <summary>Loads the example's scenes and holds keys, as the host does.</summary>
    static class Play
    {
        public static Player Load(string scene, bool raven = false, bool wolf = false, int checkPoint = 0)
        {
            GameDataSingleton data = GameDataSingleton.Instance;
            data.RavenMaskCollected = raven;
            data.WolfMaskCollected = wolf;
            data.currentSceneCheckPointID = checkPoint;
            if (SoundManager.Instance.Muted)
                SoundManager.Instance.Muted = false;
            Engine.BuildScene = Scenes.Build;
            Engine.Begin(scene);
            return Find<Player>();
        }

        public static void Hold(int frames, params KeyCode[] keys)
        {
            for (int i = 0; i < frames; i++)
                Engine.RunFrame(keys);
        }

        public static T Find<T>() where T : Component => Object.FindObjectOfType<T>();

        public static float Energy(Player player) => (float)System.Math.Round(player.GetEnergyPercent() * player.TotalEnergy, 3);

        public static void Place(Player player, float x, float z) => player.transform.position = new Vector3(x, 0, z);

        /// <summary>The first source the sound manager adds is the music's.</summary>
        public static AudioSource Music => Find<AudioSource>();

        public static string DeathText() =>
            Find<Tordalio.UI.DeathScreenUI>().transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text;
    }
}
