/*
 * A singleton stored in Awake and reached through getInstance, it plays effects, music and voices
 * from the AudioSources set on its fields. An effect restarts on each call unless restart is
 * false. Music and voices each keep one current source, in m_bgm and m_voice, and stop it before
 * starting another, so at most one track and one voice play at once. Null sources and out-of-range
 * indexes are ignored.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sound effects, background music and voices.
/// </summary>
public class AudioPlayer : MonoBehaviour
{
	public enum BGM { TITLE = 0 }

	public AudioSource SFX_BOSS_WARNING;
	public AudioSource SFX_EXPLODE;
	public AudioSource SFX_GEAR_ENCHANT;
	public AudioSource SFX_GEAR_FUSE;
	public AudioSource SFX_GEAR_WASH;
	public AudioSource SFX_HIT_PLAYER;
	public AudioSource SFX_LUCKY_DRAW;
	public AudioSource SFX_METEORITE_WARNING;
	public AudioSource SFX_OPEN_DIALOG;
	public AudioSource SFX_PLAYER_LEVEL_UP;
	public AudioSource SFX_SHOOT2;
	public AudioSource SFX_SHOOT6;
	public AudioSource SFX_SHOOT7;
	public AudioSource SFX_SHOP_PAYMENT_SUCCEEDED;
	public AudioSource SFX_SKILL_UPGRADE;

	public AudioSource[] BGMS;			// by BGM index (0 title, 1 boss)
	public AudioSource[] VOICES_A;		// player type 0
	public AudioSource[] VOICES_B;		// player type 1
	public AudioSource[] VOICES_MISC;

	private static AudioPlayer s_singleton = null;
	private AudioSource m_bgm;
	private AudioSource m_voice;

	void Awake()
	{
		s_singleton = this;
	}

	public static AudioPlayer getInstance()
	{
		return s_singleton;
	}

	// restart false: a sound still playing is left alone (rapid shots)
	public void playSFX(AudioSource sfx, bool restart = true)
	{
		if (sfx == null || (!restart && sfx.isPlaying))
			return;
		sfx.Stop();
		sfx.Play();
	}

	public void playBGM(int index)
	{
		// Asking for the track that is already playing does nothing, so it does not restart.
		if (BGMS == null || index < 0 || index >= BGMS.Length || (m_bgm == BGMS[index] && m_bgm.isPlaying))
			return;
		stopBGM();
		m_bgm = BGMS[index];
		m_bgm.Play();
	}

	public void stopBGM()
	{
		if (m_bgm != null)
			m_bgm.Stop();
		m_bgm = null;
	}

	public void playVoice(int playerType, int index)
	{
		// Any player type other than 0 uses VOICES_B.
		playVoice(playerType == 0 ? VOICES_A : VOICES_B, index);
	}

	public void playVoiceMisc(int index)
	{
		playVoice(VOICES_MISC, index);
	}

	// One voice at a time
	void playVoice(AudioSource[] voices, int index)
	{
		if (voices == null || index < 0 || index >= voices.Length)
			return;
		if (m_voice != null)
			m_voice.Stop();
		m_voice = voices[index];
		m_voice.Play();
	}
}
