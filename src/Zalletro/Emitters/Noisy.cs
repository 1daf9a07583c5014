/*
 * Plays named sounds for its GameObject. Activate finds the Noise by name and picks one of its
 * clips. Music goes straight to SoundManager. An ordinary sound may first spawn a trigger prefab,
 * then plays through a SoundManager channel or the local AudioSource. Each noise name has separate
 * cooldowns for sound and trigger, held as running coroutines in two dictionaries that OnDisable
 * clears.
 */
using System;
using System.Collections.Generic;
using Zalletro.Managers;
using Zalletro.Tools;
using Zalletro.Types;
using Zalletro.World.Logics;
using Zalletro.World.Targets;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Zalletro.Emitters
{
    public class Noisy : MonoBehaviour
    {
        [Tooltip("Звуки для воспроизведения")]
        public Noise[] Noises;

        [Header("Закрытые:")] 
        [Tooltip("Ссылка на компонент")] 
        private AudioSource m_Audio;
        
        [Tooltip("Ссылка на компонент")]
        private SoundManager m_SoundManager;
        
        [Tooltip("Cловарь звуков (для быстрого доступа)")] 
        private readonly Dictionary<string, Noise> m_NoisesDict = new Dictionary<string, Noise>();
        
        [Tooltip("Задержки воспроизведения звука")] 
        private readonly Dictionary<string, Coroutine> m_SoundAvailable = new Dictionary<string, Coroutine>();
        
        [Tooltip("Задержки создания звуковых триггеров")] 
        private readonly Dictionary<string, Coroutine> m_TriggerAvailable = new Dictionary<string, Coroutine>();

        private void Awake()
        {   
            // May be null; ActivateSound then logs instead of playing when the noise has no
            // channel set.
            m_Audio = GetComponent<AudioSource>();
            DictExtensions.UpdateDictionary(m_NoisesDict, Noises, n => n.Name);
        }

        private void Start()
        {
            // Read in Start rather than Awake because SoundManager assigns Instance in its own
            // Awake, which has already run for scene objects by the time Start is called.
            m_SoundManager = SoundManager.Instance;
        }

        /// <summary>
        /// Clearing drops cooldown entries and their pending timers stop, so sounds become
        /// available again immediately after re-enabling.
        /// </summary>
        private void OnDisable()
        {
            StopAllCoroutines();
            m_SoundAvailable.Clear();
            m_TriggerAvailable.Clear();
        }
                
        // Перегрузки
        public void MakeNoise(string name) => Activate(name, 1f);
        public void MakeNoise(float volumeScale , string name) => Activate(name, volumeScale);
        /// <summary>
        /// The target is used only as a gate: a null target plays nothing, and otherwise the noise
        /// plays at volume scale 1.
        /// </summary>
        public void MakeNoise(BaseTarget target, string name)
        {
            if (target != null)
                Activate(name);
        }
        public void MakeNoise(BaseLogic target, string name)
        {
            if (target != null)
                Activate(name);
        }

        private void Activate(string name, float volumeScale = 1f)
        {
            if (!m_NoisesDict.ContainsKey(name))
            {
                Debug.Log($"[{gameObject.name}]: У меня нету звука {name}!");
                return;
            }
            
            Noise noise =  m_NoisesDict[name];
            
            // A noise with an empty clip list is logged and skipped.
            if (noise.Audio.Length == 0)
            {
                Debug.Log($"[{gameObject.name}]: У меня нету звука {name}!");
                return;
            }
            
            AudioClip sound = noise.Audio[Randomizer.Next(noise.Audio.Length)];

            // Music ignores volumeScale, the trigger and both delays; only the noise's own Volume
            // goes to PlayMusic.
            if (noise.Music)
            {
               m_SoundManager.PlayMusic(sound, noise.Volume); 
            }
            else
            {
                if (noise.TriggerPRF != null)
                    ActivateTrigger(noise.TriggerPRF, noise.DelayTrigger, name);
                
                // Volume 0.8 with volumeScale 0.5 plays at 0.4.
                float volume = noise.Volume * volumeScale;
                ActivateSound(sound, volume, noise.DelaySound, name, noise.BroadcastChannel);
            }
        }

        private void ActivateSound(AudioClip clip, float volume, float delay, string name, string BroadcastChannel)
        {
            // With a positive delay, the first call starts a timer and plays. Calls for the same
            // name return early until the timer clears its entry. With DelaySound 0.5, calls at 0,
            // 0.3 and 0.6 seconds play the first and the last. A zero or negative delay never
            // throttles.
            if (delay > 0)
            {
                if (!m_SoundAvailable.ContainsKey(name))
                    m_SoundAvailable[name] = null;

                if (m_SoundAvailable[name] == null)
                {
                    var coroutine = StartCoroutine(Timer.DeferredEvent(delay, () =>
                    {
                        m_SoundAvailable[name] = null;
                    }));
                    
                    m_SoundAvailable[name] = coroutine;
                }
                else return;
            }
            
            // A set channel sends the clip to SoundManager's pool at this position; a name with no
            // matching channel plays nothing.
            if (!string.IsNullOrEmpty(BroadcastChannel))
            {
                m_SoundManager.Play3DSound(clip, transform.position, BroadcastChannel, volume);
            }
            else
            {
                if (m_Audio == null)
                {
                    Debug.Log($"[{gameObject.name}]: Сурс нужен!");
                    return;
                }
                m_Audio.PlayOneShot(clip, volume);
            }
        }

        private void ActivateTrigger(GameObject prf, float delay, string name)
        {
            if (delay > 0)
            {
                if (!m_TriggerAvailable.ContainsKey(name))
                    m_TriggerAvailable[name] = null;

                if (m_TriggerAvailable[name] == null)
                {
                    var coroutine = StartCoroutine(Timer.DeferredEvent(delay, () =>
                    {
                        m_TriggerAvailable[name] = null;
                    }));
                    
                    m_TriggerAvailable[name] = coroutine;
                }
                else return;
            }
            
            // The trigger is parented to the emitter and named after the noise, so it moves with
            // the object.
            var instObj = Instantiate(prf, transform.position, Quaternion.identity, transform);
            instObj.name = name;
        }
    }
    
    [System.Serializable]
    public class Noise
    {
        [Tooltip("Название звука")] public string Name;
        [Range(0f, 1f), Tooltip("Громкость звука (процентно от базового)")] public float Volume = 1f;
        [Tooltip("Звуковой триггер")] public GameObject TriggerPRF;
        [Tooltip("Трансляция звука в SoundManager")] public string BroadcastChannel;
        [Tooltip("Включение музыки в SoundManager")] public bool Music;
        /// <summary>
        /// Timed separately from DelaySound, so a trigger may be throttled while its sound still
        /// plays, or the reverse.
        /// </summary>
        [Tooltip("Задержка перед повторным вызовом триггера")] public float DelayTrigger;
        [Tooltip("Задержка перед повторным воспроизведением")] public float DelaySound;
        [Tooltip("Звуки (если больше одного, выбирает рандомно один из них)")] 
        public AudioClip[] Audio;
    }
}
