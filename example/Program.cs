/*
 * Runs the game from console input. Main installs a scene-building hook, starts on Title and then
 * reads one line at a time. Run turns each line into clicks, sound toggles, held keys and a frame
 * count, then steps the engine that many frames. After every frame, Watch compares what the player
 * can see with the values stored in watched and adds each change to events. Print writes the
 * scene, the player, any Wendingo, the sound toggle, the sounds played and those events, then
 * empties both lists so the next print starts fresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Tordalio.Display;
using Tordalio.Game;
using Tordalio.Scene;
using Tordalio.UI;

namespace Tordalio.Example
{
    /// <summary>
    /// The host's frame loop: starts on Title, reads a line at a time (held key names and a frame
    /// count, or click, or toggle), runs the frames and prints what the game did.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Filled by the whiteout handler, the scene hook and Note; emptied by Print.
        /// </summary>
        static readonly List<string> events = new List<string>();
        /// <summary>
        /// Holds the last value seen for each label, so Note reports only changes.
        /// </summary>
        static readonly Dictionary<string, string> watched = new Dictionary<string, string>();

        public static void Main()
        {
            // Runs on every load: from Begin, and inside RunFrame when a level switch is pending.
            Engine.BuildScene = name =>
            {
                events.Add("scene loaded: " + name);
                // Cleared before building, so the first Watch after a load sets a fresh baseline
                // instead of reporting the old scene's values as changes.
                watched.Clear();
                Scenes.Build(name);
                // Title builds no WhiteOut, hence the null check.
                WhiteOutUI whiteOut = Object.FindObjectOfType<WhiteOutUI>();
                if (whiteOut != null)
                    whiteOut.OnFullWhiteout += () => events.Add("full whiteout");
            };
            Engine.Begin("Title");
            Print();
            string line;
            // Ends on a quit request or at the end of input. A line with an unknown word makes Run
            // return false, so nothing is printed for it.
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
                if (Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
                    Print();
            if (Engine.QuitRequested)
                Console.WriteLine("quit");
        }

        static bool Run(string[] words)
        {
            int frames = 1;
            // A trailing number is the frame count: "W D 10" holds W and D for 10 frames, and "5"
            // alone runs five frames with no keys. A count of 0 or less runs no frame but still
            // prints.
            if (words.Length > 0 && int.TryParse(words[^1], out int count))
            {
                frames = count;
                words = words[..^1];
            }
            var keys = new List<KeyCode>();
            foreach (string word in words)
            {
                if (word.Equals("click", StringComparison.OrdinalIgnoreCase))
                    Object.FindObjectOfType<TitleScene>()?.OnStartGameClick();
                else if (word.Equals("toggle", StringComparison.OrdinalIgnoreCase))
                {
                    // Flips the visible toggle and calls whatever the current scene put in
                    // Scenes.ToggleSound.
                    Toggle toggle = Object.FindObjectOfType<Toggle>();
                    toggle.isOn = !toggle.isOn;
                    Scenes.ToggleSound();
                }
                else if (Enum.TryParse(word, true, out KeyCode key) && Enum.IsDefined(key))
                    keys.Add(key);
                else
                {
                    Console.WriteLine($"unknown word '{word}': say key names ({string.Join(" ", Enum.GetNames<KeyCode>())})" +
                        " and a frame count, or click, or toggle");
                    // No frames run for this line, but a click or toggle earlier in the same line
                    // has already taken effect.
                    return false;
                }
            }
            // Stops early once a frame has asked to quit.
            for (int i = 0; i < frames && !Engine.QuitRequested; i++)
            {
                // The same keys are held in each frame. GetKeyDown compares with the previous
                // frame, so a key held for 10 frames is "down" only in the first, and not at all
                // if the last line also held it.
                Engine.RunFrame(keys.ToArray());
                Watch();
            }
            return true;
        }

        /// <summary>Notes each change of what the player can see.</summary>
        static void Watch()
        {
            // On Title there is no player and nothing is watched.
            Player player = Object.FindObjectOfType<Player>();
            if (player == null)
                return;
            Note("sign post", Panel<SignPostUI>("SignPost"));
            Note("death screen", Panel<DeathScreenUI>("Death"));
            Note("transition screen", Screen<TransitionScreenUI>().GetBool("SceneActive") ? "clear" : "fading out");
            Note("control", player.control ? "yours" : "taken");
            YetiCam cam = Camera.main.GetComponent<YetiCam>();
            // The totem look target wins over a scrambled offset.
            Note("camera", cam.useLookTarget ? "on the totem" : cam.useScrambledOffset ? "scrambled offset" : "follows");
            foreach (Feather feather in Object.FindObjectsOfType<Feather>())
                Note(feather.gameObject.name, feather.transform.localScale.x > 0 ? "there" : "hidden");
            foreach (CollectableMask mask in Object.FindObjectsOfType<CollectableMask>())
                Note(mask.gameObject.name, mask.collected ? "taken" : "there");
            Note("checkpoint", GameDataSingleton.Instance.currentSceneCheckPointID.ToString());
            foreach (Totem totem in Object.FindObjectsOfType<Totem>())
            {
                Note("daylight", totem.DayLight.intensity > 0 ? "on" : "off");
                Note("night light", totem.NightLight.activeSelf ? "on" : "off");
                // The eyes glow once the emission colour has a positive alpha.
                Note("totem eyes", totem.eyeMaterial.GetColor("_Emission").a > 0 ? "glowing" : "dark");
            }
        }

        /// <summary>A UI panel's animator is on its parent.</summary>
        static Animator Screen<T>() where T : Component
        {
            return Object.FindObjectOfType<T>().transform.parent.GetComponent<Animator>();
        }

        static string Panel<T>(string parameter) where T : Component
        {
            Transform panel = Object.FindObjectOfType<T>().transform;
            // Gives the panel's text while its animator bool is set, otherwise "hidden".
            return panel.parent.GetComponent<Animator>().GetBool(parameter)
                ? panel.Find("Text").GetComponent<Text>().text
                : "hidden";
        }

        /// <summary>The values right after a scene loads are the baseline, not events.</summary>
        static void Note(string label, string value)
        {
            // A label seen for the first time is only stored, not reported.
            if (watched.TryGetValue(label, out string before) && before != value)
                events.Add($"{label}: {value}");
            watched[label] = value;
        }

        static void Print()
        {
            string status = SceneManager.GetActiveScene().name;
            Player player = Object.FindObjectOfType<Player>();
            if (player != null)
                status += $" | player {player.transform.position} heading {player.transform.eulerAngles.y:F0}" +
                    $" | {player.currentPlayerForm} | energy {player.GetEnergyPercent() * player.TotalEnergy:F1}" +
                    $"/{player.TotalEnergy:F0} | camera {Camera.main.transform.position}";
            foreach (Wendingo wendingo in Object.FindObjectsOfType<Wendingo>())
                status += $" | wendingo {wendingo.transform.position}";
            status += " | sound toggle " + (Object.FindObjectOfType<Toggle>().isOn ? "on" : "off");
            Console.WriteLine(status);
            // Repeats are grouped: a clip played three times prints once with "(x3)".
            foreach (IGrouping<string, string> sound in Engine.SoundsPlayed.GroupBy(s => s))
                Console.WriteLine($"  sound: {sound.Key}" + (sound.Count() > 1 ? $" (x{sound.Count()})" : ""));
            foreach (string happened in events)
                Console.WriteLine("  " + happened);
            // Cleared here, so each print shows only what happened since the previous one.
            Engine.SoundsPlayed.Clear();
            events.Clear();
        }
    }
}
