/*
 * Plays the current theme's completion or error WAV file when the Sounds preference is on. Each
 * sound can be played either blocking until playback ends or in the background.
 */
using System.Media;

namespace OneZip.Classes
{
    public static class Sounds
    {
        public static void Complete()
        {
            if (!Preferences.Sounds)
            {
                return;
            }

            // PlaySync blocks the calling thread until the sound ends.
            new SoundPlayer(ThemeHelper.CompleteSound).PlaySync();
        }

        public static void CompleteAsync()
        {
            if (!Preferences.Sounds)
            {
                return;
            }

            var player = new SoundPlayer(ThemeHelper.CompleteSound);
            player.LoadAsync();
            // Play returns without waiting for the sound to finish, unlike PlaySync.
            player.Play();
        }

        public static void Error()
        {
            if (!Preferences.Sounds)
            {
                return;
            }

            new SoundPlayer(ThemeHelper.ErrorSound).PlaySync();
        }

        public static void ErrorAsync()
        {
            if (!Preferences.Sounds)
            {
                return;
            }

            var player = new SoundPlayer(ThemeHelper.ErrorSound);
            player.LoadAsync();
            player.Play();
        }
    }
}
