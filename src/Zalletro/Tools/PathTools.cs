/*
 * Grid pathfinding and path shaping for a maze held as an int array indexed [x, y]. FindPath runs
 * A* over weighted cells. GetDistances floods a cost map outward from one cell, and GetWay,
 * GetSearchPath and GetDeadEnds read such maps, treating 1 as a wall. OptimizePath turns a
 * corner-heavy point list into a shorter one with cut corners, and the ConvertPos helpers map
 * between grid cells and Vector3 positions scaled by wallSize. FindPath also reuses static node
 * grids and a queue from one call to the next.
 */
using Zalletro.Types;
using Zalletro.World;
using System.Collections.Generic;
using UnityEngine;

namespace Zalletro.Tools
{
    public static class PathTools
    {
        /// <summary>
        /// Order matters: the code tests the index, with i &lt; 4 meaning an orthogonal step and i
        /// &gt;= 4 a diagonal one.
        /// </summary>
        private static readonly Vector2Int[] m_Directions =
        {
                new(0, 1), new(0, -1), new(1, 0), new(-1, 0),
                new(1, 1), new(1, -1), new(-1, 1), new(-1, -1)
        };

        /// <summary>
        /// Holds one node array per grid size, created on first use and kept afterwards; a later
        /// call with the same size only resets it.
        /// </summary>
        private static readonly Dictionary<(int w, int h), PathNode[,]> m_NodeGrids
            = new();
        /// <summary>
        /// Shared by every FindPath call and cleared at its start, so calls must not overlap.
        /// </summary>
        private static readonly PriorityQueue<Vector2Int, float> m_CachedQueue
            = new();

        private class PathNode
        {
            public Vector2Int Position;
            /// <summary>
            /// MaxValue marks a cell not yet reached; any real route cost is lower and replaces it.
            /// </summary>
            public float GCost = float.MaxValue;
            public PathNode Parent;

            public PathNode(Vector2Int position)
            {
                Position = position;
            }
        }

        // WALLS GRID ====================================================

        public static List<Vector2Int> FindPath(int[,] grid, Vector2Int start, Vector2Int target)
        {
            // The first dimension is x and the second y. start and target must lie inside the
            // grid, since they index the node array without a bounds check.
            int w = grid.GetLength(0);
            int h = grid.GetLength(1);
            List<Vector2Int> path = new();

            // Узлы (PathNode)
            if (m_NodeGrids.TryGetValue((w, h), out var nodes))
            {
                // Сбрасываем GCost/Parent для всех узлов
                for (int x = 0; x < w; x++)
                    for (int y = 0; y < h; y++)
                    {
                        nodes[x, y].GCost = float.MaxValue;
                        nodes[x, y].Parent = null;
                    }
            }
            else
            {
                var newNodes = new PathNode[w, h];
                for (int x = 0; x < w; x++)
                    for (int y = 0; y < h; y++)
                        newNodes[x, y] = new(new(x, y));

                m_NodeGrids[(w, h)] = newNodes;
                nodes = newNodes;
            }

            // Очередь (PriorityQueue)
            var queue = m_CachedQueue;
            queue.Clear();

            var startNode = nodes[start.x, start.y];
            startNode.GCost = 0f;
            queue.Enqueue(start, 0);

            bool found = false;

            // Основной цикл A*
            while (queue.Count > 0)
            {
                // A cell is queued again whenever a cheaper route to it is found, and its older
                // entries still come out later and expand it again.
                var current = queue.Dequeue();
                var currNode = nodes[current.x, current.y];

                // The search stops the first time target leaves the queue. If start equals target
                // this happens at once and the path is just [start].
                if (current == target)
                {
                    found = true;
                    break;
                }

                for (int i = 0; i < m_Directions.Length; i++)
                {
                    var dir = m_Directions[i];
                    int nx = current.x + dir.x;
                    int ny = current.y + dir.y;

                    if (nx < 0 || nx >= w || ny < 0 || ny >= h)
                        continue;

                    int cell = grid[nx, ny];
                    // Cells of 999 or more are walls, but the target itself may still be entered,
                    // so a path can end on a blocked cell.
                    if (cell >= 999 && new Vector2Int(nx, ny) != target)
                        continue;

                    // Диагональное ограничение
                    if (i >= 4 && (grid[current.x + dir.x, current.y] >= 999
                        || grid[current.x, current.y + dir.y] >= 999))
                        continue;

                    // A diagonal step was allowed above only if both orthogonal cells beside it
                    // are open, so paths never cut a wall corner. The entered cell's value is the
                    // step cost, and a diagonal adds 0.414: on cells of 1, a straight step costs 1
                    // and a diagonal 1.414.
                    float stepCost = (i < 4) ? cell : (cell + 0.414f);
                    float newGScore = currNode.GCost + stepCost;

                    var neighbor = nodes[nx, ny];
                    if (newGScore < neighbor.GCost)
                    {
                        neighbor.GCost = newGScore;
                        neighbor.Parent = currNode;

                        // Straight-line distance to the target is added to the route cost for
                        // queue order, so when costs tie, cells nearer the target are expanded
                        // first.
                        float heuristic = Vector2Int.Distance(neighbor.Position, target);
                        queue.Enqueue(neighbor.Position, newGScore + heuristic);
                    }
                }
            }

            // With no route the returned list is empty rather than null.
            if (!found) return path;

            // Восстанавливаем путь
            var backNode = nodes[target.x, target.y];
            // Follows Parent links back from the target. The start is added after the loop because
            // the loop stops on reaching it, and the reverse makes the list run from start to
            // target.
            while (backNode != startNode)
            {
                path.Add(backNode.Position);
                backNode = backNode.Parent;
            }
            path.Add(start);
            path.Reverse();
            return path;
        }

        // FORMAT  =======================================================================

        /// <summary> Убрать повторяющиеся на прямых линиях точки для оптимизации пути </summary>
        public static List<Vector3> OptimizePath(List<Vector3> poses, bool modeXZ = true)
        {
            // Lists of fewer than three points are returned as the same instance, not a copy.
            if (poses.Count < 3) return poses;


            List<Vector3> arc = new() { poses[0] };

            // First pass: each inner point b is judged against its neighbours a and c. A middle
            // point on a straight line is dropped, and a corner is replaced by an entry point
            // before b and an exit point after it.
            for (int i = 2; i < poses.Count; i++)
            {
                var a = poses[i - 2];
                var b = poses[i - 1];
                var c = poses[i];

                var ab = (b - a).normalized;
                var bc = (c - b).normalized;

                if (Vector3.Dot(ab, bc) > 0.999f)   // почти параллельны
                    continue;

                // длина фила в зависимости от того ровный ли путь
                var cornerR = modeXZ
                    ? Mathf.Abs(ab.x) > .1f && Mathf.Abs(ab.z) > .1f ? .7071f : .5f
                    : Mathf.Abs(ab.x) > .1f && Mathf.Abs(ab.y) > .1f ? .7071f : .5f;

                // The offset is 0.7071 along a diagonal segment (both plane components above 0.1)
                // and 0.5 along a straight one. modeXZ picks the X-Z plane, otherwise X-Y, and a
                // diagonal of 0.7071 moves half a cell on each axis. Example: a=(0,0,0),
                // b=(1,0,0), c=(1,0,1) gives entry (0.5,0,0) and exit (1,0,0.5).
                var cornerL = modeXZ
                    ? Mathf.Abs(bc.x) > .1f && Mathf.Abs(bc.z) > .1f ? .7071f : .5f
                    : Mathf.Abs(bc.x) > .1f && Mathf.Abs(bc.y) > .1f ? .7071f : .5f;

                // внутренний угол: вход, центр, выход
                var enter = b - ab * cornerR;
                var exit = b + bc * cornerL;

                // Points within 0.01 of the last kept point are skipped, so neighbouring corners
                // that share an entry or exit point do not add it twice.
                if (Vector3.Distance(arc[^1], enter) > 0.01f) arc.Add(enter);
                if (Vector3.Distance(arc[^1], exit) > 0.01f) arc.Add(exit);
            }

            // последняя точка
            if (Vector3.Distance(arc[^1], poses[^1]) > 0.01f) arc.Add(poses[^1]);



            // Second pass: an arc point is dropped when the direction from the last kept point to
            // it and the direction onward to the next point agree beyond a dot product of 0.999.
            List<Vector3> result = new() { arc[0] };

            for (int i = 1; i < arc.Count - 1; i++)
            {
                var v1 = (arc[i] - result[^1]).normalized;
                var v2 = (arc[i + 1] - arc[i]).normalized;

                if (Vector3.Dot(v1, v2) <= 0.999f)  // не коллинеарны
                    result.Add(arc[i]);
            }
            result.Add(arc[^1]);
            return result;
        }

        // PATH ==========================================================

        public static int[,] GetDistances(int[,] grid, Vector2Int start)
        {
            var w = grid.GetLength(0);
            var h = grid.GetLength(1);
            // Works on a copy of the grid. In the input, 1 marks a wall, negative cells are never
            // entered, and other values add extra cost. Reached cells are overwritten with
            // negative distances from start.
            var result = grid.Clone() as int[,];
            // Wait counter per cell: a cell entered with extra cost c is put back in the queue c-1
            // more times before it expands, so costly cells spread later, as in a weighted
            // wavefront.
            var stack = new int[w, h];
            var queue = new Queue<Vector2Int>();
            result[start.x, start.y] = 0;
            queue.Enqueue(start);

            while (queue.Count > 0)
            {
                var position = queue.Dequeue();
                if (stack[position.x, position.y] > 0)
                {
                    stack[position.x, position.y]--;
                    queue.Enqueue(position);
                    continue;
                }

                for (int i = 0; i < m_Directions.Length; i++)
                {
                    var order = m_Directions[i];
                    var cell = new Vector2Int(position.x + order.x, position.y + order.y);
                    if (cell.x >= 0 && cell.x < w && cell.y >= 0 && cell.y < h)
                    {
                        var cost = result[cell.x, cell.y];
                        // Reached cells hold negative values and fail this test, so every cell
                        // except start is written at most once.
                        if (cost >= 0 && cost != 1)
                        {
                            if (i >= 4 && (result[position.x + order.x, position.y] == 1
                                        || result[position.x, position.y + order.y] == 1))
                                continue;

                            // Example: from a cell at -2, an open neighbour (0) gets -3, and a
                            // neighbour of cost 2 gets -5 with a wait of 1.
                            var value = result[position.x, position.y] - cost - 1;
                            if (value < 0)
                            {
                                result[cell.x, cell.y] = value;
                                stack[cell.x, cell.y] = cost - 1;
                                queue.Enqueue(cell);
                            }
                        }
                    }
                }
            }
            // The start cell holds 0 and so passes the entry test. A neighbour can overwrite it,
            // and this line puts it back to 0.
            result[start.x, start.y] = 0;
            return result;
        }

        /// <summary>
        /// From start, repeatedly steps to the first orthogonal neighbour that holds exactly the
        /// current value plus one. It stops at target, or when no such neighbour exists, in which
        /// case the list ends short of target. Each step raises the value by one, so no cell
        /// repeats and the walk ends.
        /// </summary>
        public static List<Vector2Int> GetWay(int[,] maze, Vector2Int start, Vector2Int target)
        {
            var path = new List<Vector2Int>();
            var width = maze.GetLength(0);
            var height = maze.GetLength(1);
            var currentPos = start;
            path.Add(currentPos);
            while (currentPos != target)
            {
                var found = false;
                var current = maze[currentPos.x, currentPos.y];
                for (int i = 0; i < m_Directions.Length; i++)
                    if (i < 4)
                    {
                        var dir = m_Directions[i];
                        var nx = currentPos.x + dir.x;
                        var ny = currentPos.y + dir.y;
                        // Only the first four directions are tried, in +y, -y, +x, -x order, and
                        // the first match wins.
                        if (nx >= 0 && nx < width && ny >= 0 && ny < height && maze[nx, ny] == current + 1)
                        {
                            currentPos = new Vector2Int(nx, ny);
                            path.Add(currentPos);
                            found = true;
                            break;
                        }
                    }

                if (!found) break;
            }
            return path;
        }

        /// <summary>
        /// Extends a copy of initialPath by up to searchDepth cells. It goes straight on while the
        /// next cell is walkable, and otherwise takes the first orthogonal walkable neighbour other
        /// than the cell it came from. A null maze, a null path or an empty path returns
        /// initialPath itself.
        /// </summary>
        public static List<Vector2Int> GetSearchPath(int[,] maze, List<Vector2Int> initialPath, int searchDepth = 10)
        {
            if (maze == null || initialPath == null || initialPath.Count < 1)
                return initialPath;

            var newPath = new List<Vector2Int>(initialPath);
            var end = initialPath[^1];
            // lastDir holds the previous cell, not a direction. With a one-cell path it equals
            // end, so forward is zero and the first step comes from the neighbour scan.
            var lastDir = initialPath.Count > 1 ? initialPath[^2] : end;

            for (int i = 0; i < searchDepth; i++)
            {
                var nextPos = Vector2Int.zero;
                bool found = false;

                var forward = end - lastDir;
                if (forward != Vector2Int.zero && IsWalkable(maze, end + forward))
                {
                    nextPos = end + forward;
                    found = true;
                }
                else
                {
                    for (int j = 0; j < m_Directions.Length; j++)
                        if (j < 4)
                        {
                            var dir = m_Directions[j];
                            var candidate = end + dir;
                            // Skipping the previous cell prevents an immediate step back, but
                            // cells visited earlier can still be entered again.
                            if (candidate == lastDir) continue;
                            if (IsWalkable(maze, candidate))
                            {
                                nextPos = candidate;
                                found = true;
                                break;
                            }
                        }
                }
                if (!found) break;

                newPath.Add(nextPos);
                lastDir = end;
                end = nextPos;
            }
            return newPath;
        }

        /// <summary>
        /// Scans only interior cells, leaving out the outer ring, and keeps cells for which
        /// Calculator.GetSumAround returns 7. Depth is the negated cell value, so on a map from
        /// GetDistances, whose reached cells are negative, the farthest cells sort first.
        /// </summary>
        public static List<(Vector2Int pos, int depth)> GetDeadEnds(int[,] maze)
        {
            var result = new List<(Vector2Int pos, int depth)>();
            var w = maze.GetLength(0);
            var h = maze.GetLength(1);

            for (int x = 1; x < w - 1; x++)
                for (int y = 1; y < h - 1; y++)
                    if (Calculator.GetSumAround(maze, x, y, true) == 7)   // четвёрка или одинарный тупик
                        result.Add((pos: new(x, y), maze[x, y] * -1));
            result.Sort((x, y) => (y.depth).CompareTo(x.depth));
            return result;
        }

        // ПРОВЕРКА НА ДОСТУПНОСТЬ
        private static bool IsWalkable(int[,] maze, Vector2Int p)
        {
            // Any in-bounds cell other than 1 counts as walkable, including negative distance
            // values.
            int w = maze.GetLength(0);
            int h = maze.GetLength(1);
            return p.x >= 0 && p.x < w &&
                   p.y >= 0 && p.y < h &&
                   maze[p.x, p.y] != 1;
        }

        // CONVERTORS ====================================================

        public static Vector2Int ConvertPos(Vector3 pos, int wallSize)
        {
            // Divides x and z by wallSize and rounds. System.Math.Round sends halves to the even
            // number, so x 5 with wallSize 2 gives 2.5 and then 2.
            var x = (int)System.Math.Round(pos.x / wallSize);
            var y = (int)System.Math.Round(pos.z / wallSize);
            return new(x, y);
        }

        public static Vector3 ConvertPos(Vector2Int pos, int wallSize, Transform local = null)
        {
            // Grid y goes onto the Vector3 y axis with z at 0, unlike the overload above, which
            // reads z; both axes are shifted by 0.5. A given Transform converts the point from its
            // local space to world space, and a destroyed Transform counts as absent.
            var x = pos.x * wallSize;
            var y = pos.y * wallSize;
            var post = new Vector3(x + 0.5f, y + 0.5f, 0);
            return local ? local.TransformPoint(post) : post;
        }

        public static List<Vector3> ConvertPoses(List<Vector2Int> poses, int wallSize,
                                            Transform local = null)
        {
            var result = new List<Vector3>();
            foreach (var pos in poses)
                result.Add(ConvertPos(pos, wallSize, local));
            return result;
        }

        public static void ConvertToLocal(Transform maze, List<Vector3> poses)
        {
            for (int i = 0; i < poses.Count; i++)
            {
                // Переводит локальные координаты (по лабиринту) в мировые (для движка)
                var worldPoint = maze.TransformPoint(poses[i]); 
                // Every point is set to a world height of 1 after the transform, whatever height
                // it had.
                worldPoint.y = 1f;
                poses[i] = worldPoint;
            }
        }
    }
}
