/*
 * Thin wrapper over AudioController that plays music and sound effects by audio ID and exposes the
 * Music and Sound category volumes. Init restores saved volumes from PlayerPrefs and starts
 * background music, and each UI method plays a fixed effect ID.
 */
using UnityEngine;
using Melsatra;
using IXNETEC.Views;

namespace IXNETEC.Managers
{
    public class SoundManager : MonoBehaviour, System.IDisposable
    {
        /// <summary>
        /// Volumes default to 1 when nothing is saved under these keys. Music starts before the
        /// volumes are applied.
        /// </summary>
        public void Init()
        {
            var music_volume = PlayerPrefs.GetFloat("music_volume", 1f);
            var sound_volume = PlayerPrefs.GetFloat("sound_volume", 1f);

            PlayMusic ("background_music");
            MusicVolume = music_volume;
            SoundVolume = sound_volume;
        }

        public void PlayMusicPlaylist()
        {
            AudioController.PlayMusicPlaylist ();
        }

        public void PlayMusic(string audioID)
        {
            AudioController.PlayMusic (audioID);
        }

        public void StopMusic()
        {
            AudioController.StopMusic ();
        }

        public void Play(string audioID)
        {
            AudioController.Play (audioID);
        }

        public void Stop(string audioID)
        {
            AudioController.Stop (audioID);
        }

        public bool IsPlaying(string audioID)
        {
            return AudioController.IsPlaying(audioID);
        }

        /// <summary>
        /// Reads and writes the AudioController category named Sound; setting it does not save the
        /// value to PlayerPrefs.
        /// </summary>
        public float SoundVolume {
            get {
                return AudioController.GetCategoryVolume ("Sound");
            }
            set {
                AudioController.SetCategoryVolume ("Sound", value);
            }
        }

        public float MusicVolume {
            get {
                return AudioController.GetCategoryVolume ("Music");
			}
			set {
				AudioController.SetCategoryVolume ("Music", value);
			}
		}

        public void PlayButtonGeneral()
        {
            this.Play("sfx_ui_button_press_general");
        }

        public void PlayButtonNegative()
        {
            this.Play("sfx_ui_button_press_negative");
        }

        public void PlayButtonBuy()
        {
            this.Play("sfx_ui_button_press_buy");
        }

        public void PlayButtonSell()
        {
            this.Play("sfx_ui_button_press_sell");
        }

        public void PlayButtonGem()
        {
            this.Play("sfx_ui_button_press_gem");
        }

        public void PlayTapCoin()
        {
            // Unity's integer Random.Range excludes the upper bound, so this picks 1 to 9 and
            // formats it as two digits: 7 gives sfx_player_tap_earn_coin_07.
            var random = UnityEngine.Random.Range(1, 10);
            this.Play("sfx_player_tap_earn_coin_" + random.ToString("00"));
        }

        #region IDisposable implementation
        /// <summary>
        /// Standard dispose pattern: calls the private overload with true and suppresses
        /// finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {

            }
        }
        #endregion
    }
}
