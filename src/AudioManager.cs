using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Aoob2
{
    /// <summary>
    /// Plays the game's sounds and music by name. Every PCM .wav file in Content/Audio is loaded
    /// at start under its file name; a name with no sound plays nothing.
    /// </summary>
    public class AudioManager
    {
        /// <summary>
        /// The chain-saw bike's engine loops under this sound while the bike is ridden.
        /// </summary>
        const string bikeSoundName = "chainSaw";

        Dictionary<string, SoundEffect> sounds = new Dictionary<string, SoundEffect>();
        SoundEffectInstance music;
        SoundEffectInstance bikeSound;
        float soundVolume = (float)G.soundLevel / 100f;
        float musicVolume = (float)G.musicLevel / 100f;

        public AudioManager(Game game)
        {
            foreach (string file in Directory.GetFiles(Path.Combine(System.AppContext.BaseDirectory, game.Content.RootDirectory, "Audio"), "*.wav"))
                sounds[Path.GetFileNameWithoutExtension(file)] = SoundEffect.FromFile(file);
        }

        /// <summary>
        /// Starts the named music looping, in place of any music already playing.
        /// </summary>
        public void PlayMusic(string name)
        {
            StopMusic();
            music = CreateInstance(name, musicVolume);
            if (music != null)
                music.Play();
        }

        public void StopMusic()
        {
            if (music != null)
                music.Stop();
            music = null;
        }

        /// <summary>
        /// Plays the named sound once at the sound effects volume.
        /// </summary>
        public void PlayCue(string name)
        {
            SoundEffect sound;
            if (sounds.TryGetValue(name, out sound))
                sound.Play(soundVolume, 0f, 0f);
        }

        /// <summary>
        /// Plays a weapon's or a hit's sound once.
        /// </summary>
        public void PlayFire(string name)
        {
            PlayCue(name);
        }

        /// <summary>
        /// Starts the bike's engine loop unless it is already running.
        /// </summary>
        public void PlayBikeSound()
        {
            if (bikeSound == null)
            {
                bikeSound = CreateInstance(bikeSoundName, soundVolume);
                if (bikeSound != null)
                    bikeSound.Play();
            }
        }

        public void StopBikeSound()
        {
            if (bikeSound != null)
                bikeSound.Stop();
            bikeSound = null;
        }

        /// <summary>
        /// Sets the sound effects and music volumes, from 0 to 1, and applies them to the loops
        /// already playing.
        /// </summary>
        public void SetVolumes(float sound, float music)
        {
            soundVolume = sound;
            musicVolume = music;
            if (this.music != null)
                this.music.Volume = music;
            if (bikeSound != null)
                bikeSound.Volume = sound;
        }

        SoundEffectInstance CreateInstance(string name, float volume)
        {
            SoundEffect sound;
            if (!sounds.TryGetValue(name, out sound))
                return null;
            SoundEffectInstance instance = sound.CreateInstance();
            instance.IsLooped = true;
            instance.Volume = volume;
            return instance;
        }
    }
}
