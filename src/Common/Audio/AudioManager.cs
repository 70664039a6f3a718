/*
 * Plays named audio clips from asset bundles through a singleton component. LoadClips waits for
 * AssetBundleLoader to load a bundle, then registers each clip from AssetManager into a cache
 * keyed by name, and PlayOneShot and Play only find clips registered that way. One-shots share
 * mainSource, while Play adds a new AudioSource per call and tracks it by clip name so IsPlaying,
 * Stop and StopAll can reach it. Update periodically destroys tracked sources that have stopped.
 * Awake sets master mute and volume from PlayerPrefs, and Sound and Sounds supply clip names and
 * default volumes, grouped in banks for bulk loading.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using RSG;

using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Services;
using CYVANO.Common.Managers;
using CYVANO.Common.Loaders;
using CYVANO.Common.Types;

namespace CYVANO.Common.Audio
{
    [RequireComponent(typeof(AudioSource))]
    public class AudioManager : Singleton<AudioManager>
    {

        /// <summary>
        /// Seconds between Update's sweeps that destroy stopped tracked sources, so a stopped
        /// source can linger up to this long.
        /// </summary>
        public float clearTimeout = 1.0f;
        /// <summary>
        /// Shared source for every PlayOneShot call; one-shots are not tracked by name, so only
        /// StopAll, through this source, stops them.
        /// </summary>
        public AudioSource mainSource;

        /// <summary>
        /// Keyed by clip name alone, so the same name in two bundles maps to whichever clip was
        /// registered first.
        /// </summary>
        private Dictionary<string, AudioClip> clipDictionary = new Dictionary<string, AudioClip>();
        /// <summary>
        /// Holds at most one source per clip name; an entry stays after its source stops until
        /// ClearStoppedSources destroys and removes it.
        /// </summary>
        private Dictionary<string, AudioSource> playingSources = new Dictionary<string, AudioSource>();

        private AssetBundleLoader assetBundleLoader;
        private AssetManager assetManager;

        /// <summary>
        /// Seconds accumulated since the last sweep, not the frame's delta.
        /// </summary>
        private float deltaTime = 0.0f;

        private bool _masterMute = false;
        
        /// <summary>
        /// Muting stops all playback at once; unmuting restarts nothing, and while muted Play
        /// returns null and PlayOneShot does nothing.
        /// </summary>
        public bool masterMuted
        {
            get { return _masterMute; }
            set {
                if(_masterMute == value) {
                    return;
                }
                _masterMute = value;

                if(_masterMute) {
                    StopAll();                
                }
            }
        }

        private float _masterVolume = 1.0f;

        public float masterVolume
        {
            get { return _masterVolume; }
            set {
                if(_masterVolume == value) {
                    return;
                }
                float oldVolume = _masterVolume;
                // The stored value is floored at 0.01, so PlayOneShot and Play always scale by at
                // least that.
                _masterVolume = Mathf.Max(value, 0.01f);
                if(_masterVolume == 0) {
                    masterMuted = true;
                } else {
                    // Rescales tracked sources by the ratio of new to old volume so their relative
                    // levels hold: old 1.0 and new 0.5 give a multiple of 0.5, turning a source at
                    // 0.8 into 0.4. The ratio uses the unclamped value, and each result is floored
                    // at 0.01.
                    float multiple = value/Mathf.Max(oldVolume, 0.01f);
                    foreach(KeyValuePair<string, AudioSource> entry in playingSources) {
                        AudioSource source = entry.Value;
                        source.volume = Mathf.Max(source.volume * multiple, 0.01f);
                    }
                }
            }
        }

        public override void Awake()
        {
            base.Awake();
            // A missing USE_SOUND key counts as sound on and a missing GLOBAL_VOLUME key as full
            // volume; only a stored 1 enables sound, any other stored int mutes.
            masterMuted = !(PlayerPrefs.HasKey(Settings.USE_SOUND) ? PlayerPrefs.GetInt(Settings.USE_SOUND) == 1 : true);
            masterVolume = PlayerPrefs.HasKey(Settings.GLOBAL_VOLUME) ? PlayerPrefs.GetFloat(Settings.GLOBAL_VOLUME) : 1f;

            assetBundleLoader = AssetBundleLoader.instance;
            assetManager = AssetManager.instance;

            // Adds a listener only when the scene has none, so clips can be heard without creating
            // a second one.
            AudioListener[] listeners = FindObjectsOfType<AudioListener>();
            if(listeners.Length == 0) {
                gameObject.AddComponent<AudioListener>();
            }

            // RequireComponent normally supplies this source; the AddComponent branch covers a
            // null lookup.
            mainSource = gameObject.GetComponent<AudioSource>();
            if(mainSource == null) {
                mainSource = gameObject.AddComponent<AudioSource>();
            }
            mainSource.playOnAwake = false;
        }

        void Update() {
            deltaTime += Time.deltaTime;
            // The modulo keeps the overshoot for the next period: with clearTimeout 1.0, an
            // accumulated 1.02 leaves 0.02.
            if(deltaTime > clearTimeout) {
                deltaTime %= clearTimeout;
                ClearStoppedSources();
            }
        }

        public IPromise LoadClip(string bundleName, string clipName)
        {
            return LoadClips(bundleName, clipName);
        }

        /// <summary>
        /// The returned promise settles only after the bundle has loaded and every listed clip has
        /// gone through RegisterClip; a clip AssetManager returns as null is skipped here, and
        /// later lookups of it log an error.
        /// </summary>
        public IPromise LoadClips(string bundleName, params string[] clipNames)
        {
            return assetBundleLoader.LoadBundleByName(bundleName)
                .Then(() => {
                    foreach(string clipName in clipNames) {
                        RegisterClip(bundleName, clipName);
                    }
                    return Promise.Resolved();
                });
        }

        public AudioClip GetAudioClip(string clipName)
        {
            // A missing name is logged and yields null, which the callers here treat as a reason
            // to play nothing.
            bool exists = clipDictionary.ContainsKey(clipName);
            if(!exists) {
                DebugService.instance.LogError("AudioClip registered under \"" + clipName + "\" could not be found");
            }
            return exists ? clipDictionary[clipName] : null;
        }

        public void PlayOneShot(string clipName, float? volumeScale = null)
        {
            if(masterMuted) {
                return;
            }
            AudioClip clip = GetAudioClip(clipName);
            if(clip == null) {
                return;
            }
            // Without a scale the clip plays at masterVolume; a scale of 0.5 with masterVolume 0.8
            // plays it at 0.4.
            float usedVolumeScale = volumeScale.HasValue ? volumeScale.Value : 1;
            mainSource.PlayOneShot(clip, usedVolumeScale * masterVolume);
        }

        public AudioSource Play(string clipName, bool loop = false, float? volumeScale = null, ulong? delay = null)
        {
            if(masterMuted) {
                return null;
            }
            AudioClip clip = GetAudioClip(clipName);
            if(clip == null) {
                return null;
            }
            // Each call adds a new AudioSource component to this object, so plays of different
            // clips run side by side.
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.loop = loop;

            float usedVolumeScale = volumeScale.HasValue ? volumeScale.Value : 1;
            source.volume = usedVolumeScale * masterVolume;
            // A looping source of the same name would play on untracked, so it goes.
            if(playingSources.ContainsKey(clipName) && playingSources[clipName].loop) {
                Destroy(playingSources[clipName]);
            }
            // A previous non-looping source under this name only drops out of the map, so Stop and
            // IsPlaying then see just the new one.
            playingSources[clipName] = source;
            if (delay.HasValue) {
                // The ulong overload of AudioSource.Play takes its delay as a sample count, not
                // seconds.
                source.Play(delay.Value);
            } else {
                source.Play();
            }

            // Null is returned instead when muted or when the clip is not registered.
            return source;
        }

        public bool IsPlaying(string clipName)
        {
            // False for a name never played, already swept, or whose source has stopped.
            return playingSources.ContainsKey(clipName) && playingSources[clipName].isPlaying;
        }

        public void Stop(string clipName)
        {
            if(playingSources.ContainsKey(clipName)) {
                // The entry stays in the map until the next sweep destroys the stopped source.
                playingSources[clipName].Stop();
            }
        }

        public void StopAll(params string[] excluding)
        {
            // Awake's mute setting can call StopAll before mainSource is assigned, hence the null
            // check.
            if(mainSource != null) {
                mainSource.Stop();
            }
            foreach(KeyValuePair<string, AudioSource> entry in playingSources) {
                // Names in excluding keep playing; with no names every tracked source stops, and
                // entries are left for the sweep to remove.
                if(excluding.Length == 0 || Array.IndexOf(excluding, entry.Key) == -1) {
                    entry.Value.Stop();
                }
            }
        }

        public IPromise LoadSound(string bundleName, Sound sound)
        {
            return LoadClip(bundleName, sound.clipName);
        }

        public IPromise LoadSounds(string bundleName, Sound[] sounds)
        {
            List<string> clipNames = new List<string>();
            foreach (Sound sound in sounds) {
                clipNames.Add(sound.clipName);
            }
            return LoadClips(bundleName, clipNames.ToArray());
        }

        public IPromise LoadSoundBanks(string bundleName, params Sound[][] soundBanks)
        {
            List<string> clipNames = new List<string>();
            // Names repeated across banks cause no harm, since RegisterClip skips names already
            // cached.
            foreach(Sound[] soundBank in soundBanks) {
                foreach(Sound sound in soundBank) {
                    clipNames.Add(sound.clipName);
                }
            }
            return LoadClips(bundleName, clipNames.ToArray());
        }

        public AudioClip GetAudioClip(Sound sound)
        {
            return GetAudioClip(sound.clipName);
        }

        public void PlayOneShot(Sound sound, float? volumeScale = null)
        {
            // Without an explicit scale the Sound's own volume is used, so
            // BEACON_PULSING_ENERGY_LOOP plays at 0.2 times masterVolume.
            PlayOneShot(sound.clipName, volumeScale.HasValue ? volumeScale.Value : sound.volume);
        }

        public void Play(Sound sound, bool loop = false, float? volumeScale = null, ulong? delay = null)
        {
            // Looping comes only from the loop argument, never from Sound.type, and the created
            // source is not returned to the caller.
            Play(sound.clipName, loop, volumeScale.HasValue ? volumeScale.Value : sound.volume, delay);
        }

        public bool IsPlaying(Sound sound)
        {
            return IsPlaying(sound.clipName);
        }

        public void Stop(Sound sound)
        {
            Stop(sound.clipName);
        }

        public void StopAll(Sound[] excluding) {
            List<string> clipNames = new List<string>();
            foreach(Sound sound in excluding) {
                clipNames.Add(sound.clipName);
            }
            StopAll(clipNames.ToArray());
        }

        private void RegisterClip(string bundleName, string clipName)
        {
            // Only the first registration of a name is kept, and a null clip from AssetManager
            // leaves the name uncached so a later load tries it again.
            if(!clipDictionary.ContainsKey(clipName)) {
                AudioClip clip = assetManager.GetAudioClip(bundleName, clipName);
                if(clip != null) {
                    clipDictionary[clipName] = clip;
                }
            }
        }

        private void ClearStoppedSources()
        {
            if(playingSources.Count == 0) {
                return;
            }
            // Keys are collected and removed after the loop because removing from a Dictionary
            // while enumerating it throws; Destroy inside the loop leaves the dictionary
            // unchanged.
            List<string> stoppedClips = new List<string>();
            foreach(KeyValuePair<string, AudioSource> entry in playingSources) {
                // isPlaying is also false for a paused source, so a paused tracked source is
                // destroyed here too.
                if(!entry.Value.isPlaying) {
                    stoppedClips.Add(entry.Key);
                    Destroy(entry.Value);
                }
            }
            stoppedClips.ForEach((key) => {
                playingSources.Remove(key);
            });
        }
    }

    /// <summary>
    /// Being serializable, it can appear as an inspector field; type defaults to ONE_SHOT and
    /// volume to 1.0, the scale the Sound overloads use when none is given.
    /// </summary>
    [System.Serializable]
    public class Sound {
        public string clipName;
        public float volume;
        public SoundType type;
        public Sound(string clipName, SoundType type = SoundType.ONE_SHOT, float volume = 1.0f) {
            this.clipName = clipName;
            this.type = type;
            this.volume = volume;
        }
    }

    /// <summary>
    /// Each clipName must match the clip's asset name in its bundle, since RegisterClip looks clips
    /// up by that string and Play finds them by it.
    /// </summary>
    public sealed class Sounds {

        public static readonly Sound ATTACHMENT_CRAFTED = new Sound("Attachment_crafted", SoundType.ONE_SHOT);
        public static readonly Sound ATTACHMENT_EQUIPED = new Sound("Attachment_equiped", SoundType.ONE_SHOT);
        public static readonly Sound ATTACHMENT_UNEQUIPPED = new Sound("Attachment_unequipped", SoundType.ONE_SHOT);
        /// <summary>
        /// Static initializers run in declaration order, so each bank must come after the sounds it
        /// lists or it would hold nulls.
        /// </summary>
        public static readonly Sound[] BANK_ARMOR = { ATTACHMENT_CRAFTED, ATTACHMENT_EQUIPED, ATTACHMENT_UNEQUIPPED };

        public static readonly Sound BATTLE_LOSE = new Sound("Battle_lose", SoundType.ONE_SHOT);
        public static readonly Sound BATTLE_WIN = new Sound("Battle_win", SoundType.ONE_SHOT);
        public static readonly Sound TARGET_DIE = new Sound("Target_die", SoundType.ONE_SHOT);
        public static readonly Sound TARGET_HIT = new Sound("Target_hit", SoundType.ONE_SHOT);
        public static readonly Sound WEAPON_CHARGE = new Sound("Weapon_charge", SoundType.ONE_SHOT);
        public static readonly Sound WEAPON_CHARGE_LOOP1 = new Sound("Weapon_charge_loop1", SoundType.LOOP);
        public static readonly Sound WEAPON_CHARGE_LOOP2 = new Sound("Weapon_charge_loop2", SoundType.LOOP);
        public static readonly Sound WEAPON_OVERCHARGE = new Sound("Weapon_overcharge", SoundType.ONE_SHOT);
        public static readonly Sound WEAPON_RELEASE_CRIT = new Sound("Weapon_release_crit", SoundType.ONE_SHOT);
        public static readonly Sound WEAPON_RELEASE_HIGH = new Sound("Weapon_release_high", SoundType.ONE_SHOT);
        public static readonly Sound WEAPON_RELEASE_LOW = new Sound("Weapon_release_low", SoundType.ONE_SHOT);
        public static readonly Sound WEAPON_RELEASE_MED = new Sound("Weapon_release_med", SoundType.ONE_SHOT);
        public static readonly Sound[] BANK_BATTLE = { BATTLE_LOSE, BATTLE_WIN, TARGET_DIE, TARGET_HIT, WEAPON_CHARGE, WEAPON_CHARGE_LOOP1, WEAPON_CHARGE_LOOP2, WEAPON_OVERCHARGE, WEAPON_RELEASE_CRIT, WEAPON_RELEASE_HIGH, WEAPON_RELEASE_LOW, WEAPON_RELEASE_MED };

        public static readonly Sound BEACON_CHARGE_DISCHARGE = new Sound("Beacon_charge_discharge", SoundType.ONE_SHOT);
        public static readonly Sound BEACON_CHARGE_DOWN = new Sound("Beacon_charge_down", SoundType.ONE_SHOT);
        public static readonly Sound BEACON_CHARGE_UP = new Sound("Beacon_charge_up", SoundType.ONE_SHOT);
        public static readonly Sound BEACON_IDLE = new Sound("Beacon_idle", SoundType.LOOP);
        public static readonly Sound BEACON_PULSING_ENERGY_LOOP = new Sound("Beacon_pulsing_energy_loop", SoundType.LOOP, 0.2f);
        public static readonly Sound[] BANK_BEACON = { BEACON_CHARGE_DISCHARGE, BEACON_CHARGE_DOWN, BEACON_CHARGE_UP, BEACON_IDLE, BEACON_PULSING_ENERGY_LOOP };

        public static readonly Sound DIALOG_NOTICE = new Sound("Dialog_notice", SoundType.ONE_SHOT);
        public static readonly Sound[] BANK_BOOTCAMP = { DIALOG_NOTICE };

        public static readonly Sound BTN_CHANGE = new Sound("Btn_change", SoundType.ONE_SHOT);
        public static readonly Sound BTN_DEFAULT = new Sound("Btn_default", SoundType.ONE_SHOT);
        public static readonly Sound BTN_SECONDARY = new Sound("Btn_secondary", SoundType.ONE_SHOT);
        public static readonly Sound ERROR = new Sound("Error", SoundType.ONE_SHOT);
        public static readonly Sound LOGIN_SUCCESS = new Sound("Login_success", SoundType.ONE_SHOT);
        public static readonly Sound MENU_IN = new Sound("Menu_in", SoundType.ONE_SHOT);
        public static readonly Sound MENU_OUT = new Sound("Menu_out", SoundType.ONE_SHOT);
        public static readonly Sound[] BANK_INTERFACE = { BTN_CHANGE, BTN_DEFAULT, BTN_SECONDARY, ERROR, LOGIN_SUCCESS, MENU_IN, MENU_OUT };

        public static readonly Sound ITEM_CANNOT_USE = new Sound("Item_cannot_use", SoundType.ONE_SHOT);
        public static readonly Sound ITEM_CONSUME_BATTERYPACK = new Sound("Item_consume_batterypack", SoundType.ONE_SHOT);
        public static readonly Sound[] BANK_ITEMS = { ITEM_CANNOT_USE, ITEM_CONSUME_BATTERYPACK };

        public static readonly Sound MAP_BADGE_CLICK = new Sound("Map_badge_click", SoundType.ONE_SHOT);
        public static readonly Sound MAP_BADGE_TRANSITION_IN = new Sound("Map_badge_transition_in", SoundType.ONE_SHOT);
        public static readonly Sound MAP_BADGE_TRANSITION_OUT = new Sound("Map_badge_transition_out", SoundType.ONE_SHOT);
        public static readonly Sound MAP_BEACON_CLICK = new Sound("Map_beacon_click", SoundType.ONE_SHOT);
        public static readonly Sound[] BANK_MAP = { MAP_BADGE_CLICK, MAP_BADGE_TRANSITION_IN, MAP_BADGE_TRANSITION_OUT, MAP_BEACON_CLICK };

        public static readonly Sound STORE_BUY = new Sound("Store_buy", SoundType.ONE_SHOT);
        public static readonly Sound STORE_ITEM_UNLOCKED = new Sound("Store_item_unlocked", SoundType.ONE_SHOT);
        public static readonly Sound STORE_SELL = new Sound("Store_sell", SoundType.ONE_SHOT);
        public static readonly Sound[] BANK_STORE = { STORE_BUY, STORE_ITEM_UNLOCKED, STORE_SELL };

        /// <summary>
        /// Lists all 37 sounds once, the union of the eight banks above; passing it to LoadSounds
        /// requests every clip from a single bundle name.
        /// </summary>
        public static readonly Sound[] BANK_ALL = {
            ATTACHMENT_CRAFTED, ATTACHMENT_EQUIPED, ATTACHMENT_UNEQUIPPED,
            BATTLE_LOSE, BATTLE_WIN, TARGET_DIE, TARGET_HIT, WEAPON_CHARGE, WEAPON_CHARGE_LOOP1, WEAPON_CHARGE_LOOP2, WEAPON_OVERCHARGE, WEAPON_RELEASE_CRIT, WEAPON_RELEASE_HIGH, WEAPON_RELEASE_LOW, WEAPON_RELEASE_MED,
            BEACON_CHARGE_DISCHARGE, BEACON_CHARGE_DOWN, BEACON_CHARGE_UP, BEACON_IDLE, BEACON_PULSING_ENERGY_LOOP,
            DIALOG_NOTICE,
            BTN_CHANGE, BTN_DEFAULT, BTN_SECONDARY, ERROR, LOGIN_SUCCESS, MENU_IN, MENU_OUT,
            ITEM_CANNOT_USE, ITEM_CONSUME_BATTERYPACK,
            MAP_BADGE_CLICK, MAP_BADGE_TRANSITION_IN, MAP_BADGE_TRANSITION_OUT, MAP_BEACON_CLICK,
            STORE_BUY, STORE_ITEM_UNLOCKED, STORE_SELL
        };
    }
}
