/*
 * Plays game sounds through two sources. One is reserved for the wheel spin clip so it can be
 * started and stopped on its own; the other fires short effects with PlayOneShot so several can
 * overlap. PlayMusic maps each listed GameUtil.Music value to one clip, and values missing from
 * the switch play nothing. Mute switches both sources together.
 */
using UnityEngine;
using GameUtil;

namespace SC1
{
    public class AudioManager_SC : MonoBehaviour
    {
        public AudioSource wheelSpinSound;
        
        [Space]
        public AudioClip wheel1Clip;

        [Space]
        public AudioClip chipClip;
        public AudioClip lastChanceClip;
        public AudioClip winClip;
        public AudioClip undoClip;
        public AudioClip buttonClip;
        public AudioClip coinClip;
        public AudioClip noMoreBetClip;
        public AudioClip placeYourBet;

        [Space]
        public AudioSource effectsAudioSource;

        public void StartWheelSpin()
        {
            wheelSpinSound.clip = wheel1Clip;
            wheelSpinSound.Play();
        }

        public void StopWheelSpin()
        {
            wheelSpinSound.Stop();
        }

        /// <summary>
        /// WHEEL_SPIN here plays the spin clip as a one-shot on the effects source, so
        /// StopWheelSpin does not stop it.
        /// </summary>
        public void PlayMusic(GameUtil.Music music)
        {
            switch (music)
            {
                case GameUtil.Music.BUTTON:
                    effectsAudioSource.PlayOneShot(buttonClip);
                    break;
                case GameUtil.Music.CHIPS:
                    effectsAudioSource.PlayOneShot(chipClip);
                    break;
                case GameUtil.Music.UNDO:
                    effectsAudioSource.PlayOneShot(undoClip);
                    break;
                case GameUtil.Music.WHEEL_SPIN:
                    effectsAudioSource.PlayOneShot(wheel1Clip);
                    break;
                case GameUtil.Music.FINAL_CHANCE:
                    effectsAudioSource.PlayOneShot(lastChanceClip);
                    break;
                case GameUtil.Music.WIN:
                    effectsAudioSource.PlayOneShot(winClip);
                    break;
                case GameUtil.Music.COIN_ANIMATION:
                    effectsAudioSource.PlayOneShot(coinClip);
                    break;
                case GameUtil.Music.NO_MORE_BET:
                    effectsAudioSource.PlayOneShot(noMoreBetClip);
                    break;
                case GameUtil.Music.PLACE_BETS:
                    effectsAudioSource.PlayOneShot(placeYourBet);
                    break;
            }
        }

        /// <summary>
        /// soundOn false mutes both sources. Either way the spin sound is stopped, so a spin that
        /// was playing stays silent after unmuting until StartWheelSpin runs again.
        /// </summary>
        public void Mute(bool soundOn)
        {
            effectsAudioSource.mute = !soundOn;
            wheelSpinSound.mute = !soundOn;
            wheelSpinSound.Stop();
        }
    }
}
