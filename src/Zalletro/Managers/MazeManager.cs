/*
 * Builds a grid maze in the scene and fills its dead ends with objects. MakeMaze drives a whole
 * run: it gets a matrix from Calculator, optionally adds loops, and opens the entrance. It then
 * computes distances from the gate and derives dead ends from them, destroys the previous build,
 * instantiates a wall for every cell above zero, and pulls dead-end cells from a WeightedQueue to
 * place each active rule's prefab. AddObject turns a cell into a world position, so walls, placed
 * objects and the editor gizmos share one cell pitch, WallSize.x.
 */
using UnityEngine;
using System.Collections.Generic;
using Zalletro.Tools;
using Zalletro.Types;
using System.Linq;

namespace Zalletro.Managers
{
    /// <summary>Менеджер лабиринта</summary>
    /// <remarks>
    /// Для ориентации в пространстве используется координаты Y, для позиционирования по сетке матрицы - Y и X
    /// При генерации матрица последовательно увеличивается по X и Y
    /// Если по матрице смотреть построчно, то обход для сопоставления с двухмерным массивом будет выглядеть [0,0] [0,1] [0,2] ~ [1,0] [1,1] [1,2]...
    /// </remarks>
    public class MazeManager : MonoBehaviour
    {
        /// <summary>
        /// Only X sets the grid pitch, used for both the world X and Z of a cell; Y is read only to
        /// lift the editor gizmo boxes.
        /// </summary>
        [Tooltip("Размеры стен. X - масштаб, Y - высота")]
        public Vector2 WallSize = new Vector2(4, 2.5f); //двухмерный вектор, потому что X и Z у стен одинаковый, а Y отвечает за другой размер
        [Tooltip("Размеры лабиринта (нечётные)")]
        public Vector2Int MazeSize = new Vector2Int(31, 31);
        /// <summary>
        /// Opened together with the next cell along Y, so Gate.y + 1 must lie inside MazeSize.y; it
        /// is also the start point of the distance map.
        /// </summary>
        [Tooltip("Позиция входа")]
        public Vector2Int Gate = new Vector2Int(15, 0);
        [Header("Параметры генерации:")]
        [Tooltip("Базовая стена")]
        public GameObject WallPRF;
        [Tooltip("Контейнер для стен")]
        public Transform Walls;
        [Tooltip("Дополнительные проходы")]
        public bool AddPath = true;
        [Tooltip("Зерно генерации")]
        public int? Seed;
        /// <summary>
        /// Passed to Calculator.AddLoops, and only while AddPath is on.
        /// </summary>
        [Tooltip("Шанс дополнительных проходов")]
        public float CicleChance = 0.1f;
        /// <summary>
        /// Direct children of this object listed here survive ClearMaze; the children of Walls are
        /// removed regardless.
        /// </summary>
        [Tooltip("Список исключений при сбросе лабиринта")]
        public Transform[] ExcludeClearList;
        [Header("Параметры наполнения:")]
        [Tooltip("Базовый монстр")]
        public GameObject MonsterPRF;
        [Tooltip("Базовый питомец")]
        public GameObject PetPRF;
        [Tooltip("Событие записи новых целей в журнал")]
        public RecordEvent RecordEvent;
        [Tooltip("Правила генерации в тупиках")]
        public GeretarionRule[] DeadendRules;
        [Tooltip("Правила генерации в проходах")]
        public GeretarionRule[] CorridorRules;
        [Header("Отображение в редакторе:")]
        [Tooltip("Отображение визуализации лабиринта")]
        public bool DrawGizmoMaze = true;
        [Tooltip("Отображение визуализации - дистанции")]
        public bool DrawGizmoDists;
        [Tooltip("Цвет визуализации - лабиринт")]
        public Color GizmoColorMaze = Color.green;
        [Tooltip("Цвет визуализации - вход")]
        public Color GizmoColorEntrance = new Color(0,50,0);
        [Tooltip("Цвет визуализации - дистанции")]
        public Color GizmoColorDist = Color.green;
        [Header("Разное:")]
        [Tooltip("Выводить в лог")]
        public bool PrintLog;
        /// <summary>
        /// Indexed [x, y]; CreateMaze treats any value above 0 as a wall.
        /// </summary>
        [Tooltip("Лабиринт")]
        public int[,] Maze;
        [Tooltip("Тупики")]
        public List<(Vector2Int p, int d)> DeadEnds;
        [Header("Закрытые:")]
        [Tooltip("Дистанции")]
        private int[,] m_Dists;

        private void OnDrawGizmos()
        {
            // стены
            if (DrawGizmoMaze)
            {
                Gizmos.color = GizmoColorMaze;
                // With the defaults the box is 4 x 31 = 124 on both X and Z, and its height is
                // WallSize.x as well.
                Vector3 size = new Vector3(WallSize.x*MazeSize.x, WallSize.x, WallSize.x*MazeSize.y); //y равна размеру X, потому что в обычном квадрате глупо разделять размеры, а у нас объект не квадратный
                Vector3 pos = transform.position;
                // Cells are centred at index * WallSize.x, so with a pitch of 4 cell 0 spans -2 to
                // 2; shifting the centre by 124 / 2 - 2 = 60 makes the box cover -2 to 122,
                // exactly all 31 cells.
                pos.x += size.x / 2 - WallSize.x / 2; // -WallSize.x/2 используется потому что разница будет от названия стены, которое идёт с одного края стены
                pos.y += WallSize.y;
                pos.z += size.z / 2 - WallSize.x / 2; // -WallSize.x/2 используется потому что разница будет от названия стены, которое идёт с одного края стены
                Gizmos.DrawCube(pos, size);

                // вход
                Gizmos.color = GizmoColorEntrance;
                size = new Vector3(WallSize.x, WallSize.x, WallSize.x);
                pos = transform.position;
                // Same mapping as AddObject: the default gate (15, 0) lands at X 60, Z 0 with a
                // pitch of 4.
                pos.x += size.x * Gate.x;
                pos.y += WallSize.y;
                pos.z += size.z * Gate.y;
                Gizmos.DrawCube(pos, size);
            }
        }

        private void OnValidate()
        {
            // проходим по всем правилам и формируем их визуализацию
            if (DeadendRules != null)
            {
                foreach (var rule in DeadendRules)
                {
                    string pref = rule.Prefub != null ? rule.Prefub.name : "None";
                    string count = rule.Count.x == rule.Count.y ? $" [{rule.Count.x}]" : $" [{rule.Count.x}-{rule.Count.y}]";
                    string record = string.IsNullOrEmpty(rule.RecordName) ? "" : $" - {rule.RecordName}";
                    string state = rule.On ? "" : " [off]";
                    // Example: a prefab named Chest with Count (1, 3), RecordName Key and the rule
                    // off gives "Chest [1-3] - Key [off]"; equal bounds print a single number such
                    // as " [2]".
                    string last = $"{pref}{count}{record}{state}";
                    if (rule.Name != last) { rule.Name = last; }
                }
            }

            // проходим по всем правилам и формируем их визуализацию
            if (CorridorRules != null)
            {
                foreach (var rule in CorridorRules)
                {
                    string pref = rule.Prefub != null ? rule.Prefub.name : "None";
                    string count = rule.Count.x == rule.Count.y ? $" [{rule.Count.x}]" : $" [{rule.Count.x}-{rule.Count.y}]";
                    string record = string.IsNullOrEmpty(rule.RecordName) ? "" : $" - {rule.RecordName}";
                    string state = rule.On ? "" : " [off]";
                    string last = $"{pref}{count}{record}{state}";
                    if (rule.Name!= last) { rule.Name = last; }
                }
            }
        }

        /// <summary>Запуск генерации</summary>
        public void MakeMaze()
        {
            // генерация лабиринта
            Maze = Calculator.GenerateMaze(MazeSize.x, MazeSize.y, Seed);
            // добавление дополнительных проходов
            if (AddPath)
                Calculator.AddLoops(Maze, CicleChance);
            // вывод лабиринта в лог
            if (PrintLog)
                PrintMaze(Maze);
            // проход для входа
            Maze[Gate.x, Gate.y] = 0;
            // The cell behind the gate is cleared as well, so the entrance leads one cell inward;
            // with Gate (15, 0), cells (15, 0) and (15, 1) become 0. This has to happen before the
            // distance pass, which starts from Gate.
            Maze[Gate.x, Gate.y + 1] = 0;
            // определение дистанции до всех точек
            m_Dists = PathTools.GetDistances(Maze, Gate); // базовый выход
            // Dead ends are taken from the distance map, so they reflect the carved entrance and
            // any added loops.
            DeadEnds = PathTools.GetDeadEnds(m_Dists); // поиск тупиков
            // очистка лабиринта
            ClearMaze();
            // создание лабиринта
            CreateMaze();
            // размещение объекта в тупиках по приоритету
            WeightedQueue opts = new WeightedQueue(DeadEnds);
            // Rules run in array order and share one queue, so earlier rules pull their cells
            // first.
            foreach (var rule in DeadendRules)
            {
                if (rule.On && rule.Prefub != null)
                {
                    // The count is rolled from the rule's Count bounds; a result of 0 places
                    // nothing.
                    int count = Randomizer.Range(rule.Count);
                    // The journal event fires only when the rolled count is exactly 1, so a roll
                    // that gives several objects records none of them.
                    for (int i = 0; i < count; i++)
                    {
                        var res = opts.PullNext();
                        Vector2Int pos = res.Value;
                        // Placed objects are parented to this transform, so the next ClearMaze
                        // removes them unless they are listed in ExcludeClearList.
                        GameObject obj = AddObject(rule.Prefub, pos, transform);
                        // запись в журнал
                        if (count == 1 &&!string.IsNullOrEmpty(rule.RecordName))
                            RecordEvent?.Invoke(rule.RecordName, obj);
                    }
                }
            }

            // отообразть в штатном режиме
            DrawGizmoMaze = false;
        }

        /// <summary>Полная отчистка лабиринта от изменений</summary>
        private void ClearMaze()
        {
            // Only direct children are inspected; an excluded child keeps all of its own
            // descendants.
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Transform child = transform.GetChild(i);
                if (!ExcludeClearList.Contains(child))
                    Destroy(child.gameObject);
            }
            // чистка стен
            if (Walls != null)
            {
                for (int i = Walls.transform.childCount - 1; i >= 0; i--)
                    Destroy(Walls.transform.GetChild(i).gameObject);
            }
            else { Debug.Log("Для стен нет коробки"); }
        }

        /// <summary>Построение лабиринта</summary>
        private void CreateMaze()
        {
            //стены
            if (WallPRF != null && Walls != null)
            {
                for (int x = 0; x < MazeSize.x; x++)
                {
                    for (int y = 0; y < MazeSize.y; y++)
                    {
                        // Zero and negative values leave the cell empty.
                        if (Maze[x, y] > 0)
                            AddObject(WallPRF, new Vector2Int(x, y), Walls);
                    }
                }
            }
            else { Debug.LogWarning("Ебобо, а чем мне строить твой лабиринт?"); }
        }

        /// <summary>
        /// Maps cell (x, y) to world X = x * WallSize.x and Z = y * WallSize.x, measured from this
        /// object's position, with height taken from the prefab's own Y. For example, cell (2, 3)
        /// with a pitch of 4 lands at (+8, prefab Y, +12). A missing prefab logs a warning and
        /// returns null.
        /// </summary>
        private GameObject AddObject(GameObject pref, Vector2Int pos, Transform parent)
        {
            if (pref != null)
            {
                
                Vector3 objPos = transform.position;
                objPos.x += pos.x * WallSize.x;
                objPos.y += pref.transform.position.y;
                objPos.z += pos.y * WallSize.x;
                return Instantiate(pref, objPos, Quaternion.identity, parent);
            }
            else
            {
                Debug.LogWarning($"Объект пустой, не могу добавить");
                return null;
            }
        }

        /// <summary>
        /// Logs one X index per text line with Y running across it; a 1 prints as a block and any
        /// other value as its digits. It reads MazeSize, so the matrix must be at least that large.
        /// </summary>
        private void PrintMaze(int[,] matrix)
        {
            string txt = "";
            for (int x = 0; x < MazeSize.x; x++)
            {
                for (int y = 0; y < MazeSize.y; y++)
                {
                    if (matrix[x, y] == 1)
                        txt += "█";
                    else
                        txt += $"{matrix[x, y]}";
                }
                txt += "\n";
            }
            Debug.Log(txt);
        }
    }

    /// <summary>
    /// Describes one placement rule: when On and Prefub is set, MakeMaze places a rolled number of
    /// Prefub copies, and OnValidate rebuilds Name as the inspector label.
    /// </summary>
    [System.Serializable]
    public class GeretarionRule
    {
        [Tooltip("Имя правила")]
        [HideInInspector]
        public string Name;
        [Tooltip("Активность")]
        public bool On;
        [Tooltip("Шаблон объекта")]
        public GameObject Prefub;
        /// <summary>
        /// X and Y are the bounds handed to Randomizer.Range; when they are equal, the label shows
        /// a single number.
        /// </summary>
        [Tooltip("Сколько создать (от X до Y)")]
        public Vector2Int Count;
        [Tooltip("Имя для журнала (оставить пустым, если запись не нужна)")]
        public string RecordName;
    }
}
