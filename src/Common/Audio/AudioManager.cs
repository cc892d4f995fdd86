using System;
using System.Collections;
using System.Collections.Generic;
using Lanretor.Util;
using UnityEngine;

namespace Common.Audio
{
    /// <summary>
    /// Plays the music and the sound effects. One music track plays at a time (title, in-game,
    /// paused, dead or gachapon); the in-game ambience loops while a run is on (ToggleInGame).
    /// Music and effects can each be switched off; the switches and the volumes are kept in the
    /// save's local settings (RMLocalSettings), and in this object until a save is loaded. Fades
    /// and delays run in real time, so they also work while the game is paused.
    /// </summary>
    public class AudioManager : SingletonBehaviour<AudioManager>
    {
        [Serializable]
        public class SoundEffect
        {
            public AudioId id;
            public AudioClip clip;
        }

        public enum Track
        {
            None,
            Title,
            InGame,
            Paused,
            Dead,
            Gacha
        }

        // Created on this object when not set in the scene.
        public AudioSource musicSource;
        public AudioSource ambienceSource;
        public AudioSource sfxSource;
        public AudioSource longSfxSource;

        public AudioClip titleBGM;
        public AudioClip inGameBGM;
        public AudioClip pausedBGM;
        public AudioClip deadBGM;
        public AudioClip gachaBGM;
        public AudioClip inGameAmbience;
        public List<SoundEffect> soundEffects = new List<SoundEffect>();

        bool _bgmOn = true;
        bool _sfxOn = true;
        float _musicFade = 1f;
        float _inGameTime;
        Track _trackBeforeGacha = Track.None;
        Coroutine _musicRoutine;

        /// <summary>
        /// The music track that is playing (None before the first one).
        /// </summary>
        public Track CurrentTrack { get; private set; }

        public bool IsBGMOn
        {
            get
            {
                RMLocalSettings settings = Settings;
                return settings != null ? settings.bgmOn : _bgmOn;
            }
        }

        public bool IsSFXOn
        {
            get
            {
                RMLocalSettings settings = Settings;
                return settings != null ? settings.sfxOn : _sfxOn;
            }
        }

        #region Music

        public void PlayTitleBGM(float fadeTime = 0f)
        {
            PlayTrack(Track.Title, fadeTime, 0f, true);
        }

        /// <summary>
        /// fromStart false carries on from where the in-game track was left (after a pause or a
        /// photo), or leaves it playing if it still is. delay is in seconds before it starts.
        /// </summary>
        public void PlayInGameBGM(float fadeTime, bool fromStart = true, float delay = 0f)
        {
            if (!fromStart && CurrentTrack == Track.InGame)
            {
                return;
            }
            PlayTrack(Track.InGame, fadeTime, delay, fromStart);
        }

        public void PlayPausedBGM()
        {
            PlayTrack(Track.Paused, 0f, 0f, true);
        }

        public void PlayDeadBGM(float fadeTime)
        {
            PlayTrack(Track.Dead, fadeTime, 0f, true);
        }

        /// <summary>
        /// The gachapon machine's music while it runs; false returns to the track that played
        /// before it.
        /// </summary>
        public void SwitchGachaBGM(bool on)
        {
            if (on)
            {
                if (CurrentTrack != Track.Gacha)
                {
                    _trackBeforeGacha = CurrentTrack;
                    PlayTrack(Track.Gacha, 0f, 0f, true);
                }
            }
            else if (CurrentTrack == Track.Gacha)
            {
                PlayTrack(_trackBeforeGacha, 0f, 0f, _trackBeforeGacha != Track.InGame);
            }
        }

        /// <summary>
        /// The music switch of the settings screen.
        /// </summary>
        public void ToggleBGM(bool isOn)
        {
            _bgmOn = isOn;
            RMLocalSettings settings = Settings;
            if (settings != null)
            {
                settings.bgmOn = isOn;
            }
            ApplySettings();
        }

        #endregion

        #region Effects

        public void PlaySFX(AudioId id)
        {
            EnsureSources();
            AudioClip clip = ClipFor(id);
            if (IsSFXOn && clip != null)
            {
                sfxSource.PlayOneShot(clip, SfxVolume);
            }
        }

        /// <summary>
        /// An effect that lasts (a stinger, a drumroll, a cheer), on its own source; it replaces
        /// the long effect that was playing.
        /// </summary>
        public void PlayLongSFX(AudioId id, bool loop)
        {
            EnsureSources();
            longSfxSource.Stop();
            longSfxSource.clip = ClipFor(id);
            longSfxSource.loop = loop;
            if (IsSFXOn)
            {
                longSfxSource.Play();
            }
        }

        /// <summary>
        /// Turns the in-game ambience on when a run starts or resumes, and off for menus, photos
        /// and death.
        /// </summary>
        public void ToggleInGame(bool inGame)
        {
            EnsureSources();
            if (inGame)
            {
                if (!ambienceSource.isPlaying)
                {
                    ambienceSource.clip = inGameAmbience;
                    ambienceSource.loop = true;
                    ambienceSource.Play();
                }
            }
            else
            {
                ambienceSource.Stop();
            }
        }

        /// <summary>
        /// The effects switch of the settings screen; it also silences the ambience.
        /// </summary>
        public void ToggleSFX(bool isOn)
        {
            _sfxOn = isOn;
            RMLocalSettings settings = Settings;
            if (settings != null)
            {
                settings.sfxOn = isOn;
            }
            if (!isOn)
            {
                EnsureSources();
                longSfxSource.Stop();
            }
            ApplySettings();
        }

        #endregion

        /// <summary>
        /// The save's local settings, once a save is loaded.
        /// </summary>
        RMLocalSettings Settings
        {
            get
            {
                PlayerDataManager manager = SingletonBehaviour<PlayerDataManager>.Instance;
                if (manager == null || manager.SaveData == null)
                {
                    return null;
                }
                return manager.SaveData.LocalSettings;
            }
        }

        float MusicVolume
        {
            get
            {
                RMLocalSettings settings = Settings;
                return settings != null ? settings.bgmVolume : 1f;
            }
        }

        float SfxVolume
        {
            get
            {
                RMLocalSettings settings = Settings;
                return settings != null ? settings.sfxVolume : 1f;
            }
        }

        void Update()
        {
            // Every frame, so the switches follow the save as soon as it is loaded.
            ApplySettings();
        }

        void ApplySettings()
        {
            EnsureSources();
            musicSource.mute = !IsBGMOn;
            musicSource.volume = MusicVolume * _musicFade;
            bool sfxMuted = !IsSFXOn;
            sfxSource.mute = sfxMuted;
            longSfxSource.mute = sfxMuted;
            ambienceSource.mute = sfxMuted;
            sfxSource.volume = SfxVolume;
            longSfxSource.volume = SfxVolume;
            ambienceSource.volume = SfxVolume;
        }

        void PlayTrack(Track track, float fadeTime, float delay, bool fromStart)
        {
            EnsureSources();
            if (CurrentTrack == Track.InGame && track != Track.InGame)
            {
                // Remembered so that the in-game music can carry on after a pause.
                _inGameTime = musicSource.time;
            }

            if (_musicRoutine != null)
            {
                StopCoroutine(_musicRoutine);
                _musicRoutine = null;
            }

            CurrentTrack = track;
            musicSource.Stop();
            musicSource.clip = ClipFor(track);
            musicSource.loop = true;
            if (track == Track.None)
            {
                return;
            }

            float startTime = (track == Track.InGame && !fromStart) ? _inGameTime : 0f;
            if ((fadeTime > 0f || delay > 0f) && isActiveAndEnabled)
            {
                _musicFade = 0f;
                _musicRoutine = StartCoroutine(StartMusic(fadeTime, delay, startTime));
            }
            else
            {
                _musicFade = 1f;
                musicSource.Play();
                musicSource.time = startTime;
            }
            ApplySettings();
        }

        IEnumerator StartMusic(float fadeTime, float delay, float startTime)
        {
            if (delay > 0f)
            {
                yield return new WaitForSecondsRealtime(delay);
            }
            musicSource.Play();
            musicSource.time = startTime;

            float elapsed = 0f;
            while (elapsed < fadeTime)
            {
                _musicFade = elapsed / fadeTime;
                ApplySettings();
                yield return null;
                elapsed += Time.unscaledDeltaTime;
            }
            _musicFade = 1f;
            ApplySettings();
            _musicRoutine = null;
        }

        AudioClip ClipFor(Track track)
        {
            switch (track)
            {
                case Track.Title:
                    return titleBGM;
                case Track.InGame:
                    return inGameBGM;
                case Track.Paused:
                    return pausedBGM;
                case Track.Dead:
                    return deadBGM;
                case Track.Gacha:
                    return gachaBGM;
                default:
                    return null;
            }
        }

        AudioClip ClipFor(AudioId id)
        {
            if (soundEffects != null)
            {
                foreach (SoundEffect effect in soundEffects)
                {
                    if (effect != null && effect.id == id)
                    {
                        return effect.clip;
                    }
                }
            }
            return null;
        }

        void EnsureSources()
        {
            if (musicSource == null)
            {
                musicSource = gameObject.AddComponent<AudioSource>();
            }
            if (ambienceSource == null)
            {
                ambienceSource = gameObject.AddComponent<AudioSource>();
            }
            if (sfxSource == null)
            {
                sfxSource = gameObject.AddComponent<AudioSource>();
            }
            if (longSfxSource == null)
            {
                longSfxSource = gameObject.AddComponent<AudioSource>();
            }
        }
    }
}
