using Zalletro.Emitters;
using UnityEngine;

namespace Zalletro.World.Targets
{
    /// <summary>
    /// Цель для сенсоров; метатеги берутся из Metadata на том же объекте.
    /// </summary>
    public class BaseTarget : MonoBehaviour
    {
        [Header("Закрытые:")]
        [Tooltip("Ссылка на компонент")]
        private Metadata m_Metadata;

        /// <summary>
        /// Null when the object has no Metadata.
        /// </summary>
        public Metadata Metadata => m_Metadata;

        protected virtual void Awake()
        {
            m_Metadata = GetComponent<Metadata>();
        }
    }
}
