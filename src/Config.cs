using System;
using UnityEngine;

namespace Data
{
    /// <summary>
    /// The player's sound settings, kept in PlayerPrefs (on by default) so they last between starts.
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// Called with the new value whenever the music is switched on or off.
        /// </summary>
        public static event Action<bool> musicToggleHandlers;

        public static bool SFXEnabled
        {
            get { return PlayerPrefs.GetInt("SFX_ENABLED", 1) == 1; }
            set { PlayerPrefs.SetInt("SFX_ENABLED", value ? 1 : 0); }
        }

        public static bool MusicEnabled
        {
            get { return PlayerPrefs.GetInt("MUSIC_ENABLED", 1) == 1; }
            set
            {
                PlayerPrefs.SetInt("MUSIC_ENABLED", value ? 1 : 0);
                if (musicToggleHandlers != null)
                    musicToggleHandlers(value);
            }
        }

        public static float MusicVolume
        {
            get { return 1f; }
        }
    }
}
