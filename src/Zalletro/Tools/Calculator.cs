/*
 * Builds grid mazes as int matrices in which 1 is wall and 0 is passage. GenerateMaze fills the
 * grid with walls and lets Carve dig a tree of passages from (1,1). AddLoops can then open some
 * walls to join passages, using GetSumAround to count the wall cells around each one. Every random
 * choice goes through Randomizer, which GenerateMaze reseeds when it is given a seed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zalletro.Tools
{
    public static class Calculator
    {
        /// <summary> Возвращает сколько ячеек (1) находится вокруг </summary>
        public static int GetSumAround(int[,] matrix, int centerX, int centerY, bool include = true)
        {
            // No bounds are checked, so the center must be at least one cell from every edge.
            // AddLoops meets this by scanning only interior cells.
            var offsets = new List<(int x, int y)>
            {
                (0, 1), (0, -1), (1, 0), (-1, 0), (1, 1), (-1, -1), (1, -1), (-1, 1)
            };

            if (include) //false = стандартное окружение из 8 ячеек
                offsets.Add((0, 0));

            var sum = 0;
            foreach (var (gx, gy) in offsets)
            {
                var checkX = centerX + gx;
                var checkY = centerY + gy;
                var targetCell = matrix[checkX, checkY];
                // Clamping counts any value above 1 as 1 and any value below 0 as 0.
                targetCell = Math.Max(Math.Min(targetCell, 1), 0);
                sum += targetCell;
            }
            return sum;
        }

        /// <summary> Добавляет циклы в карту </summary>
        public static void AddLoops(int[,] matrix, float cicleChance = 0.1f)
        {
            int width = matrix.GetLength(0);
            int height = matrix.GetLength(1);

            for (int x = 1; x < width - 1; x++)
            {
                for (int y = 1; y < height - 1; y++)
                {
                    // A sum of 3 with the center included means exactly two wall neighbours, and
                    // the next test requires them to be opposite each other. For example, a wall
                    // at (3,2) with walls only at (3,1) and (3,3) qualifies.
                    if (matrix[x, y] == 1 && GetSumAround(matrix, x, y) == 3)
                    {
                        if ((matrix[x, y - 1] == 1 && matrix[x, y + 1] == 1) || (matrix[x - 1, y] == 1 && matrix[x + 1, y] == 1))
                        {
                            if (Randomizer.Next() < cicleChance)
                            {
                                // Opening this wall joins the passages on both sides into a loop.
                                // The scan sees the change in the sums of later cells.
                                matrix[x, y] = 0;
                            }
                        }
                    }
                }
            }
        }

        /// <summary> Генератор карт типо уроборос (2 на 1)</summary>
        public static int[,] GenerateMaze(int width, int height, int? seed = null)
        {
            if (seed != null)
            {
                Randomizer.SetSeed(seed);
            }

            // Корректируем размеры для метода
            width = width % 2 == 1 ? width : width + 1;
            // Rounding to odd sizes puts rooms on odd coordinates inside a wall border: 10×6
            // becomes 11×7, with 15 rooms.
            height = height % 2 == 1 ? height : height + 1;

            // Инициализируем матрицу (0 = проход, 1 = стена)
            int[,] maze = new int[width, height];
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    maze[x, y] = 1;
                }
            }

            // Выбираем начальную точку (нечетные координаты)
            int startX = 1;
            int startY = 1;
            maze[startX, startY] = 0;

            // Запускаем рекурсивный метод
            Carve(maze, startX, startY);

            return maze;
        }
        private static void Carve(int[,] maze, int x, int y)
        {
            // Steps of two jump between odd rooms, and the cell halfway is the wall between them.
            // A room is opened only while it is still a wall, so each room is entered once and the
            // passages form a tree.
            var directions = new List<(int dx, int dy)>
            {
                (0, 2),  // вверх
                (0, -2), // вниз
                (2, 0),  // вправо
                (-2, 0)  // влево
            };

            // Перемешиваем направления для случайности
            Randomizer.Shuffle(directions);

            int width = maze.GetLength(0);
            int height = maze.GetLength(1);

            foreach (var dir in directions)
            {
                int newX = dir.dx + x;
                int newY = dir.dy + y;

                // Проверяем, что новая точка в пределах и является стеной
                bool inBounds = newX > 0 && newX < width && newY > 0 && newY < height;
                bool isWall = inBounds && maze[newX, newY] == 1;

                if (inBounds && isWall)
                {
                    // Убираем стену между текущей точкой и новой
                    maze[x + (dir.dx / 2), y + (dir.dy / 2)] = 0;
                    maze[newX, newY] = 0;

                    // Продолжаем рекурсию
                    Carve(maze, newX, newY);
                }
            }
        }
    }
}
