/*
 * Keeps only audio bookkeeping: the current background track name and the set of looping sound
 * keys. The on/off switches write to PlayerPrefs, and only PlaySound reads the sound switch.
 * Closing sounds also forgets every looping sound.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// 声音管理：背景音乐与音效的开关存于PlayerPrefs（"music"/"sound"为1表示关闭），
    /// 记录当前背景音乐和正在循环的音效。本机没有声音设备，播放本身不出声。
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        private static string currentBackgroundMusic = string.Empty;
        private static readonly HashSet<string> loopingSounds = new HashSet<string>();

        private static bool SoundOn
        {
            get { return PlayerPrefs.GetInt("sound") != 1; }
        }

        #region 背景音乐
        public static void PlayBackgroundMusic(string name, bool loop = true)
        {
            // A null name is stored as empty, the same value StopBackgroundMusic stores.
            currentBackgroundMusic = name ?? string.Empty;
        }

        public static void StopBackgroundMusic()
        {
            currentBackgroundMusic = string.Empty;
        }

        public static string GetCurrentBackgroundMusic()
        {
            return currentBackgroundMusic;
        }

        public static void OpenBackgroundMusic()
        {
            PlayerPrefs.SetInt("music", 0);
        }

        public static void CloseBackgroundMusic()
        {
            PlayerPrefs.SetInt("music", 1);
        }
        #endregion

        #region 音效
        //loop为-1时循环播放，直到以同样的name和id调用StopSound
        public static void PlaySound(string name, int loop = 1, string id = "", float delay = 0f)
        {
            if (!SoundOn || string.IsNullOrEmpty(name))
            {
                return;
            }
            if (loop < 0)
            {
                // The key joins name and id with '|', so "rain" with id "2" becomes "rain|2".
                // StopSound needs the same pair, and adding a key twice keeps a single entry.
                loopingSounds.Add(name + "|" + id);
            }
        }

        public static void StopSound(string name, float fadeTime = 0f, string id = "")
        {
            loopingSounds.Remove(name + "|" + id);
        }

        public static void OpenSounds()
        {
            PlayerPrefs.SetInt("sound", 0);
        }

        public static void CloseSounds()
        {
            PlayerPrefs.SetInt("sound", 1);
            loopingSounds.Clear();
        }
        #endregion
    }
}
