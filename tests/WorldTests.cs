using System.Linq;
using UnityEngine;
using Xunit;
using Zalletro.Callings;
using Zalletro.Managers;

public class MazeTests : SceneTest
{
    private static MazeManager MakeMaze(GameObject root, out Journal journal)
    {
        journal = Make<Journal>(root, "GameMaster");
        MazeManager maze = Make<MazeManager>(root, "Maze");
        maze.MazeSize = new Vector2Int(11, 11);
        maze.Gate = new Vector2Int(5, 0);
        maze.Seed = 7;
        maze.WallPRF = Host.Prefab("Wall");
        maze.Walls = new GameObject("Walls").transform;
        maze.Walls.SetParent(root.transform);
        maze.DeadendRules = new[]
        {
            new GeretarionRule { On = true, Prefub = Host.Prefab("Monster"), Count = new Vector2Int(1, 2), RecordName = "Monster" },
        };
        maze.RecordEvent.AddListener(journal.WriteRecord);
        root.SetActive(true);
        return maze;
    }

    [Fact]
    public void MakeMazeBuildsWallsAndRecordsTheMonsterInTheJournal()
    {
        GameObject root = Root();
        MazeManager maze = MakeMaze(root, out Journal journal);

        maze.MakeMaze();
        Host.Frame();

        int walls = 0;
        for (int x = 0; x < 11; x++)
            for (int y = 0; y < 11; y++)
                if (maze.Maze[x, y] > 0) walls++;
        Assert.Equal(walls, maze.Walls.childCount);
        Assert.Equal(0, maze.Maze[5, 0]);
        Assert.Equal(0, maze.Maze[5, 1]);

        Transform monster = maze.transform.GetChild(0);
        Assert.Equal("Monster(Clone)", monster.name);
        Assert.Same(monster.gameObject, journal.RequestRecordPassport("Monster").GameObject);
        // The monster stands in the deepest dead end that the weighted pick chose: a dead end of the maze.
        Vector2Int cell = new Vector2Int(Mathf.RoundToInt(monster.position.x / maze.WallSize.x), Mathf.RoundToInt(monster.position.z / maze.WallSize.x));
        Assert.Contains(maze.DeadEnds, d => d.p == cell);
    }

    [Fact]
    public void TheSameSeedGivesTheSameMazeAndARemakeClearsTheOldOne()
    {
        GameObject root = Root();
        MazeManager maze = MakeMaze(root, out _);

        maze.MakeMaze();
        int[,] first = (int[,])maze.Maze.Clone();
        Host.Frame();
        maze.MakeMaze();
        Host.Frame();

        Assert.Equal(first.Cast<int>(), maze.Maze.Cast<int>());
        Assert.Equal(1, maze.transform.childCount);
        Assert.Equal(first.Cast<int>().Count(c => c > 0), maze.Walls.childCount);
    }
}
