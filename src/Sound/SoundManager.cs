/*
 * Plays background music and sound effects through one lazily created component that persists
 * across scenes. Each sound effect ID gets its own AudioSource on that component on first use and
 * is kept in a static dictionary, so later calls replay it. Music uses a single source whose clip
 * is swapped, with loaded clips cached by music ID. Playback methods work on the singleton's
 * fields, and the last requested music ID is remembered so creating the instance or unmuting can
 * restart it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tordalio.Sound {
    public class SoundManager : MonoBehaviour {

        // static objects
        private static SoundManager _instance;

        // variables
        private bool _muted;

        // sources to hold music and sound
        private AudioSource _musicSource;
        /// <summary>
        /// Static, so the cached sources are shared by every instance; it is keyed by SFX_ codes,
        /// and because MUSIC_ IDs go in a separate dictionary, equal numbers in the two sets do not
        /// clash.
        /// </summary>
        private static Dictionary<int, AudioSource> _soundLibrary = new Dictionary<int, AudioSource>();
        /// <summary>
        /// Caches loaded clips by music ID; clips are swapped into the single music source rather
        /// than each getting its own source.
        /// </summary>
        private static Dictionary<int, AudioClip> _musicLibrary = new Dictionary<int, AudioClip>();

        public const int SFX_START_BUTTON = 0;
        public const int SFX_RUN = 1;
        public const int SFX_GRASS_RUSTLE = 2;
        public const int SFX_SPLASH = 3;
        public const int SFX_WENDINGO = 4;
        public const int SFX_SPARKLE = 5;
        public const int SFX_COLLECT = 6;
        public const int SFX_FLAP = 7;
        public const int SFX_FIRE = 8;
        public const int SFX_SWOOSH = 9;
        public const int SFX_RUN2 = 10;


        public const int MUSIC_LEVEL1 = 1;
        public const int MUSIC_LEVEL2 = 2;
        public const int MUSIC_LEVEL3 = 3;
        public const int MUSIC_END = 4;

        /// <summary>
        /// Starts at 0, which matches no MUSIC_ constant, so the first Instance access plays the
        /// default Level1 path, cached under key 0.
        /// </summary>
        private static int _currentMusic = 0;

        //static public:
        public static SoundManager Instance {
            get {
                if (_instance == null) {
                    GameObject go = new GameObject();
                    _instance = go.AddComponent<SoundManager>();
                    go.name = "(Singleton) " + typeof(SoundManager).ToString();

                    DontDestroyOnLoad(go);
                    // A new component starts unmuted, so the remembered music starts as soon as
                    // the singleton is first used, for example by a PlaySFX call.
                    if (!_instance.Muted)
                    {
                        _instance.PlayMusic(_currentMusic);
                    }
                }
                return _instance;
            }
        }
        public bool Muted {
            get {
                return _muted;
            }
            set {
                _muted = value;
                // Unmuting restarts the last requested music from the start rather than resuming
                // it; muting stops the source but keeps it and the caches.
                if (!_muted) {
                    PlayMusic(_currentMusic);
                } else {
                    StopMusic();
                }
            }
        }
        /// <summary>
        /// Works on the singleton's fields whichever instance it is called on, and remembers the ID
        /// so Muted can restart it later; while muted it only remembers the ID.
        /// </summary>
        public void PlayMusic(int musicID) {

            //stop current music clip
            if (_instance._musicSource != null && _instance._musicSource.isActiveAndEnabled) {
                _instance._musicSource.Stop();
            }
            // string representation
            string pathSoundName = "Audio/Level1";
            // MUSIC_END reuses the Level3 path but is cached under its own key; unknown IDs keep
            // the Level1 path.
            switch (musicID) {
                case MUSIC_LEVEL1: pathSoundName = "Audio/Level1"; break;
                case MUSIC_LEVEL2: pathSoundName = "Audio/Level2"; break;
                case MUSIC_LEVEL3: pathSoundName = "Audio/Level3"; break;
                case MUSIC_END: pathSoundName = "Audio/Level3"; break;
                default: break;
            }
            // This is recorded before the mute check, so a request made while muted still decides
            // what plays after unmuting.
            _currentMusic = musicID;
            if (_instance.Muted) {
                return;
            }
            //check if the music exists already
            if (_instance._musicSource == null) {
                Debug.Log("Create a music source");

                // Resources.Load returns null when no asset exists at the path, which leaves the
                // source with no clip.
                AudioClip musicClip = Resources.Load(pathSoundName) as AudioClip;

                // initalize music-source and variable in singleton-instance
                _instance._musicSource = _instance.gameObject.AddComponent<AudioSource>();
                _instance._musicSource.clip = musicClip;

                // add music-clip to library
                _musicLibrary.Add(musicID, musicClip);
            }

            if (!PlayMusicIfAvailable(musicID)) {
                //no music clip of this kind found
                AudioClip clip = Resources.Load(pathSoundName) as AudioClip;

                _instance._musicSource.clip = clip;
                // Dictionary.Add throws on an existing key; this branch runs only when
                // PlayMusicIfAvailable found no entry for musicID.
                _musicLibrary.Add(musicID, clip);
                _instance._musicSource.Play();
                _instance._musicSource.loop = true;
            }

            //start playing music-clip
            if (!_musicSource.isPlaying) {
                _instance._musicSource.Play();
                _instance._musicSource.loop = true;
            }
        }

        // play music already being stored if available
        private bool PlayMusicIfAvailable(int key) {
            // check if music already instantiated
            if (_musicLibrary.ContainsKey(key)) {
                AudioClip clip;
                _musicLibrary.TryGetValue(key, out clip);
                _instance._musicSource.clip = clip;
                _instance._musicSource.Play();
                return true;
            }
            return false;
        }

        public void PlaySFX(int sfxCode, float volume = 1.0f) {
            // return if muted
            if (_instance.Muted) {
                // While muted, nothing is loaded or cached, so the first unmuted call still
                // creates the source.
                return;
            }
            // check if sound is already available
            if (!PlayIfAvailable(sfxCode, volume) ) {
                // if not, instantiate the sound
                switch (sfxCode) {
                    //Button
                    case SFX_START_BUTTON:
                        AddSoundToLibrary(SFX_START_BUTTON, "Audio/GameStart", true, volume);
                        break;
                    // Player sounds
                    case SFX_RUN:
                        AddSoundToLibrary(SFX_RUN, "Audio/Footsteps", true, volume);
                        break;
                    case SFX_RUN2:
                        AddSoundToLibrary(SFX_RUN2, "Audio/Footsteps2", true, volume);
                        break;
                    // Environmental sounds:
                    case SFX_GRASS_RUSTLE:
                        AddSoundToLibrary(SFX_GRASS_RUSTLE, "Audio/Rustle", true, volume);
                        break;
                    case SFX_SPLASH:
                        AddSoundToLibrary(SFX_SPLASH, "Audio/Splash", true, volume);
                        break;
                    case SFX_WENDINGO:
                        AddSoundToLibrary(SFX_WENDINGO, "Audio/Wendingo", true, volume);
                        break;
                    case SFX_SPARKLE:
                        AddSoundToLibrary(SFX_SPARKLE, "Audio/Sparkle", true, volume);
                        break;
                    case SFX_COLLECT:
                        AddSoundToLibrary(SFX_COLLECT, "Audio/Conga", true, volume);
                        break;
                    case SFX_FLAP:
                        AddSoundToLibrary(SFX_FLAP, "Audio/Flap", true, volume);
                        break;
                    case SFX_FIRE:
                        AddSoundToLibrary(SFX_FIRE, "Audio/Fire", true, volume);
                        break;
                    case SFX_SWOOSH:
                        AddSoundToLibrary(SFX_SWOOSH, "Audio/Swoosh", true, volume);
                        break;

                    // Unknown codes load nothing and are not cached, so every call with one
                    // reaches this switch again.
                    default: break;

                }
            }
        }

        // Play sound if id is already in library
        private bool PlayIfAvailable(int key, float vol = 1.0f) {
            if (_soundLibrary.ContainsKey(key)) {
                AudioSource source;
                _soundLibrary.TryGetValue(key, out source);
                // A sound that is already playing is neither restarted nor given the new volume,
                // so repeat requests are ignored until it ends.
                if (source.isPlaying) {
                    return true;
                }
                source.volume = vol;
                source.Play();
                return true;
            }
            return false;
        }

        // add sound to library and play if specified
        private void AddSoundToLibrary(int key, string path, bool playOnLoad = true, float vol = 1.0f) {
            AudioClip clip = Resources.Load(path) as AudioClip;

            // Each key gets a separate AudioSource on the singleton object so that different
            // effects can overlap. Add would throw on a duplicate key, but PlaySFX reaches this
            // only after PlayIfAvailable found no entry.
            AudioSource source = _instance.gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            _soundLibrary.Add(key, source);

            if (playOnLoad) {
                source.volume = vol;
                source.Play();
            }
        }

        public void StopMusic() {
            // Only the singleton's source is checked; with no music source yet, stopping does
            // nothing.
            if (_instance._musicSource != null) {
                _musicSource.Stop();
            }
        }
    }
}
