/*
 * Plays background music and sound effects through two AudioSources and applies the on/off sound
 * setting to both. Setup reads the saved setting, and Start then applies it to the sources.
 * LoadGameBGM picks a game track at random and loads its audio data. PlayGameBGM then plays that
 * track, and StopGameBGM stops it and releases it.
 */
using UnityEngine;

namespace GakeNeko
{
    using Belravio;

    public class SoundManager : Singleton<SoundManager>
    {
        private const float SoundVolumeON = 1.0f;

        private const float SoundVolumeOFF = 0.0f;

        public AudioSource bgmSource;

        public AudioSource seSource;

        public AudioClip[] gameBGM;

        public AudioClip mainBGM;

        public AudioClip commonButtonSE;

        public AudioClip gameStartSE;

        public AudioClip getCoinSE;

        public AudioClip speedUpSE;

        public AudioClip speedDownSE;

        public AudioClip bellSE;

        public AudioClip doubleJumpSE;

        public AudioClip tripleJumpSE;

        public AudioClip gameCompleteSE;

        public AudioClip gameOver1SE;

        public AudioClip gameOver2SE;

        public AudioClip rouletteButtonSE;

        public AudioClip rouletteOpen1SE;

        public AudioClip rouletteOpen2SE;

        public AudioClip fallSE;

        public AudioClip turnSE;

        public AudioClip balloonSE;

        public AudioClip goalSE;

        private AudioClip selectedGameBgm;

        public bool isSoundOn { get; private set; }

        override protected void Setup()
        {
            isSoundOn = PreferenceManager.LoadSoundOn();
        }

		void Start()
        {
            SetSoundVolume(isSoundOn);
        }

        /// <summary>
        /// Turning sound off sets both volumes to 0 rather than stopping playback, so the music
        /// keeps its position. The choice is not written back to preferences here.
        /// </summary>
        public void SetSoundVolume(bool isOn)
        {
            this.isSoundOn = isOn;

            float volume = isOn ? SoundVolumeON : SoundVolumeOFF;
            bgmSource.volume = volume;
            seSource.volume = volume;

        }

        private void LoadBGM(AudioClip clip)
        {
            clip.LoadAudioData();
        }

        private void UnloadBGM()
        {
            bgmSource.clip.UnloadAudioData();
        }

        public void PauseBGM()
        {
            bgmSource.Pause();
        }

        public void ResumeBGM()
        {
            bgmSource.Play();
        }

        private void PlayBGM(AudioClip clip)
        {
            // Requesting the clip that is already playing leaves it running instead of restarting
            // it from the beginning.
            if(clip == bgmSource.clip && bgmSource.isPlaying)return;

            bgmSource.Stop();

            bgmSource.clip = clip;
            bgmSource.Play();
        }

        public void PlayMainBGM()
        {
            PlayBGM(mainBGM);
        }

        public void LoadGameBGM()
        {
            // Random.Range with int arguments excludes the upper bound, so any index from 0 to
            // Length - 1 can be chosen. The array needs at least one clip.
            int rand = Random.Range(0, gameBGM.Length);
            selectedGameBgm = gameBGM[rand];
            selectedGameBgm.LoadAudioData();
        }

        public void PlayGameBGM()
        {
            PlayBGM(selectedGameBgm);
        }

        public void StopGameBGM()
        {
            // Does nothing when no game track is loaded, so calling it twice is harmless.
            if(selectedGameBgm != null)
            {
                bgmSource.Stop();
                selectedGameBgm.UnloadAudioData();
                selectedGameBgm = null;
            }
        }

        /* SE */

        public void PlaySE(AudioClip clip)
        {
            // PlayOneShot lets effects overlap on the one source, and StopSE cuts all of them off
            // together.
            seSource.PlayOneShot(clip);
        }

        public void LoadSE(AudioClip clip)
        {
            clip.LoadAudioData();
        }

        public void UnloadSE(AudioClip clip)
        {
            clip.UnloadAudioData();
        }

        public void StopSE()
        {
            seSource.Stop();
        }

        public void PlayButtonSE()
        {
            PlaySE(commonButtonSE);
        }

        public void PlayGameStartSE()
        {
            PlaySE(gameStartSE);
        }

        public void PlayCoinSE()
        {
            PlaySE(getCoinSE);
        }

        public void PlayFallSE()
        {
            PlaySE(gameOver1SE);
        }
    }
}
