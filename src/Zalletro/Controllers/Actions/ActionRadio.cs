/*
 * Plays the first configured playlist through the object's AudioSource, optionally shuffled and
 * after a start delay, and moves to the next track by itself. The transport methods share the song
 * array, the selected index and two coroutine handles. One coroutine waits for the rest of the
 * clip plus a random pause and then calls Next. The other fades the volume out before a track
 * change. Init must run first, because it caches the source and the volume that is restored after
 * fades.
 */
using Zalletro.Tools;
using System.Collections;
using UnityEngine;

namespace Zalletro.Controllers.Actions
{
	public class ActionRadio : BaseAction
	{
		[Header("Настройки:")]
		[SerializeField, Tooltip("Время плавного затухания трека при переключении/остановке")]
		private float m_FadeDuration = 1f;
		[Tooltip("Заведённые плейлисты")]
			public Playlist[] Playlists;

		[Header("Закрытые:")]
		private AudioSource m_Audio;
		private Playlist m_ActivePlaylist;
		/// <summary>
		/// Refers to the playlist's own array, so shuffling it reorders Playlist.Audio as well.
		/// </summary>
		private AudioClip[] m_Songs;
		private int m_SelectSong;
		private Coroutine m_Coroutine;
		private float m_MaxVolume = 1f;
		private Coroutine m_FadeCoroutine;
		private bool m_IsPaused;

		#region вызовы из контроллера
		public override void Init(BaseController controller)
		{
			base.Init(controller);

			m_Audio = GetComponent<AudioSource>();

			if (m_Audio != null) m_MaxVolume = m_Audio.volume;
		}
		public override void OnStartAction()
		{
			// Only the first playlist is used; without a source or songs the transport methods
			// stay inert.
			if (m_Audio == null || Playlists.Length == 0) return;

			m_ActivePlaylist = Playlists[0];
			m_Songs = m_ActivePlaylist.Audio;
			if (m_Songs.Length == 0) return;

			if (m_ActivePlaylist.Shuffle) Randomizer.Shuffle(m_Songs);
			m_SelectSong = 0;

			// The playlist is still prepared when the action is off, so Play, Next and Previous
			// work when called directly.
			if (!ActionOn) return;

			if (m_ActivePlaylist.StartInterval > 0f)
			{
				StartCoroutine(Timer.DeferredEvent(m_ActivePlaylist.StartInterval, () => { Play(); }));
			}
			else Play();
		}
		public override void OnStopAction()
		{
			if (m_Coroutine != null) StopCoroutine(m_Coroutine);
			if (m_FadeCoroutine != null) StopCoroutine(m_FadeCoroutine);
			StopAllCoroutines();
			if (m_Audio != null) m_Audio.Stop();

			// Clearing m_Songs makes Previous and Next return early until the action starts again.
			m_ActivePlaylist = null;
			m_Songs = null;
			m_SelectSong = 0;
			m_IsPaused = false;
		}
		#endregion

		#region внешние вызовы
		public void Previous()
		{
			if (m_Songs == null || m_Songs.Length == 0) return;

			m_SelectSong--;
			// Wraps around: with three songs, Previous from index 0 selects index 2.
			if (m_SelectSong < 0) m_SelectSong = m_Songs.Length - 1;

			Play();
		}
		public void Next()
		{
			if (m_Songs == null || m_Songs.Length == 0) return;

			m_SelectSong++;
			if (m_SelectSong >= m_Songs.Length) m_SelectSong = 0;

			Play();
		}
		public void Play()
		{
			// Cancelling both coroutines first keeps an old auto-advance or fade from firing after
			// this change.
			if (m_Coroutine != null) StopCoroutine(m_Coroutine);
			if (m_FadeCoroutine != null) StopCoroutine(m_FadeCoroutine);

			if (m_Audio != null && m_Songs != null && m_Songs.Length != 0)
			{
				m_IsPaused = false;

				if (m_Audio.isPlaying)
				{
					// Если трек уже играет, запускаем плавное затухание перед сменой
					m_FadeCoroutine = StartCoroutine(FadeOutAndPlayCoroutine());
				}
				else
				{
					// Если музыка не играет (стоп-режим), сразу просто включаем плей
					m_Audio.volume = m_MaxVolume;
					m_Audio.clip = m_Songs[m_SelectSong];
					m_Audio.Play();
					Repeate();
				}
			}
		}
		public void Pause()
		{
			if (m_Audio == null) return;

			if (!m_IsPaused)
			{
				// Stopping the timer keeps a paused track from being skipped; resuming calls
				// Repeate, which works out the wait again from the current playback position.
				if (m_Coroutine != null) StopCoroutine(m_Coroutine);
				if (m_FadeCoroutine != null) StopCoroutine(m_FadeCoroutine);

				m_Audio.Pause();
				m_IsPaused = true;
			}
			else
			{
				m_Audio.UnPause();
				m_IsPaused = false;
				Repeate();
			}
		}
		public void Stop()
		{
			if (m_Coroutine != null) StopCoroutine(m_Coroutine);
			if (m_FadeCoroutine != null) StopCoroutine(m_FadeCoroutine);
			if (m_Audio != null) m_Audio.Stop();
		}
		#endregion

		#region процессы
		private IEnumerator FadeOutAndPlayCoroutine()
		{
			float startVolume = m_Audio.volume;
			float currentTime = 0f;

			// Плавно убираем звук
			while (currentTime < m_FadeDuration)
			{
				currentTime += Time.deltaTime;
				// With a 1 s fade from 0.8, half a second gives 0.4; Lerp clamps the fraction so
				// the loop ends at 0, and a zero duration switches tracks at once.
				m_Audio.volume = Mathf.Lerp(startVolume, 0f, currentTime / m_FadeDuration);
				yield return null;
			}

			// Меняем трек пока звук в нуле
			m_Audio.Stop();
			m_Audio.volume = m_MaxVolume;
			m_Audio.clip = m_Songs[m_SelectSong];
			m_Audio.Play();

			Repeate();
		}

		private void Repeate()
		{
			if (m_ActivePlaylist == null || m_Audio == null || m_Audio.clip == null) return;

			// A 180 s clip played up to 30 s, plus a 5 s random pause from DelayInterval,
			// schedules Next in 155 s; a stopped source adds no remaining time.
			float currentRestTime = m_Audio.isPlaying ? (m_Audio.clip.length - m_Audio.time) : 0f;
			float globalRestTime = Randomizer.Range(m_ActivePlaylist.DelayInterval);
			float totalTimeToNext = currentRestTime + globalRestTime;

			m_Coroutine = StartCoroutine(Timer.DeferredEvent(totalTimeToNext, () => { Next(); }));
		}
		#endregion
	}

	[System.Serializable]
	public class Playlist
	{
		[Tooltip("Название")]
		public string Name;
		[Tooltip("Интервал задержки между треками")]
		public Vector2 DelayInterval;
		[Tooltip("Время до запуска")]
		public float StartInterval = 10f;
		[Tooltip("Перемешать треки")]
		public bool Shuffle;
		[Tooltip("Треки")]
		public AudioClip[] Audio;
	}
}
