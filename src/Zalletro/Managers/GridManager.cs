#if UNITY_EDITOR
using UnityEditor;
#endif

using System;
using System.Collections.Generic;
using UnityEngine;

using Zalletro.World.Buildings;
using Zalletro.World.Obstacles;
using Zalletro.Tools;

namespace Zalletro.Managers
{
    public class GridManager : MonoBehaviour
    {
        [Header("Настроки:")]
        [Tooltip("Размер клетки сетки (квадрат)")]
        [Min(0.1f)]
        public float CellSize = 1;
        [Tooltip("Размеры сетки: X - ширина, Y - высота")]
        [Min(1f)]
        public Vector2Int GridSize = new Vector2Int(31, 31);
        [Tooltip("Стартовая точка сетки")]
        public Transform StartPosition;
        [Tooltip("Стартовая точка сетки")]
        public bool modeXZ;
        [Tooltip("Базовый вес шага")]
        public int baseWeight = 10;
        [Tooltip("Список зданий")]
        public BaseBuilding[] StaticBuilding;
        [Tooltip("Список препятствий")]
        public BaseObstacle[] StaticObstacles_demo;
        [Tooltip("Контейнеры с препятствиями")]
        public Transform[] StaticObstacles;

        [Header("Визуализация (Gismo):")]
        [Tooltip("Отображение визуализации")]
        public bool DrawGizmoGrid = true;
        [Tooltip("Цвет визуализации - Сетка")]
        public Color GizmoColorGrid = Color.blue;
        [Tooltip("Цвет визуализации - Основная клетки")]
        public Color GizmoColorMainCell = Color.green;
        [Tooltip("Цвет визуализации - Зависимая клетка")]
        public Color GizmoColorDependCell = Color.green;
        [Tooltip("Цвет визуализации - Модификатор пути")]
        public Color GizmoColorPathmodCell = Color.green;

        [Header("Отладка поиска пути:")]
        public bool DrawGizmoPath;
        [Tooltip("Стартовая позиция")]
        public Transform StartPos;
        [Tooltip("Целевая позиция")]
        public Transform TargetPos;
        [Tooltip("Целевая позиция")]
        public float Radius = 0.25f;
        [Tooltip("Цвет визуализации - Стартовый")]
        public Color GizmoColorPath = Color.green;

        [Header("Закрытые:")]
        [Tooltip("Кешированная стартовая точка сетки")]
        private Vector3 m_StartPos;
        [Tooltip("Статичные препятствия")]
        private Dictionary<(int, int), (int, int)> m_StaticGrid = new Dictionary<(int, int), (int, int)>();
        [Tooltip("Мировая сетка")]
        private int[,] m_Grid;
        [Tooltip("Тестовый поиск пути")]
        private List<Vector2Int> m_TestPath = new List<Vector2Int>();
        [Tooltip("Тестовый поиск пути")]
        private List<Vector3> m_TestPath2 = new List<Vector3>();
        [Tooltip("Тестовый поиск пути")]
        private List<Color> m_TestColor = new List<Color>();

        private void Awake()
        {
            OnValidate();
        }

        private void OnValidate()
        {
            m_StaticGrid.Clear();

            foreach (BaseBuilding building in StaticBuilding)
            {
                if (building == null) continue;
                foreach (BaseObstacle obstacle in building.StaticObstacles)
                {
                    if (obstacle == null) continue;
                    CellSurvey(obstacle, 1);
                }
            }

            foreach (BaseObstacle obstacle in StaticObstacles_demo)
            {
                if (obstacle == null) continue;
                CellSurvey(obstacle, 1);
            }

            foreach (Transform parent in StaticObstacles)
            {
                if (parent == null) continue;
                for (int i = 0; i < parent.childCount; i++)
                {
                    if (parent.GetChild(i).TryGetComponent(out BaseObstacle obstacle))
                    {
                        CellSurvey(obstacle, 1);
                    }
                }
            }

            m_Grid = new int[GridSize.x, GridSize.y];
            for (int x = 0; x < GridSize.x; x++)
            {
                for (int y = 0; y < GridSize.y; y++)
                {
                    m_Grid[x, y] = baseWeight;
                }
            }

            m_TestPath.Clear();
            m_TestColor.Clear();
            if (StaticBuilding.Length != 0 || StaticObstacles_demo.Length != 0 || StaticObstacles.Length != 0)
            {
                foreach (var cell in m_StaticGrid)
                {
                    if (cell.Key.Item1 < 0 || cell.Key.Item1 >= GridSize.x || cell.Key.Item2 < 0 || cell.Key.Item2 >= GridSize.y) continue;
                    if (cell.Value.Item1 == 3)
                    {
                        m_Grid[cell.Key.Item1, cell.Key.Item2] = cell.Value.Item2;
                    }
                    else
                    {
                        m_Grid[cell.Key.Item1, cell.Key.Item2] = 999;
                    }
                }

                if (StartPos != null && TargetPos != null)
                {
                    Vector2Int start = WorldToGrid(StartPos.position);
                    Vector2Int target = WorldToGrid(TargetPos.position);
                    m_TestPath = PathTools.FindPath(m_Grid, start, target);
                    m_TestPath2 = m_TestPath.ConvertAll(cell => GridToWorld(cell.x, cell.y));
                    m_TestPath2 = PathTools.OptimizePath(m_TestPath2, modeXZ);
                }
            }
        }
        private void OnDrawGizmos()
        {
            // Сетка
            if (DrawGizmoGrid)
            {
                Vector3 origin = StartPosition != null ? StartPosition.position : transform.position;
                Gizmos.color = GizmoColorGrid;

                for (int x = 0; x <= GridSize.x; x++)
                {
                    Vector3 start, end;

                    if (modeXZ)
                    {
                        start = origin + new Vector3(x * CellSize, 0.01f, 0);
                        end = origin + new Vector3(x * CellSize, 0.01f, GridSize.y * CellSize);
                    }
                    else
                    {
                        start = origin + new Vector3(x * CellSize, 0, 0.01f);
                        end = origin + new Vector3(x * CellSize, GridSize.y * CellSize, 0.01f);
                    }

                    Gizmos.DrawLine(start, end);
                }

                for (int y = 0; y <= GridSize.y; y++)
                {
                    Vector3 start, end;

                    if (modeXZ)
                    {
                        start = origin + new Vector3(0, 0.01f, y * CellSize);
                        end = origin + new Vector3(GridSize.x * CellSize, 0.01f, y * CellSize);
                    }
                    else
                    {
                        start = origin + new Vector3(0, y * CellSize, 0.01f);
                        end = origin + new Vector3(GridSize.x * CellSize, y * CellSize, 0.01f);
                    }
                    Gizmos.DrawLine(start, end);
                }

                foreach (var cell in m_StaticGrid)
                {
                    if (cell.Value.Item1 == 1) Gizmos.color = GizmoColorMainCell;
                    else if (cell.Value.Item1 == 2) Gizmos.color = GizmoColorDependCell;
                    else if (cell.Value.Item1 == 3) Gizmos.color = GizmoColorPathmodCell;
                    else Gizmos.color = Color.black;

                    int x = cell.Key.Item1;
                    int y = cell.Key.Item2;

                    Vector3 cellCenter;
                    Vector3 cellSize;

                    if (modeXZ)
                    {
                        cellCenter = origin + new Vector3((x + 0.5f) * CellSize, 0.02f, (y + 0.5f) * CellSize);
                        cellSize = new Vector3(CellSize - 0.05f, 0.01f, CellSize - 0.05f);
                    }
                    else
                    {
                        cellCenter = origin + new Vector3((x + 0.5f) * CellSize, (y + 0.5f) * CellSize, 0.02f);
                        cellSize = new Vector3(CellSize - 0.05f, CellSize - 0.05f, 0.01f);
                    }
                    Gizmos.DrawCube(cellCenter, cellSize);
                }
            }

            // Поиск пути
            if (DrawGizmoPath)
            {
                if (m_TestPath2.Count < 2) return;
                Gizmos.color = GizmoColorPath;
                for (int i = 0; i < m_TestPath2.Count - 1; i++)
                {
                    Gizmos.DrawLine(m_TestPath2[i], m_TestPath2[i + 1]);
                }

                Gizmos.color = GizmoColorPath;
                for (int i = 0; i < m_TestPath2.Count; i++)
                {
                    Gizmos.DrawSphere(m_TestPath2[i], Radius);
                }
            }
        }

        public void TestColor()
        {
            int count = m_TestPath.Count;
            for (int i = 0; i < count; i++)
            {
                float t = (float)i / count;

                Color color;
                if (t < 0.5f)
                {
                    color = Color.Lerp(Color.green, Color.yellow, t * 2f);
                }
                else
                {
                    color = Color.Lerp(Color.yellow, Color.red, (t - 0.5f) * 2f);
                }
                color.a = 0.4f;
                m_TestColor.Add(color);
            }
        }

        private void CellSurvey(BaseObstacle obstacle, int type)
        {
            if (obstacle == null) return;
            Vector2Int pos;

            if (obstacle.Depends != null)
            {
                foreach (var depend in obstacle.Depends)
                {
                    CellSurvey(depend, 2);
                }
            }

            if (obstacle.CellMarks != null)
            {
                for (int i = 0; i < obstacle.CellMarks.childCount; i++)
                {
                    Transform mark = obstacle.CellMarks.GetChild(i).transform;
                    pos = WorldToGrid(mark.position);
                    m_StaticGrid[(pos.x, pos.y)] = (type, baseWeight);
                }
            }
            else if (!obstacle.Specter)
            {
                pos = WorldToGrid(obstacle.transform.position);
                m_StaticGrid[(pos.x, pos.y)] = (type, baseWeight);
            }

            if (obstacle.PathmodPoints != null)
            {
                foreach (PathmodPoint point in obstacle.PathmodPoints)
                {
                    if (point.Mark == null) continue;
                    pos = WorldToGrid(point.Mark.position);
                    m_StaticGrid[(pos.x, pos.y)] = (3, point.Weight);
                }
            }
        }

        /// <summary>
        /// Перевод мировой позиции в позицию сетки
        /// </summary>
        public Vector2Int WorldToGrid(Vector3 worldPosition)
        {
            Vector3 origin = StartPosition != null ? StartPosition.position : transform.position;
            int x = Mathf.FloorToInt((worldPosition.x - origin.x) / CellSize);
            if (modeXZ)
            {
                int z = Mathf.FloorToInt((worldPosition.z - origin.z) / CellSize);
                return new Vector2Int(x, z);
            }
            int y = Mathf.FloorToInt((worldPosition.y - origin.y) / CellSize);
            return new Vector2Int(x, y);
        }
        /// <summary>
        /// Перевод позиции сетки в мировую позицию (центр клетки)
        /// </summary>
        public Vector3 GridToWorld(int x, int y)
        {
            Vector3 origin = StartPosition != null ? StartPosition.position : transform.position;
            float worldX = origin.x + x * CellSize + CellSize * 0.5f;
            if (modeXZ)
            {
                float worldZ = origin.z + y * CellSize + CellSize * 0.5f;
                return new Vector3(worldX, origin.y, worldZ);
            }
            else
            {
                float worldY = origin.y + y * CellSize + CellSize * 0.5f;
                return new Vector3(worldX, worldY, origin.z);
            }
        }
        /// <summary>
        /// Оптимизированный путь
        /// </summary>
        public List<Vector3> PaveTheWay(Vector3 startPos, Vector3 targetPos)
        {
            Vector2Int start = WorldToGrid(startPos);
            Vector2Int target = WorldToGrid(targetPos);
            List<Vector3> way = new List<Vector3>();
            foreach (Vector2Int cell in PathTools.FindPath(m_Grid, start, target)) way.Add(GridToWorld(cell.x, cell.y));
            return PathTools.OptimizePath(way, true);
        }
    }
}
