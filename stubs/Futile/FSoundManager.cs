// Stand-in for Futile's FSoundManager (the game's extended version with two music channels, a vocal channel and
// music-bus one-shots). There is no audio here: nothing is heard, but the state is kept: which clips are loaded
// and playing, what is paused, volumes, pitch, the on/off switches, and one clock per music channel. A channel's
// clock runs with game time (Time.time, so it stops while Time.timeScale is 0) times its pitch while its music
// plays and is not paused; the moon's beat animations read it through Music1PosInSeconds. Clip lengths are not
// known, so a non-looping track plays on until it is stopped. Everything is cleared on EngineLoop.Reset.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class FSoundManager
{
	// One music channel and its clock. The position is basePosition plus the game time since baseTime (times the
	// pitch) while it runs; every change re-bases it, so the clock is right at any moment without being stepped.
	private class MusicChannel
	{
		public string clip = null;
		public bool loop = false;
		public bool isPlaying = false;
		public bool isPaused = false;
		public float volume = 1f;
		public float pitch = 1f;
		private float basePosition = 0f;
		private float baseTime = 0f;

		public bool isRunning
		{
			get { return isPlaying && !isPaused; }
		}

		public float position
		{
			get { return isRunning ? basePosition + (Time.time - baseTime) * pitch : basePosition; }
			set
			{
				basePosition = value < 0f ? 0f : value;
				baseTime = Time.time;
			}
		}

		public void Play(string path, float newVolume, bool shouldLoop, bool restart)
		{
			volume = newVolume;
			if (!restart && isPlaying && clip == path)
			{
				if (isPaused) UnPause();
				return;
			}
			clip = path;
			loop = shouldLoop;
			isPlaying = true;
			isPaused = false;
			position = 0f;
		}

		public void SetPitch(float newPitch)
		{
			position = position;
			pitch = newPitch;
		}

		public void Pause()
		{
			if (!isRunning) return;
			position = position;
			isPaused = true;
		}

		public void UnPause()
		{
			if (!isPlaying || !isPaused) return;
			position = position;
			isPaused = false;
		}

		public void Stop()
		{
			isPlaying = false;
			isPaused = false;
			position = 0f;
		}
	}

	private static readonly HashSet<string> _loadedSounds = new HashSet<string>();
	private static MusicChannel _music1 = new MusicChannel();
	private static MusicChannel _music2 = new MusicChannel();
	private static bool _musicOn = true;
	private static bool _soundEffectsOn = true;
	// The vocal channel (one voice at a time) and the last one-shot effects; effects and vocal pause together.
	private static string _vocalClip = null;
	private static float _vocalVolume = 1f;
	private static float _vocalPitch = 1f;
	private static string _lastSound = null;
	private static string _lastMusicSound = null;
	private static bool _sfxPaused = false;

	static FSoundManager()
	{
		EngineLoop.onReset += Clear;
	}

	private static void Clear()
	{
		_loadedSounds.Clear();
		_music1 = new MusicChannel();
		_music2 = new MusicChannel();
		_musicOn = true;
		_soundEffectsOn = true;
		_vocalClip = null;
		_vocalVolume = 1f;
		_vocalPitch = 1f;
		_lastSound = null;
		_lastMusicSound = null;
		_sfxPaused = false;
	}

	public static void Init()
	{
		Clear();
	}

	public static void PreloadSound(string path)
	{
		_loadedSounds.Add(path);
	}

	public static void PlaySound(string path)
	{
		PlaySound(path, 1f, 1f);
	}

	// A one-shot effect; ignored while sound effects are switched off.
	public static void PlaySound(string path, float volume, float pitch)
	{
		if (!_soundEffectsOn) return;
		_loadedSounds.Add(path);
		_lastSound = path;
	}

	// A one-shot effect on the first pitched source (the game raises its pitch step by step).
	public static void PlayPitchSoundSource1(string path, float volume, float pitch)
	{
		PlaySound(path, volume, pitch);
	}

	// The moon's voice: a new vocal replaces the one playing.
	public static void PlayVocal(string path, float volume, float pitch)
	{
		if (!_soundEffectsOn) return;
		_loadedSounds.Add(path);
		_vocalClip = path;
		_vocalVolume = volume;
		_vocalPitch = pitch;
	}

	public static void StopVocal()
	{
		_vocalClip = null;
	}

	// A one-shot on the music side (drum hits, the intro note); ignored while music is switched off.
	public static void PlayMusicSound(string path, float volume)
	{
		if (!_musicOn) return;
		_loadedSounds.Add(path);
		_lastMusicSound = path;
	}

	// Starts the clip on channel 1 from 0 (or, without restart, lets the same clip play on).
	public static void PlayMusic1(string path, float volume, bool loop, bool restart)
	{
		_loadedSounds.Add(path);
		_music1.Play(path, volume, loop, restart);
	}

	public static void PlayMusic2(string path, float volume, bool loop, bool restart)
	{
		_loadedSounds.Add(path);
		_music2.Play(path, volume, loop, restart);
	}

	public static void PauseMusic1()
	{
		_music1.Pause();
	}

	public static void PauseMusic2()
	{
		_music2.Pause();
	}

	public static void UnPauseMusic1()
	{
		_music1.UnPause();
	}

	public static void UnPauseMusic2()
	{
		_music2.UnPause();
	}

	public static void StopMusic1()
	{
		_music1.Stop();
	}

	public static void StopMusic2()
	{
		_music2.Stop();
	}

	// Pauses both music channels, the vocal and the effects.
	public static void PauseAllSound()
	{
		_music1.Pause();
		_music2.Pause();
		_sfxPaused = true;
	}

	// Resumes the effects and the vocal; the music channels stay paused until resumed on their own.
	public static void UnPauseAllSFX()
	{
		_sfxPaused = false;
	}

	public static void StopAllSounds()
	{
		_music1.Stop();
		_music2.Stop();
		_vocalClip = null;
		_lastSound = null;
		_lastMusicSound = null;
		_sfxPaused = false;
	}

	// Playing and not paused.
	public static bool IsMusic1Playing
	{
		get { return _music1.isRunning; }
	}

	public static bool IsMusic2Playing
	{
		get { return _music2.isRunning; }
	}

	// Seconds into channel 1's clip; setting it seeks.
	public static float Music1PosInSeconds
	{
		get { return _music1.position; }
		set { _music1.position = value; }
	}

	public static float Music2PosInSeconds
	{
		get { return _music2.position; }
		set { _music2.position = value; }
	}

	// Playback speed of channel 1 (its clock runs this much faster or slower).
	public static float Music1Pitch
	{
		get { return _music1.pitch; }
		set { _music1.SetPitch(value); }
	}

	public static float Music1Volume
	{
		get { return _music1.volume; }
		set { _music1.volume = value; }
	}

	public static float Music2Volume
	{
		get { return _music2.volume; }
		set { _music2.volume = value; }
	}

	// Off: music is silenced (the channels and their clocks go on, since the game's timing follows them).
	public static bool musicOn
	{
		get { return _musicOn; }
		set { _musicOn = value; }
	}

	// Off: new effects and vocals are not played.
	public static bool soundEffectsOn
	{
		get { return _soundEffectsOn; }
		set { _soundEffectsOn = value; }
	}
}
