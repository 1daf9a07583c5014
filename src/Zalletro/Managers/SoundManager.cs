/*
 * Provides shared audio for the scene through a static Instance. Awake builds one queue of
 * inactive speaker copies per named channel. Play3DSound borrows a speaker, moves it to a point,
 * plays a clip once and returns it to the queue after the clip's length. Music plays on a single
 * separate source, and a new track fades the current one out first if it is playing.
 */
using System.Collections;
using System.Collections.Generic;
using Zalletro.Tools;
using UnityEngine;

namespace Zalletro.Managers
{
    public class SoundManager : MonoBehaviour
    {
        [Header("Настройки:")]
        [Tooltip("Шаблон колонки")]
        [SerializeField] private AudioSource SpeakerPrf; 
        
        [Tooltip("Аудио каналы")] 
        [SerializeField] private AudioChannel[] Channels; 
        
        [Header("Закрытые:")]
        private readonly Dictionary<string, Queue<AudioSource>> m_ChannelDict = new Dictionary<string, Queue<AudioSource>>(); // Словарь пулов колонок
        
        [Header("Музыка:")]
        [Tooltip("Колонка для музыки")]
        [SerializeField] private AudioSource SpeakerMusic;
        
        [Tooltip("Время плавного затухания трека при переключении/остановке")]
        [SerializeField] private float m_FadeDuration = 1.0f; 

        private Coroutine m_FadeCoroutine;
        
        // Синглтон
        public static SoundManager Instance {get; private set;}
        
        private void Awake()
        {
            // Set before the SpeakerPrf check, so Instance exists even with no pools. With several
            // managers, the last one to wake wins.
            Instance = this;
            
            // Without a prefab no channel is created, and every Play3DSound call then finds
            // nothing and returns.
            if (SpeakerPrf == null) 
                return;

            // Создаем пулы колонок для каждого канала
            foreach (var channel in Channels)
            {
                var pool = new Queue<AudioSource>();
                // Two channels with the same Name leave only the later pool in the dictionary.
                m_ChannelDict[channel.Name] = pool;
                
                for (int i = 0; i < channel.poolSize; i++)
                {
                    var speaker = Instantiate(SpeakerPrf, transform);
                    speaker.gameObject.SetActive(false); 
                    pool.Enqueue(speaker);
                }
            }
        }
        
        // Общий метод для воспроизведения в пространстве
        public void Play3DSound(AudioClip clip, Vector3 position, string channel, float volume)
        {
            // Добыть свободную колонку из пула канала и поставить её в нужную точку
            if (m_ChannelDict.TryGetValue(channel, out var pool))
            {
                // Если чанк пуст или нету в природе - пропускаме
                if (clip == null || pool.Count == 0)
                    return;
                    
                // With poolSize 2, a third overlapping sound on the channel is dropped until one
                // of the first two clips ends.
                AudioSource speaker = pool.Dequeue();
                speaker.transform.position = position;
                speaker.gameObject.SetActive(true);
                
                // Воспроизведение
                speaker.PlayOneShot(clip, volume);
                
                // Создаем событие зачистки канала
                StartCoroutine(Timer.DeferredEvent(clip.length, () =>
                {
                    // Возвращаем колонку обратно в пул
                    speaker.gameObject.SetActive(false);
                    pool.Enqueue(speaker);
                }));
            }
        }

        public void PlayMusic(AudioClip clip, float volume)
        {
            // A fade that is already running is stopped, so two fades never drive the volume at
            // once.
            if (m_FadeCoroutine != null) 
                StopCoroutine(m_FadeCoroutine);
            
            if (SpeakerMusic != null && clip != null)
                if (SpeakerMusic.isPlaying)
                    m_FadeCoroutine = StartCoroutine(FadeOutAndPlayCoroutine(clip, volume));
                else
                {
                    SpeakerMusic.volume = volume;
                    SpeakerMusic.clip = clip; 
                    SpeakerMusic.Play();
                }
        }
        
        
        private IEnumerator FadeOutAndPlayCoroutine(AudioClip song, float volume)
        {
            float startVolume = SpeakerMusic.volume;
            float currentTime = 0;

            while (currentTime < m_FadeDuration)
            {
                currentTime += Time.deltaTime;
                // With m_FadeDuration 1 and frames of 0.25 s, the volume goes to 75%, 50%, 25% and
                // 0% of startVolume. With m_FadeDuration 0 or less, the loop is skipped and the
                // track switches at once.
                SpeakerMusic.volume = Mathf.Lerp(startVolume, 0, currentTime / m_FadeDuration);
                yield return null;
            }

            SpeakerMusic.Stop();
            SpeakerMusic.volume = volume;
            
            SpeakerMusic.clip = song;
            SpeakerMusic.Play();
        }
    }
    
    [System.Serializable]
    public class AudioChannel
    {
        [Tooltip("Название канала")] public string Name;
        /// <summary>
        /// Zero or less creates no speakers, so the channel exists but never plays.
        /// </summary>
        [Tooltip("Буфер колонок (сколько звуков может играть одновременно)")] public int poolSize;
    }
}
