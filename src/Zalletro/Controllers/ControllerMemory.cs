/*
 * Serializable per-controller memory. The current target and logic act as triggers, while the
 * building and the nullable route, goal, last-known and patrol points hold processed state. A null
 * point means unset, which is distinct from the world origin.
 */
using System;
using Zalletro.World.Logics;
using Zalletro.World.Targets;
using UnityEngine;

namespace Zalletro.Controllers
{
    [Serializable]
    public class ControllerMemory
    {
        [Header("Триггеры:")]
        [Tooltip( "Текущая цели" )]
        public BaseTarget Target;
        [Tooltip( "Текущая логика" )]
        public BaseLogic Logic;

        [Header("Обработанные:")]
        [Tooltip( "Текущее здание" )]
        public Zalletro.World.Buildings.BaseBuilding Building;
        [Tooltip( "Точка маршрута" )]
        public Vector3? WalkPoint;
        [Tooltip( "Цель пути" )]
        public Vector3? TargetPoint;
        [Tooltip( "Последняя известная позиция цели" )]
        public Vector3? LastKnown;
        [Tooltip( "Точка маршрута патруля" )]
        public Vector3? PatrolPoint;
    }
}
