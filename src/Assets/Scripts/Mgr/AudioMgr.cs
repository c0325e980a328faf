/*
 * Plays sound effects and background music through two AudioSources, each gated by a PlayerBase
 * flag: music_2 for effects, music_1 for music.
 */
using UnityEngine;

namespace AudioMgr
{
    /// <summary>
    /// 音频管理：背景音乐与音效
    /// </summary>
    public class AudioMgr : SimpleSingle<AudioMgr>
    {
        public AudioSource audio_bgMusic;

        public AudioSource Audio_effect;

        /// <summary>
        /// 播放音效
        /// </summary>
        public void PlayAudio(AudioClip audioClip)
        {
            // With music_2 off the effect is dropped, not queued.
            if (PlayerBase.Instance.music_2)
            {
                Audio_effect.PlayOneShot(audioClip);
            }
        }

        /// <summary>
        /// 播放背景音乐
        /// </summary>
        public void PlayAudioWithMusic(AudioClip audioClip)
        {
            // Clip and loop are set even with music off, so TipsMgr.OnClickMusic can later call
            // Play on this source and hear this track.
            audio_bgMusic.clip = audioClip;
            audio_bgMusic.loop = true;
            if (PlayerBase.Instance.music_1)
            {
                audio_bgMusic.Play();
            }
        }
    }
}
