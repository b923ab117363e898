/*
 * Plays one notification sound at a time through NAudio, reached only by reflection, so no
 * compile-time NAudio reference is used. Instance is a lazily created singleton. PlaySound
 * resolves the file, then on the client UI thread stops and disposes any current player and reader
 * before creating new ones, so a new sound cuts off the previous one. StopSound releases the same
 * objects.
 */
using System;
using System.Reflection;
using VideoOS.Platform;
using BellaLix.MIPPlugin.SmartRC.Properties;

namespace BellaLix.MIPPlugin.SmartRC.Background
{
    public class CustomAudioPlayer
    {
        static CustomAudioPlayer _instance;

        object _SoundPlayer;
        object _SoundReader;

        private CustomAudioPlayer() {}

        public static CustomAudioPlayer Instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = new CustomAudioPlayer();
                }
                return _instance;
            }
        }
        
        public void StopSound()
        {
            StopPlayer();
        }

        public void PlaySound(string soundFile)
        {
            // soundFile must not be null. An empty string falls back to the saved
            // NotificationSound setting. If that is empty too, the Windows notify.wav path is
            // saved to settings and used from then on.
            if (soundFile.Equals(string.Empty))
            {
                soundFile = Settings.Default.NotificationSound;
                if (soundFile.Equals(string.Empty))
                {
                    Settings.Default.NotificationSound = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + @"\Media\notify.wav";
                    Settings.Default.Save();
                    soundFile = Settings.Default.NotificationSound;
                }
            }

            VideoOS.Platform.Client.ClientControl.Instance.CallOnUiThread(() =>
            {
                StopPlayer();
                _SoundReader = CreateSoundReader(soundFile);
                _SoundPlayer = CreatePlayerAndPlay();
            });
        }

        private object CreateSoundReader(string soundfile)
        {
            // throwOnError true makes a missing NAudio assembly or type throw here instead of
            // yielding null.
            var sound = Activator.CreateInstance(Type.GetType(@"NAudio.Wave.AudioFileReader, NAudio", true), new object[] { soundfile });
            return sound;
        }

        private object CreatePlayerAndPlay()
        {
            object sound = null;

            try
            {
                // Looks for WaveOutEvent in NAudio.WinMM first and falls back to the NAudio
                // assembly.
                sound = Activator.CreateInstance(Type.GetType(@"NAudio.Wave.WaveOutEvent, NAudio.WinMM", true));
            }
            catch (Exception)
            {
                sound = Activator.CreateInstance(Type.GetType(@"NAudio.Wave.WaveOutEvent, NAudio", true));
            }

            MethodInfo playmethod = null;
            playmethod = sound.GetType().GetMethod("Init");
            // Init must receive the reader before Play, which is why _SoundReader is assigned
            // before this method runs.
            playmethod.Invoke(sound, new object[] { _SoundReader });

            MethodInfo method = null;
            method = sound.GetType().GetMethod("Play");
            method.Invoke(sound, new object[] { });
            return sound;
        }

        private void StopPlayer()
        {
            if(_SoundPlayer != null)
            {
                MethodInfo stopMethod = null;
                stopMethod = _SoundPlayer.GetType().GetMethod("Stop");
                stopMethod.Invoke(_SoundPlayer, new object[] { });

                MethodInfo disposeMethod = null;
                disposeMethod = _SoundPlayer.GetType().GetMethod("Dispose");
                disposeMethod.Invoke(_SoundPlayer, new object[] { });

                _SoundPlayer = null;
            }

            if(_SoundReader != null)
            {
                MethodInfo disposeMethod = null;
                disposeMethod = _SoundReader.GetType().GetMethod("Dispose");
                disposeMethod.Invoke(_SoundReader, new object[] { });
                _SoundReader = null;
            }
        }
    }
}
