using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework.Audio;


namespace LanraZo
{
	public static class gxSound
	{
		private static float m_fMusicVolume = 0.0f;
		private static float m_fSFXVolume = 0.0f;

		public static float SFXVolume
		{
			get { return m_fSFXVolume; }
			set 
			{
				// Clamped to the 0..1 range. The value is stored even before Initialize and is
				// applied only to an engine that already exists.
				m_fSFXVolume = Math.Max( 0.0f, Math.Min( 1.0f, value ) );

				if ( engine != null )
					engine.GetCategory( "Default" ).SetVolume( m_fSFXVolume );
			}
		}

		public static float MusicVolume
		{
			get { return m_fMusicVolume; }
			set
			{
				m_fMusicVolume = Math.Max( 0.0f, Math.Min( 1.0f, value ) );

				if ( engine != null )
					engine.GetCategory( "Music" ).SetVolume( m_fMusicVolume );
			}
		}

		private static AudioEngine engine;
		private static List<WaveBank> wavebank;
		private static SoundBank soundbank;

		/// <summary>
		/// Play a sound by name and return a handle to the sound playing instance
		/// </summary>
		/// <param name="sound"></param>
		/// <returns></returns>
		public static Cue Play( string sound )
		{
			// Any failure, such as an unknown cue name or a sound bank that is not yet
			// initialized, is swallowed and null is returned, so callers must check the result for
			// null.
			Cue s = null;
			try
			{
				s = soundbank.GetCue( sound );
				s.Play( );
			}
			catch
			{
			}

			return s;
		}

		// Play a sound, but do not care about a handle
		public static void PlayCue( string sound )
		{
			soundbank.PlayCue( sound );
		}

		// Stop all SFX playing sounds
		public static void StopAllSfx()
		{
			engine.GetCategory( "Default" ).Stop( AudioStopOptions.Immediate);
		}

		// Update the sound engine -> this is required as the sound engine tracks instanced cued sounds
		public static void Update()
		{
			engine.Update();
		}

		// Stop a playing sound
		public static void Stop( Cue cue )
		{
			cue.Stop( AudioStopOptions.Immediate );
		}

		// Initialize the sound engine and pass it our assets to load into it
		public static void Initialize( string strAudioProj, List<string> strWaveBanks, string strSoundBank )
		{
			// create our sound engine
			engine = new AudioEngine(strAudioProj);
			wavebank = new List<WaveBank>();

			// add in our waveBanks
			foreach (string s in strWaveBanks)
			{
				// Banks whose name contains "Streaming" were streaming banks; DesktopGL cannot play
				// streamed cues, so they are loaded into memory like every other bank.
				if ( s.Contains( "Streaming" ) )
					wavebank.Add( new WaveBank( engine, s ) );
				else
					wavebank.Add( new WaveBank( engine, s ) );
			}

			// add in our soundBanks
			soundbank = new SoundBank(engine, strSoundBank);
			// mark our engine to start a new frame
			engine.Update();
		}

		// Shutdown/Dispose of our sound engine
		public static void Shutdown()
		{
			// Disposal runs in reverse order of creation: the sound bank first, then the wave
			// banks, and the audio engine last.
			soundbank.Dispose();
			foreach (WaveBank w in wavebank)
			{
				w.Dispose();
			}
			engine.Dispose();
		}
	}
}
