using System.Collections.Generic;
using Zalletro.Controllers.Controls;
using Zalletro.Tools;
using Zalletro.World.Targets;
using UnityEngine;

namespace Zalletro.Callings
{
    /// <summary>
    /// Переносит персонажей в именованные точки.
    /// </summary>
    public class Teleport : MonoBehaviour
    {
        [Header("Настройки:")]
        [Tooltip("Точки телепортации")]
        public TeleportPoint[] Points;

        [Header("Закрытые:")]
        [Tooltip("Словарь точек (для быстрого доступа)")]
        private readonly Dictionary<string, Transform> m_PointsDict = new Dictionary<string, Transform>();

        private void Awake()
        {
            DictExtensions.UpdateDictionary(m_PointsDict, Points, n => n.Name, n => n.Point);
        }

        /// <summary>
        /// The target is the character's hitbox; its Movement is found in the parents and the
        /// CharacterController is off while the position is set. An unknown name is logged.
        /// </summary>
        public void TeleportDirectByName(BaseTarget target, string name)
        {
            if (!m_PointsDict.TryGetValue(name, out Transform point))
            {
                Debug.Log($"[{gameObject.name}]: У меня нету точки {name}!");
                return;
            }

            Movement movement = target.GetComponentInParent<Movement>();

            movement.SetActive(false);
            movement.transform.position = point.position;
            movement.SetActive(true);
        }
    }

    [System.Serializable]
    public class TeleportPoint
    {
        [Tooltip("Имя точки")] public string Name;
        [Tooltip("Точка телепортации")] public Transform Point;
    }
}
