/*
 * Builds each scene's objects in code when the engine loads a scene by name. Level lays down the
 * parts every level shares in a fixed order: ground, player, camera, then the level's own objects,
 * then the UI and the sound toggle. Box gives each object a collider with its pivot at the bottom,
 * and the small helpers attach the game scripts to Box results and set their fields. Each case
 * stores the scene script's ToggleSound in the static field for the host to call.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Tordalio.Display;
using Tordalio.Game;
using Tordalio.Scene;
using Tordalio.UI;

namespace Tordalio.Example
{
    /// <summary>
    /// The host's part of the scenes: builds in code what the engine would load from a scene file.
    /// Every level is a long snowfield; the player starts at the origin facing +z and meets the
    /// level's objects in turn as he walks on. Objects stand with their pivot at the bottom.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// The ground's layer; the player's terrainCollisionMask is 1 &lt;&lt; 8 = 256, which
        /// selects only this layer.
        /// </summary>
        public const int TerrainLayer = 8;

        /// <summary>What the scene's sound toggle calls when it is flipped.</summary>
        public static Action ToggleSound;

        /// <summary>
        /// A name with no case builds nothing.
        /// </summary>
        public static void Build(string name)
        {
            switch (name)
            {
                case "Title":
                    // Title has only the toggle and the TitleScene, with no player, camera or UI.
                    SoundToggle();
                    ToggleSound = New("Title").AddComponent<TitleScene>().ToggleSound;
                    break;
                case "GameScene":
                    // Before the player, whose Awake moves him to the checkpoint.
                    Tree(1, 20);
                    Level(() =>
                    {
                        // A 3×2×2 trigger at z 4, the first thing met on the way.
                        Box("SignPost", 0, 0, 4, 3, 2, 2).AddComponent<SignPost>().Message =
                            "A raven mask lies ahead. Press 2 to fly, Space to flap.";
                        Mask(CollectableMask.MaskType.Raven, 8);
                        Feather(Tordalio.Game.Feather.FeatherType.EnergyReplenisher, 14, 10);
                        Tuft(26);
                        // Five units to the right of the path, level with the grass tuft at z 26.
                        Box("Wendingo", 5, 0, 26, 1, 2, 1).AddComponent<Wendingo>();
                        // A trigger 200 wide spanning z 34 to 38, so the way crosses it.
                        Box("Water", 0, 0, 36, 200, 0.5f, 4).AddComponent<Water>();
                        // At z 44, after the water.
                        Switch(44, "GameScene2");
                    });
                    ToggleSound = New("GameScene").AddComponent<GameScene>().ToggleSound;
                    break;
                case "GameScene2":
                    Level(() =>
                    {
                        Mask(CollectableMask.MaskType.Wolf, 6);
                        Feather(Tordalio.Game.Feather.FeatherType.EnergyTotalIncreaser, 12, 5);
                        // Along the right side of the way.
                        Box("BlizzardBoundary", 9, 0, 20, 2, 4, 60).AddComponent<BlizzardBoundaries>();
                        Switch(24, "GameScene3");
                    });
                    ToggleSound = New("GameScene2").AddComponent<GameScene2>().ToggleSound;
                    break;
                case "GameScene3":
                    Level(() =>
                    {
                        // GameScene3's script sits on the blizzard trigger, which spans z 4 to 12;
                        // it is set inside Level, so before the UI is built.
                        ToggleSound = Box("Blizzard", 0, 0, 8, 200, 4, 8).AddComponent<GameScene3>().ToggleSound;
                        // Needs Camera.main, which exists because Level creates the camera before
                        // running objects.
                        Totem();
                    });
                    break;
            }
        }

        /// <summary>Ground, player, camera, the level's objects, then the UI that looks them up.</summary>
        static void Level(Action objects)
        {
            // Not a trigger, so it is a solid collider. Its collider centre sits at half its
            // height above y -1, so it spans y -1 to 0 and the player stands on top at 0. It
            // reaches from z -300 to 300.
            GameObject ground = Box("Ground", 0, -1, 250, 200, 1, 600, false);
            ground.layer = TerrainLayer;

            GameObject player = New("Player");
            // The name "Player" matters too: Wendingo checks the object's name, not its tag.
            player.tag = "Player";
            player.AddComponent<CharacterController>();
            foreach (string form in new[] { "Human", "Raven", "Wolf" })
                New(form, player.transform).AddComponent<Animator>();
            New("ChangeEffect", player.transform).AddComponent<ParticleSystem>();
            // Added after the controller and the children: on an active object, AddComponent runs
            // Awake at once, so anything Awake reads must already exist.
            player.AddComponent<Player>().terrainCollisionMask = 1 << TerrainLayer;

            GameObject camera = New("Main Camera");
            // Camera.main finds the camera by this tag.
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<YetiCam>();

            objects();

            // Panel returns the child; Program reads the animator on the parent and the text from
            // the child named "Text".
            Panel("DeathScreen").AddComponent<DeathScreenUI>();
            Panel("SignPostPanel").AddComponent<SignPostUI>();
            Panel("TransitionScreen").AddComponent<TransitionScreenUI>();
            Image bar = New("EnergyBar").AddComponent<Image>();
            bar.rectTransform.sizeDelta = new Vector2(200, 20);
            bar.gameObject.AddComponent<EnergyBarUI>();
            GameObject whiteOut = New("WhiteOut");
            // Starts fully transparent.
            whiteOut.AddComponent<Image>().color = new Color(1, 1, 1, 0);
            whiteOut.AddComponent<WhiteOutUI>();
            SoundToggle();
        }

        static void SoundToggle()
        {
            New("SoundToggle").AddComponent<Toggle>();
        }

        static void Tree(int id, float z)
        {
            GameObject tree = Box("CheckPointTree", 0, 0, z, 2, 3, 2);
            New("ParticleSystem", tree.transform).AddComponent<ParticleSystem>();
            Transform respawn = New("RespawnPosition", tree.transform).transform;
            // Set in world space, because children here do not follow their parent; 2 units past
            // the tree.
            respawn.position = new Vector3(0, 0, z + 2);
            CheckPointTree checkPoint = tree.AddComponent<CheckPointTree>();
            checkPoint.CheckPointID = id;
            checkPoint.respawnPosition = respawn;
        }

        static void Mask(CollectableMask.MaskType type, float z)
        {
            // Named after the type, for example "RavenMask", and floats half a unit up.
            GameObject mask = Box(type + "Mask", 0, 0.5f, z, 1, 1, 1);
            New("Mask", mask.transform);
            New("Particle System", mask.transform).AddComponent<ParticleSystem>();
            // Its fields are set before Awake, as a scene file does: Awake waits while it is inactive.
            mask.SetActive(false);
            CollectableMask collectable = mask.AddComponent<CollectableMask>();
            collectable.maskType = type;
            collectable.SpinSpeed = 90;
            mask.SetActive(true);
        }

        static void Feather(Tordalio.Game.Feather.FeatherType type, float z, float energy)
        {
            // Named after its type; it hovers 1 unit up.
            Feather feather = Box(type.ToString(), 0, 1, z, 1, 1, 1).AddComponent<Feather>();
            feather.featherType = type;
            feather.EnergyPoints = energy;
            feather.SpinSpeed = 90;
            feather.FloatMagnitude = 0.25f;
        }

        static void Tuft(float z)
        {
            GameObject tuft = Box("GrassTuft", 0, 0, z, 4, 1, 1);
            tuft.AddComponent<Animator>();
            New("SoundEffect", tuft.transform).AddComponent<ParticleSystem>();
            tuft.AddComponent<GrassTuft>();
        }

        static void Switch(float z, string scene)
        {
            // 200 wide, so it cannot be walked around.
            Box("LevelSwitch", 0, 0, z, 200, 4, 1).AddComponent<LevelSwitchScript>().SceneToSwitchTo = scene;
        }

        static void Totem()
        {
            GameObject totem = Box("Totem", 0, 0, 20, 4, 4, 4);
            Totem script = totem.AddComponent<Totem>();
            script.CinematicPos = New("CinematicPos", totem.transform).transform;
            // One unit in front of the totem, which stands at z 20.
            script.CinematicPos.position = new Vector3(0, 0, 19);
            script.DayLight = New("DayLight", totem.transform).AddComponent<Light>();
            // NightLight, NightPoint and effect start inactive; Program reports
            // NightLight.activeSelf as the night light.
            script.NightLight = Hidden("NightLight", totem.transform);
            script.NightLight.AddComponent<Light>();
            script.NightPoint = Hidden("NightPoint", totem.transform);
            script.effect = Hidden("Effect", totem.transform);
            script.effect.AddComponent<ParticleSystem>();
            // No emission colour is set, so it reads back with zero alpha and the eyes first count
            // as dark.
            script.eyeMaterial = new Material();
            script.newColour = new Color(1, 0.3f, 0, 1);
            Camera.main.GetComponent<YetiCam>().LookTarget = totem.transform;
        }

        /// <summary>A UI panel: its parent holds the animator, its child the text.</summary>
        static GameObject Panel(string name)
        {
            // The parent is named after the panel plus "Animator", for example
            // "DeathScreenAnimator".
            GameObject screen = New(name + "Animator");
            screen.AddComponent<Animator>();
            GameObject panel = New(name, screen.transform);
            New("Text", panel.transform).AddComponent<Text>();
            return panel;
        }

        static GameObject Box(string name, float x, float y, float z, float width, float height, float depth,
            bool trigger = true)
        {
            GameObject box = New(name);
            box.transform.position = new Vector3(x, y, z);
            BoxCollider collider = box.AddComponent<BoxCollider>();
            // Centring at half the height puts the pivot at the bottom: a 2-high box at y 0 covers
            // y 0 to 2.
            collider.center = new Vector3(0, height / 2, 0);
            collider.size = new Vector3(width, height, depth);
            // Only the ground passes false; the engine fires trigger messages only for trigger
            // boxes touching a CharacterController.
            collider.isTrigger = trigger;
            return box;
        }

        static GameObject Hidden(string name, Transform parent)
        {
            GameObject hidden = New(name, parent);
            // Scripts added while it is inactive get their Awake when it is activated.
            hidden.SetActive(false);
            return hidden;
        }

        static GameObject New(string name, Transform parent = null)
        {
            var gameObject = new GameObject(name);
            gameObject.transform.parent = parent;
            return gameObject;
        }
    }
}
