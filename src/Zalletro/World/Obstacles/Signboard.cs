/*
 * A BaseObstacle that also refers to the BaseBuilding it belongs to.
 */
using Zalletro.World.Buildings;
using UnityEngine;

namespace Zalletro.World.Obstacles
{
    /// <summary>
    /// Вывеска, указывающая на здание.
    /// </summary>
    public class Signboard : BaseObstacle
    {
        [Header("Настройки вывески:")]
        [Tooltip("Здание вывески")]
        public BaseBuilding Building;
    }
}
