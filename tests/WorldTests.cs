/*
 * Tests for a game world: maze building and its journal records, target vision and alarms, pooled
 * and local sound, prefab making by rule, a monster-catches-player cutscene, grid pathfinding and
 * the shared tool classes. Scene tests build objects under an inactive Root, wire fields and
 * listeners, and only then activate it, so enable-time code sees finished set-up. They then call a
 * method, step the inherited Host by frames or simulated seconds, and compare recorded events,
 * child objects or returned values with expected ones. Pure path and tool tests call static
 * helpers directly on small hand-made grids and lists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using Zalletro.Callings;
using Zalletro.Controllers;
using Zalletro.Controllers.Controls;
using Hero = Zalletro.Controllers.Player;
using Zalletro.Emitters;
using Zalletro.Managers;
using Zalletro.Receivers;
using Zalletro.Tools;
using Zalletro.Types;
using Zalletro.World.Logics;
using Zalletro.World.Obstacles;
using Zalletro.World.Targets;
using GeretarionRule = Zalletro.Managers.GeretarionRule;
using MakerRule = Zalletro.Emitters.GeretarionRule;

/// <summary>
/// Maze tests share one builder: an 11 by 11 maze with a fixed seed and a dead-end rule that makes
/// monsters and reports them to a journal.
/// </summary>
public class MazeTests : SceneTest
{
    /// <summary>
    /// Builds a Journal and a MazeManager under root. The gate at (5, 0) sits on the bottom edge,
    /// and seed 7 makes every call give the same layout. The single dead-end rule places 1 to 2
    /// "Monster" prefabs and records them under the name "Monster". Root is activated only after
    /// every field is set.
    /// </summary>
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
        // The listener is wired before any maze is made, so each object the rule creates reaches
        // the journal through WriteRecord.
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
        // One frame lets the made walls and monster settle before they are counted.
        Host.Frame();

        // Every cell with a positive value should have exactly one wall object under Walls.
        int walls = 0;
        for (int x = 0; x < 11; x++)
            for (int y = 0; y < 11; y++)
                if (maze.Maze[x, y] > 0) walls++;
        Assert.Equal(walls, maze.Walls.childCount);
        // The gate cell and the cell just inside it must both stay open (0), or the maze could not
        // be entered.
        Assert.Equal(0, maze.Maze[5, 0]);
        Assert.Equal(0, maze.Maze[5, 1]);

        // The monster is expected as the maze's first child, not under Walls.
        Transform monster = maze.transform.GetChild(0);
        Assert.Equal("Monster(Clone)", monster.name);
        Assert.Same(monster.gameObject, journal.RequestRecordPassport("Monster").GameObject);
        // The monster stands in the deepest dead end that the weighted pick chose: a dead end of the maze.
        Vector2Int cell = new Vector2Int(Mathf.RoundToInt(monster.position.x / maze.WallSize.x), Mathf.RoundToInt(monster.position.z / maze.WallSize.x));
        // The cell divides both world x and z by WallSize.x, treating cells as square; d.p is the
        // dead end's cell.
        Assert.Contains(maze.DeadEnds, d => d.p == cell);
    }

    [Fact]
    public void TheSameSeedGivesTheSameMazeAndARemakeClearsTheOldOne()
    {
        GameObject root = Root();
        MazeManager maze = MakeMaze(root, out _);

        maze.MakeMaze();
        // Clone takes a snapshot, so a second MakeMaze writing into the same array cannot alter
        // what is compared.
        int[,] first = (int[,])maze.Maze.Clone();
        Host.Frame();
        maze.MakeMaze();
        Host.Frame();

        Assert.Equal(first.Cast<int>(), maze.Maze.Cast<int>());
        // Exactly one child after the remake: the first monster is gone, and this seed yields a
        // single monster.
        Assert.Equal(1, maze.transform.childCount);
        Assert.Equal(first.Cast<int>().Count(c => c > 0), maze.Walls.childCount);
    }
}

/// <summary>Small scene builders shared by the world tests.</summary>
public abstract class WorldScene : SceneTest
{
    /// <summary>
    /// The physics layer given to every target; masks in these tests are built as 1 &lt;&lt; Layer
    /// so they hit only it.
    /// </summary>
    protected const int Layer = 8;

    /// <summary>
    /// Creates a child of root at a world position and adds the extra types first, so they exist
    /// before T is added. T is then fetched or added; asking for Transform returns the transform
    /// every GameObject has.
    /// </summary>
    protected static T Put<T>(GameObject root, string name, Vector3 position, params System.Type[] types) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(root.transform);
        go.transform.position = position;
        foreach (System.Type type in types)
            go.AddComponent(type);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>A target with a sphere collider on the target layer; tags go to its Metadata (none: no Metadata).</summary>
    protected static T Target<T>(GameObject root, string name, Vector3 position, params string[] tags) where T : Component
    {
        // The sphere collider comes with the object, and the layer is set so vision and alarm
        // masks can hit it.
        GameObject go = new GameObject(name, typeof(SphereCollider));
        go.layer = Layer;
        go.transform.SetParent(root.transform);
        go.transform.position = position;
        // With no tags the target gets no Metadata at all; tests use such targets (Ghost, Box,
        // Wall) as blockers that match no filter.
        if (tags.Length > 0)
            Set(go.AddComponent<Metadata>(), "Metatags", tags);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Writes the Metatags field by name through Set and returns the same object, so it can wrap an
    /// object initialiser inline.
    /// </summary>
    protected static T Tags<T>(T alert, params string[] tags)
    {
        Set(alert, "Metatags", tags);
        return alert;
    }

    /// <summary>
    /// The clip has seconds × 1000 samples at 1000 Hz, mono, so its length in seconds equals the
    /// argument: the default gives 1000 samples, one second.
    /// </summary>
    protected static AudioClip Clip(string name, float seconds = 1f) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
}

public class WorldVisionTests : WorldScene
{
    /// <summary>
    /// Each entry is the event's param, a space and the target's name (or "null"). xUnit makes a
    /// fresh instance per test, so the list starts empty, and whole sequences are compared, so
    /// order matters.
    /// </summary>
    private readonly List<string> m_Events = new List<string>();

    /// <summary>
    /// A detect scope with a range and a loss delay in seconds, tagged with one filter. Its find
    /// and lost params are "find" and "lost", which prefix the recorded events.
    /// </summary>
    private TargetDetect Scope(float range, float delayLost, string tag)
    {
        TargetDetect scope = Tags(new TargetDetect { Range = range, DelayLost = delayLost, ParamFind = "find", ParamLost = "lost", EventFind = new TargetEvent(), EventLost = new TargetEvent() }, tag);
        scope.EventFind.AddListener((t, p) => m_Events.Add(p + " " + (t == null ? "null" : t.name)));
        scope.EventLost.AddListener((t, p) => m_Events.Add(p + " " + (t == null ? "null" : t.name)));
        return scope;
    }

    /// <summary>
    /// An eye at the origin that sees only the target layer and reports to the given scopes in
    /// their order.
    /// </summary>
    private TargetVision Eye(GameObject root, params TargetDetect[] scopes)
    {
        TargetVision eye = Put<TargetVision>(root, "Eye", Vector3.zero);
        eye.TargetMask = 1 << Layer;
        eye.ListeningTargets = scopes;
        return eye;
    }

    [Fact]
    public void TheRayFindsTheNearestTargetOnceAndLosesItWhenItChangesOrLeaves()
    {
        GameObject root = Root();
        // The eye sits at the origin with the targets on the +z axis; the nearer Cat at 6 stands
        // in front of Dog at 8.
        Eye(root, Scope(10f, 0f, "Target/Lived"));
        BaseTarget cat = Target<BaseTarget>(root, "Cat", new Vector3(0, 0, 6), "Target/Lived/Cat");
        BaseTarget dog = Target<BaseTarget>(root, "Dog", new Vector3(0, 0, 8), "Target/Lived/Dog");
        root.SetActive(true);

        // Each 0.2 s step gives vision time to notice a change: Cat is found first, disabling it
        // reports "lost Cat" then "find Dog", and moving Dog to 12, past range 10, loses it.
        Host.Run(0.2f);
        cat.gameObject.SetActive(false);
        Host.Run(0.2f);
        dog.transform.position = new Vector3(0, 0, 12);
        Host.Run(0.2f);

        Assert.Equal(new[] { "find Cat", "lost Cat", "find Dog", "lost Dog" }, m_Events);
    }

    [Fact]
    public void TheRayLosesATargetPastItsScopeAndATargetWithoutMetadataHidesItOnce()
    {
        GameObject root = Root();
        // Two scopes: lived targets only within 4, items within 20. Cat at 3 is within the lived
        // range; Box has no Metadata and starts hidden at z 1, in front of Cat.
        Eye(root, Scope(4f, 0f, "Target/Lived"), Scope(20f, 0f, "Target/Item"));
        BaseTarget cat = Target<BaseTarget>(root, "Cat", new Vector3(0, 0, 3), "Target/Lived/Cat");
        BaseTarget box = Target<BaseTarget>(root, "Box", new Vector3(0, 0, 1));
        box.gameObject.SetActive(false);
        root.SetActive(true);

        Host.Run(0.2f);
        // At z 6 Cat is outside its own scope's 4 though inside the item scope's 20, and the test
        // expects it lost; at 3 it is found again.
        cat.transform.position = new Vector3(0, 0, 6);
        Host.Run(0.2f);
        cat.transform.position = new Vector3(0, 0, 3);
        Host.Run(0.2f);
        // The untagged Box blocks the ray, so Cat is lost once. Later disabling both adds no
        // second "lost Cat", and Box, matching no filter, never raises a find.
        box.gameObject.SetActive(true);
        Host.Run(0.2f);
        box.gameObject.SetActive(false);
        cat.gameObject.SetActive(false);
        Host.Run(0.2f);

        Assert.Equal(new[] { "find Cat", "lost Cat", "find Cat", "lost Cat" }, m_Events);
    }

    [Fact]
    public void TheSectorSeesWithinItsAngleAndInSightAndLosesAfterTheDelayUnlessSeenAgain()
    {
        GameObject root = Root();
        // A one-second loss delay, so a target out of sight for less than a second is kept.
        TargetVision eye = Eye(root, Scope(10f, 1f, "Target/Lived"));
        eye.SectorRayOn = true;
        // Cat starts far off to the side at (5, 0, 1), where the sector is expected to see
        // nothing; Wall is an untagged blocker halfway to where Cat moves next.
        BaseTarget cat = Target<BaseTarget>(root, "Cat", new Vector3(5, 0, 1), "Target/Lived/Cat");
        BaseTarget wall = Target<BaseTarget>(root, "Wall", new Vector3(0, 0, 2.5f));
        wall.gameObject.SetActive(false);
        root.SetActive(true);

        Host.Run(0.2f);
        Assert.Empty(m_Events);
        cat.transform.position = new Vector3(0, 0, 5);
        Host.Run(0.2f);
        Assert.Equal(new[] { "find Cat" }, m_Events);

        // Blocked for 0.5 s and then visible again, Cat is not lost: seeing it anew within the
        // delay keeps it.
        wall.gameObject.SetActive(true);
        Host.Run(0.5f);
        wall.gameObject.SetActive(false);
        Host.Run(2f);
        Assert.DoesNotContain("lost Cat", m_Events);

        // Blocked again, the loss waits: nothing at 0.9 s, and "lost Cat" only once the further
        // 0.2 s passes the 1 s delay.
        wall.gameObject.SetActive(true);
        Host.Run(0.9f);
        Assert.DoesNotContain("lost Cat", m_Events);
        Host.Run(0.2f);
        Assert.Equal("lost Cat", m_Events.Last());
    }

    [Fact]
    public void TheAlarmsAnswerTheFirstMatchingAlertOnlyForOthersOnTheirLayer()
    {
        GameObject root = Root();
        TargetAlarm alarm = Put<TargetAlarm>(root, "Alarm", Vector3.zero);
        alarm.TargetOn = true;
        alarm.TargetMask = 1 << Layer;
        // Alerts are listed most specific first: "pet" for the Cat tag, then "life" for any lived
        // tag. The test expects Cat to answer only the first alert that matches, not both.
        alarm.ListeningTargets = new[] { Alert(new TargetAlert { ParamFind = "pet" }, "Target/Lived/Cat"), Alert(new TargetAlert { ParamFind = "life" }, "Target/Lived") };
        // A logic alarm on the same object listens for pulses; Main is set to root, and the test
        // expects a pulse under root to raise nothing.
        LogicAlarm logicAlarm = alarm.gameObject.AddComponent<LogicAlarm>();
        logicAlarm.LogicOn = true;
        logicAlarm.LogicMask = 1 << Layer;
        logicAlarm.Main = root.transform;
        LogicAlert boom = Tags(new LogicAlert { paramFind = "boom", EventFind = new LogicEvent() }, "Logic/Pulse");
        boom.EventFind.AddListener((l, p) => m_Events.Add(p + " " + l.name));
        logicAlarm.ListeningLogics = new[] { boom };

        GameObject outside = Root();
        Pulse pulse = Target<Pulse>(outside, "Pulse", Vector3.zero, "Logic/Pulse/Small");
        BaseTarget bird = Target<BaseTarget>(root, "Bird", Vector3.zero, "Target/Lived/Bird");
        // Bird keeps its tags but is moved off the target layer, so the masks are expected to
        // ignore it.
        bird.gameObject.layer = 0;
        // The expected answers: Cat gives "pet", Dog gives "life", and the outside Pulse gives
        // "boom". Ghost (no Metadata), Tail (under the alarm itself), OwnPulse (under Main) and
        // Bird (layer 0) give nothing.
        Collider[] others =
        {
            Target<BaseTarget>(root, "Cat", Vector3.zero, "Target/Lived/Cat").GetComponent<Collider>(),
            Target<BaseTarget>(root, "Dog", Vector3.zero, "Target/Lived/Dog").GetComponent<Collider>(),
            Target<BaseTarget>(root, "Ghost", Vector3.zero).GetComponent<Collider>(),
            Target<BaseTarget>(alarm.gameObject, "Tail", Vector3.zero, "Target/Lived/Cat").GetComponent<Collider>(),
            Target<Pulse>(root, "OwnPulse", Vector3.zero, "Logic/Pulse").GetComponent<Collider>(),
            pulse.GetComponent<Collider>(),
            bird.GetComponent<Collider>(),
        };
        root.SetActive(true);
        outside.SetActive(true);

        // SendMessage calls the trigger handlers directly, so no physics step or overlap is
        // needed.
        foreach (Collider other in others)
            alarm.gameObject.SendMessage("OnTriggerEnter", other);

        Assert.Equal(new[] { "pet Cat", "life Dog", "boom Pulse" }, m_Events);
    }

    /// <summary>
    /// Wraps an alert so that each find records its param and the target's name.
    /// </summary>
    private TargetAlert Alert(TargetAlert alert, string tag)
    {
        alert.EventFind = new TargetEvent();
        alert.EventFind.AddListener((t, p) => m_Events.Add(p + " " + t.name));
        return Tags(alert, tag);
    }

    [Fact]
    public void AnImpactIsSilentJustAfterEnableIgnoredBelowMinVelocityAndCappedAtOne()
    {
        GameObject root = Root();
        ImpactAlarm crate = Put<ImpactAlarm>(root, "Crate", Vector3.zero);
        crate.On = true;
        List<float> hits = new List<float>();
        crate.ListeningImpact.EventFind.AddListener((power, p) => hits.Add(power));
        root.SetActive(true);

        // This first hit comes just after enable and is expected to be silent.
        crate.gameObject.SendMessage("OnCollisionEnter", new Collision(new Vector3(0, 0, 4)));
        Host.Run(0.5f);
        // After 0.5 s, speed 4 is expected to give power 0.5, a small upward 0.2 falls below the
        // minimum and gives nothing, and speed 20 is capped at 1.
        foreach (Vector3 velocity in new[] { new Vector3(0, 0, 4), new Vector3(0, 0.2f, 0), new Vector3(20, 0, 0) })
            crate.gameObject.SendMessage("OnCollisionEnter", new Collision(velocity));

        Assert.Equal(new[] { 0.5f, 1f }, hits);
    }
}

public class WorldSoundTests : WorldScene
{
    /// <summary>
    /// A one-second clip, so the 1.1 s waits in these tests outlast it.
    /// </summary>
    private readonly AudioClip m_Meow = Clip("Meow");

    /// <summary>
    /// A Noisy at (1, 2, 3) with its own AudioSource added first; local noises play there, channel
    /// noises are expected to play elsewhere.
    /// </summary>
    private Noisy Cat(GameObject root, params Noise[] noises)
    {
        Noisy cat = Put<Noisy>(root, "Cat", new Vector3(1, 2, 3), typeof(AudioSource));
        cat.Noises = noises;
        return cat;
    }

    /// <summary>
    /// A sound manager whose speaker prefab carries an AudioSource and whose single "FX" channel
    /// pools one speaker. The private fields are set by name.
    /// </summary>
    private static SoundManager Manager(GameObject root)
    {
        SoundManager manager = Put<SoundManager>(root, "Sound", Vector3.zero);
        Set(manager, "SpeakerPrf", Host.Prefab("Speaker", typeof(AudioSource)).GetComponent<AudioSource>());
        Set(manager, "Channels", new[] { new AudioChannel { Name = "FX", poolSize = 1 } });
        return manager;
    }

    [Fact]
    public void ANoiseOnAChannelPlaysOnAPooledSpeakerThatComesBackAfterItsClip()
    {
        GameObject root = Root();
        SoundManager manager = Manager(root);
        Noisy cat = Cat(root, new Noise { Name = "Meow", Volume = 0.5f, BroadcastChannel = "FX", Audio = new[] { m_Meow } });
        root.SetActive(true);
        Host.Frame();

        // The expected volume 0.2 equals the noise's 0.5 times the 0.4 passed. The test expects
        // only one one-shot from these two calls, played on the pooled speaker moved to the cat's
        // position, and none on the cat's own source.
        cat.MakeNoise(0.4f, "Meow");
        cat.MakeNoise("Meow");
        AudioSource speaker = manager.transform.GetChild(0).GetComponent<AudioSource>();
        Assert.True(speaker.gameObject.activeSelf);
        Assert.Equal(new Vector3(1, 2, 3), speaker.transform.position);
        Assert.Same(m_Meow, speaker.LastOneShotClip);
        Assert.Equal(0.2f, speaker.LastOneShotVolume, 4);
        Assert.Equal(1, speaker.OneShotCount);
        Assert.Equal(0, cat.GetComponent<AudioSource>().OneShotCount);

        // Once the 1 s clip has ended, the speaker is deactivated, back in the pool, and the next
        // noise can use it again.
        Host.Run(1.1f);
        Assert.False(speaker.gameObject.activeSelf);
        cat.MakeNoise("Meow");
        Assert.Equal(2, speaker.OneShotCount);
    }

    [Fact]
    public void ALocalNoiseKeepsItsCooldownsApartMakesItsTriggerAndLogsAnUnknownName()
    {
        GameObject root = Root();
        // No channel, so the noise plays on the cat's own source. The 1 s DelaySound throttles the
        // sound, and TriggerPRF is instantiated under the cat.
        Noisy cat = Cat(root, new Noise { Name = "Purr", DelaySound = 1f, TriggerPRF = Host.Prefab("Ring", typeof(SphereCollider)), Audio = new[] { m_Meow } });
        root.SetActive(true);
        Host.Frame();
        AudioSource source = cat.GetComponent<AudioSource>();

        // The second Purr makes no sound because of the delay but still makes a trigger, so the
        // two cooldowns are separate. Triggers are named after the noise, not the prefab, and the
        // unknown "Bark" is only logged.
        cat.MakeNoise("Purr");
        cat.MakeNoise("Purr");
        cat.MakeNoise("Bark");
        Assert.Equal(1, source.OneShotCount);
        Assert.Equal(new[] { "Purr", "Purr" }, Enumerable.Range(0, cat.transform.childCount).Select(i => cat.transform.GetChild(i).name));
        Assert.Contains(Logs, l => l.Contains("Bark"));

        Host.Run(1.1f);
        cat.MakeNoise("Purr");
        Assert.Equal(2, source.OneShotCount);
    }

    [Fact]
    public void MusicFadesTheOldTrackOutBeforeTheNewOne()
    {
        GameObject root = Root();
        SoundManager manager = Manager(root);
        AudioSource music = manager.gameObject.AddComponent<AudioSource>();
        // Music noises play on this dedicated source rather than on pooled speakers.
        Set(manager, "SpeakerMusic", music);
        AudioClip day = Clip("Day", 100f), night = Clip("Night", 100f);
        Noisy cat = Cat(root, new Noise { Name = "Day", Music = true, Volume = 0.8f, Audio = new[] { day } },
                              new Noise { Name = "Night", Music = true, Volume = 0.6f, Audio = new[] { night } });
        root.SetActive(true);
        Host.Frame();

        cat.MakeNoise("Day");
        Assert.True(music.isPlaying);
        // Day is playing at 0.8 when Night is requested; the 0.1 passed here is not applied to
        // Night's final 0.6 volume.
        cat.MakeNoise(0.1f, "Night");
        // Halfway through the switch Day is still on, with its volume near 0.4, half of 0.8, as it
        // fades out.
        Host.Run(0.5f);
        Assert.Same(day, music.clip);
        Assert.InRange(music.volume, 0.35f, 0.45f);
        // By 1.1 s Night has replaced Day and plays at its own 0.6.
        Host.Run(0.6f);
        Assert.Same(night, music.clip);
        Assert.True(music.isPlaying);
        Assert.Equal(0.6f, music.volume);
    }
}

public class WorldMakerTests : WorldScene
{
    [Fact]
    public void MakeByRuleCopiesThePrefabAtItsPointUnderItsParent()
    {
        GameObject root = Root();
        // A maker plus a point at (1, 2, 3) and a separate shelf, showing that position and parent
        // come from different transforms.
        Maker maker = Put<Maker>(root, "Maker", Vector3.zero);
        Transform point = Put<Transform>(root, "Point", new Vector3(1, 2, 3));
        Transform shelf = Put<Transform>(root, "Shelf", Vector3.zero);
        maker.Rules = new[] { new MakerRule { Name = "Box", Prefub = Host.Prefab("Box"), Position = point, Parent = shelf } };
        root.SetActive(true);

        maker.MakeByRule("Box");

        Assert.Equal("Box(Clone)", shelf.GetChild(0).name);
        Assert.Equal(new Vector3(1, 2, 3), shelf.GetChild(0).position);
    }

    [Fact]
    public void AnUnknownRuleOrOneWithoutPrefabOrPointIsLoggedAndMakesNothing()
    {
        GameObject root = Root();
        Maker maker = Put<Maker>(root, "Maker", Vector3.zero);
        Transform point = Put<Transform>(root, "Point", Vector3.zero);
        // "Empty" has no prefab and "Lost" has no position; "Nope" matches no rule at all.
        maker.Rules = new[] { new MakerRule { Name = "Empty", Position = point, Parent = point }, new MakerRule { Name = "Lost", Prefub = Host.Prefab("Box"), Parent = point } };
        root.SetActive(true);

        foreach (string rule in new[] { "Nope", "Empty", "Lost" })
            maker.MakeByRule(rule);

        // Nothing is made under point, and each of the three names is logged once.
        Assert.Equal(0, point.childCount);
        Assert.Equal(3, Logs.Count(l => l.Contains("Nope") || l.Contains("Empty") || l.Contains("Lost")));
    }
}

public class WorldCutsceneTests : WorldScene
{
    /// <summary>
    /// Sets up a character on go: an AudioSource, then a T controller. The Turning component is
    /// expected to be present once T is added, and gets a head 1.6 above the object. It also gets a
    /// hitbox, a Noisy holding one noise, and On = true. Rotation gives the starting yaw in
    /// degrees.
    /// </summary>
    private static T Character<T>(GameObject go, float yaw, Noise noise) where T : BaseController
    {
        go.AddComponent<AudioSource>();
        T controller = go.AddComponent<T>();
        go.transform.rotation = Quaternion.Euler(0, yaw, 0);
        controller.GetComponent<Turning>().Head = Put<Transform>(go, "Head", go.transform.position + new Vector3(0, 1.6f, 0));
        controller.HitBox = Put<BaseTarget>(go, "Hitbox", go.transform.position);
        controller.Sound = go.AddComponent<Noisy>();
        controller.Sound.Noises = new[] { noise };
        controller.On = true;
        return controller;
    }

    [Fact]
    public void TheMonsterCatchesThePlayerWhoComesBackAtTheEnter()
    {
        GameObject root = Root();
        AudioClip prowl = Clip("Prowl"), caught = Clip("Caught");
        // The player faces +x (yaw 90) at the origin and voices "Catch" with the caught clip.
        Hero player = Character<Hero>(Put<Transform>(root, "Player", Vector3.zero).gameObject, 90f, new Noise { Name = "Catch", Audio = new[] { caught } });
        Journal journal = Put<Journal>(root, "GameMaster", Vector3.zero);
        // The journal knows the player under the name "Player", and the teleport on the same
        // object offers the "Enter" point at (10, 0, 10).
        journal.Records = new[] { new JournalRecord { Name = "Player", GameObject = player.gameObject } };
        Teleport teleport = journal.gameObject.AddComponent<Teleport>();
        teleport.Points = new[] { new TeleportPoint { Name = "Enter", Point = Put<Transform>(root, "Enter", new Vector3(10, 0, 10)) } };
        // The monster comes from the maze south of the player, which writes it to the journal.
        MazeManager maze = Put<MazeManager>(root, "Maze", new Vector3(-12, 0, -44));
        maze.MazeSize = new Vector2Int(7, 7);
        maze.Gate = new Vector2Int(3, 0);
        maze.Seed = 3;
        maze.Walls = Put<Transform>(root, "Walls", Vector3.zero);
        GameObject monsterPrefab = Host.Prefab("Monster");
        // The prefab itself gets the Brain setup, so every monster the maze instantiates carries
        // it.
        Character<Brain>(monsterPrefab, 0f, new Noise { Name = "Prowler-4", Audio = new[] { prowl } });
        maze.DeadendRules = new[] { new GeretarionRule { On = true, Prefub = monsterPrefab, Count = new Vector2Int(1, 2), RecordName = "Monster" } };
        maze.RecordEvent.AddListener(journal.WriteRecord);
        // The menu needs a PlayerInput, added before it, and a CanvasGroup whose alpha is checked
        // as the screen fade.
        MenuManager menu = Put<MenuManager>(root, "MenuMaster", Vector3.zero, typeof(PlayerInput));
        menu.GUI.Fade = menu.gameObject.AddComponent<CanvasGroup>();
        CutsceneManager cutscene = Put<CutsceneManager>(root, "Cutscene", Vector3.zero);
        cutscene.GameMaster = journal.gameObject;
        cutscene.MenuMaster = menu.gameObject;
        root.SetActive(true);
        maze.MakeMaze();
        // MakeMaze is called after activation, so the monster exists and is recorded before the
        // cutscene starts.
        Brain monster = maze.transform.GetChild(0).GetComponent<Brain>();
        Host.Frame();

        // Starting the cutscene is expected to switch off both controllers at once.
        cutscene.StartCutscene(null, "");
        Assert.False(player.On || monster.On);
        AudioSource monsterVoice = monster.GetComponent<AudioSource>(), playerVoice = player.GetComponent<AudioSource>();
        // Frames are stepped until the monster first speaks, with Time.time below 10 s as a bound
        // so a missing sound cannot loop forever.
        while (monsterVoice.OneShotCount == 0 && Time.time < 10f)
            Host.Frame();
        Transform head = player.GetComponent<Turning>().Head;
        Assert.Same(prowl, monsterVoice.LastOneShotClip);
        // A dot product of at least 0.999 between the player's head direction and the way to the
        // monster's head means the player is looking straight at the monster.
        Assert.True(Vector3.Dot(head.forward, (monster.GetComponent<Turning>().Head.position - head.position).normalized) >= 0.999f);

        // After 2.1 s the player has said "Catch", and the monster faces the player on the ground
        // plane; y is zeroed so height differences do not count.
        Host.Run(2.1f);
        Assert.Same(caught, playerVoice.LastOneShotClip);
        Vector3 toPlayer = player.transform.position - monster.transform.position;
        toPlayer.y = 0;
        Assert.True(Vector3.Dot(monster.transform.forward, toPlayer.normalized) > 0.999f);
        // The screen is fully faded (alpha 1) while both characters are still off.
        Host.Run(0.2f);
        Assert.Equal(1f, menu.GUI.Fade.alpha);
        Assert.False(player.On || monster.On);
        // Both controllers come back on, with the player moved to the Enter point.
        Host.Run(1f);
        Assert.True(player.On && monster.On);
        Assert.Equal(new Vector3(10, 0, 10), player.transform.position);
        // The fade then clears over time: partly faded after 2.5 s, fully clear (0) after 2.6 s
        // more.
        Host.Run(2.5f);
        Assert.InRange(menu.GUI.Fade.alpha, 0.3f, 0.7f);
        Host.Run(2.6f);
        Assert.Equal(0f, menu.GUI.Fade.alpha);
        Assert.DoesNotContain(Logs, l => l.Contains("Exception"));

    }
}

public class WorldPathTests : WorldScene
{
    /// <summary>A grid from rows of text, row y at index y: '#' is the given wall value, a digit its cost.</summary>
    private static int[,] Grid(int wall, params string[] rows)
    {
        int[,] grid = new int[rows[0].Length, rows.Length];
        for (int y = 0; y < rows.Length; y++)
            for (int x = 0; x < rows[y].Length; x++)
                grid[x, y] = rows[y][x] == '#' ? wall : rows[y][x] - '0';
        return grid;
    }

    /// <summary>
    /// Turns (x, y) tuples into the Vector2Int cells that the path tools return.
    /// </summary>
    private static Vector2Int[] Cells(params (int x, int y)[] cells) => cells.Select(c => new Vector2Int(c.x, c.y)).ToArray();

    [Fact]
    public void PathfindingPavesTheWayThroughTheGapInTheManagersWall()
    {
        GameObject root = Root();
        GridManager grid = Put<GridManager>(root, "Grid", Vector3.zero);
        grid.GridSize = new Vector2Int(5, 5);
        Transform walls = Put<Transform>(root, "Walls", Vector3.zero);
        // A stone beyond the grid's edge takes no cell.
        Put<BaseObstacle>(walls.gameObject, "Stone", new Vector3(-1.5f, 6.5f, 0));
        // Walls fill cells (2, 0) to (2, 3) and leave only (2, 4) open, so the way from (0, 0) to
        // (4, 0) has to climb to row 4.
        for (int y = 0; y < 4; y++)
            Put<BaseObstacle>(walls.gameObject, "Wall", new Vector3(2.5f, y + 0.5f, 0));
        grid.StaticObstacles = new[] { walls };
        Pathfinding walker = Put<Pathfinding>(root, "Walker", new Vector3(0.5f, 0.5f, 0));
        walker.GridManager = grid;
        root.SetActive(true);

        walker.PaveTheWay(new Vector3(4.5f, 0.5f, 0));
        List<Vector3> way = new List<Vector3>();
        // TryNext hands out the paved points one by one until none remain.
        while (walker.TryNext(out Vector3? point))
            way.Add(point.Value);

        Assert.Equal(new Vector3(4.5f, 0.5f, 0), way.Last());
        Assert.Contains(way, p => p.y > 4f);
        Assert.DoesNotContain(way, p => grid.WorldToGrid(p).x == 2 && grid.WorldToGrid(p).y < 4);
        // The cell centre is at +0.5 in x and y: cell (2, 4) maps to (2.5, 4.5).
        Assert.Equal(new Vector3(2.5f, 4.5f, 0), grid.GridToWorld(2, 4));
    }

    [Fact]
    public void GridManagerPavesTheWayThroughTheCentresOfItsOwnCells()
    {
        GameObject root = Root();
        // Flat works in x and z with 2-unit cells from (10, 0, 20); upright keeps the default x
        // and y plane and the default cell size.
        GridManager flat = Put<GridManager>(root, "Flat", new Vector3(10, 0, 20));
        flat.CellSize = 2;
        flat.modeXZ = true;
        GridManager upright = Put<GridManager>(root, "Upright", new Vector3(5, -3, 0));
        root.SetActive(true);

        // On the flat grid (10.2, 20.2) is cell (0, 0), centred at (11, 0, 21), and (11.9, 25.9)
        // is local (1.9, 5.9), cell (0, 2), centred at (11, 0, 25). On the upright grid the points
        // fall in cells (0, 0) and (3, 0), centred at (5.5, -2.5) and (8.5, -2.5).
        Assert.Equal(new[] { new Vector3(11, 0, 21), new Vector3(11, 0, 25) }, flat.PaveTheWay(new Vector3(10.2f, 0, 20.2f), new Vector3(11.9f, 0, 25.9f)));
        Assert.Equal(new[] { new Vector3(5.5f, -2.5f, 0), new Vector3(8.5f, -2.5f, 0) }, upright.PaveTheWay(new Vector3(5.2f, -2.8f, 0), new Vector3(8.9f, -2.1f, 0)));
    }

    [Fact]
    public void FindPathGoesRoundWallsWithoutCuttingCornersTakesCheapCellsAndGivesNothingWithoutAWay()
    {
        // corner blocks (1, 0); costly puts cost 9 there instead; closed blocks the whole middle
        // column.
        int[,] corner = Grid(999, "1#1", "111");
        int[,] costly = Grid(999, "191", "111");
        int[,] closed = Grid(999, "1#1", "1#1");

        // The path may not cut diagonally past the wall's corner, so it walks round through row 1.
        Assert.Equal(Cells((0, 0), (0, 1), (1, 1), (2, 1), (2, 0)), PathTools.FindPath(corner, new Vector2Int(0, 0), new Vector2Int(2, 0)));
        // With no wall, diagonal steps are allowed, and the path skips the cost-9 cell by going
        // through (1, 1).
        Assert.Equal(Cells((0, 0), (1, 1), (2, 0)), PathTools.FindPath(costly, new Vector2Int(0, 0), new Vector2Int(2, 0)));
        Assert.Empty(PathTools.FindPath(closed, new Vector2Int(0, 0), new Vector2Int(2, 0)));
    }

    [Fact]
    public void DistancesFromTheGateGiveDeadEndsDeepestFirstAndTheWayBack()
    {
        // Here 1 is wall and 0 is open. From gate (2, 0), one branch turns left to the dead end
        // (1, 3) and the other loops right to (3, 3).
        int[,] maze = Grid(1, "##0####", "#00000#", "#0###0#", "#0#000#", "#######");
        Vector2Int gate = new Vector2Int(2, 0);

        int[,] dists = PathTools.GetDistances(maze, gate);
        List<(Vector2Int pos, int depth)> deadEnds = PathTools.GetDeadEnds(dists);
        List<Vector2Int> way = PathTools.GetWay(dists, new Vector2Int(3, 3), gate);

        // Depths count steps from the gate: (2, 1) is 1, and then the left branch reaches (1, 3)
        // at 4 while the right reaches (3, 3) at 8. The deeper dead end is listed first.
        Assert.Equal(new[] { (new Vector2Int(3, 3), 8), (new Vector2Int(1, 3), 4) }, deadEnds);
        // GetWay walks back down the distances from (3, 3) to the gate, giving all nine cells in
        // order.
        Assert.Equal(Cells((3, 3), (4, 3), (5, 3), (5, 2), (5, 1), (4, 1), (3, 1), (2, 1), (2, 0)), way);
        // way.Skip(7).Reverse() is [(2, 0), (2, 1)]; with 2 the test expects that route extended
        // by two more cells, (3, 1) and (4, 1).
        Assert.Equal(Cells((2, 0), (2, 1), (3, 1), (4, 1)), PathTools.GetSearchPath(maze, way.Skip(7).Reverse().ToList(), 2));
    }

    [Fact]
    public void OptimizePathDropsStraightPointsAndRoundsCorners()
    {
        List<Vector3> path = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(2, 0, 0), new Vector3(2, 0, 1), new Vector3(2, 0, 2) };

        // The straight-run points are dropped and the right-angle corner at (2, 0, 0) is replaced
        // by (1.5, 0, 0) and (2, 0, 0.5), halfway between it and its neighbours.
        Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(1.5f, 0, 0), new Vector3(2, 0, 0.5f), new Vector3(2, 0, 2) }, PathTools.OptimizePath(path));
    }

    [Fact]
    public void ConvertersMapCellsAndPoints()
    {
        Transform maze = new GameObject("Maze").transform;
        maze.position = new Vector3(10, 0, 0);
        List<Vector3> poses = new List<Vector3> { new Vector3(1, 5, 2) };

        PathTools.ConvertToLocal(maze, poses);

        // The expected x is the input's 1 plus the maze's x of 10.
        Assert.Equal(new Vector3(11, 1, 2), poses[0]);
        // 7.9 / 4 is 1.975, which rounds to 2, and 12.1 / 4 is 3.025, which rounds to 3; x and z
        // of the point give the cell.
        Assert.Equal(new Vector2Int(2, 3), PathTools.ConvertPos(new Vector3(7.9f, 0, 12.1f), 4));
        // Cell (2, 1) with size 4 gives 2 × 4 + 0.5 and 1 × 4 + 0.5, with z at 0.
        Assert.Equal(new Vector3(8.5f, 4.5f, 0), PathTools.ConvertPos(new Vector2Int(2, 1), 4));
        // With the maze transform the same cell is moved by the maze's (10, 0, 0), to 18.5.
        Assert.Equal(new[] { new Vector3(18.5f, 4.5f, 0) }, PathTools.ConvertPoses(Cells((2, 1)).ToList(), 4, maze));
    }

    [Fact]
    public void GenerateMazeMakesAnOddWalledMazeWhosePassagesAllJoin()
    {
        int[,] maze = Calculator.GenerateMaze(8, 6, 3);
        int[,] dists = PathTools.GetDistances(maze, new Vector2Int(1, 1));

        // The requested 8 by 6 becomes 9 by 7.
        Assert.Equal((9, 7), (maze.GetLength(0), maze.GetLength(1)));
        // The sum of 2 in every column means the top and bottom rows are both wall (1 each).
        Assert.All(Enumerable.Range(0, 9), x => Assert.Equal(2, maze[x, 0] + maze[x, 6]));
        // Only the start cell (1, 1) has distance 0.
        Assert.Equal(1, Enumerable.Range(0, 9 * 7).Count(i => dists[i / 7, i % 7] == 0));
    }

    [Fact]
    public void WeightedQueuePullsEachItemOnceAndNothingWithoutWeight()
    {
        Vector2Int a = new Vector2Int(1, 1), b = new Vector2Int(2, 2);
        WeightedQueue queue = new WeightedQueue(new List<(Vector2Int, int)> { (a, 1), (b, 3) });
        WeightedQueue excluded = new WeightedQueue(new List<(Vector2Int, int)> { (a, 1) });
        WeightedQueue weightless = new WeightedQueue(new List<(Vector2Int, int)> { (a, 0) });

        // Both items come out once each in random order, so they are sorted by x before the
        // comparison; a third pull finds nothing.
        Assert.Equal(new[] { a, b }, new[] { queue.PullNext(), queue.PullNext() }.Select(p => p.Value).OrderBy(p => p.x));
        Assert.Null(queue.PullNext());
        // Excluding the only item leaves nothing to pull.
        Assert.Null(excluded.PullNext(a));
        Assert.Null(weightless.PullNext());
        // An item of weight 0 is never pulled but still counts as held.
        Assert.True(weightless.HasItems);
    }
}

public class WorldToolsTests : WorldScene
{
    /// <summary>
    /// A field set for CheckFields: Body stays null unless given, and the test expects it to be the
    /// field reported.
    /// </summary>
    private class Fields { public string Name = "Cat"; public GameObject Body; public int Lives; public Vector3 Place; }

    [Fact]
    public void MetadataMatchesFiltersOfItsTagsAndTheirAncestorsOnly()
    {
        GameObject root = Root();
        Metadata cat = Put<Metadata>(root, "Cat", Vector3.zero);
        Set(cat, "Metatags", new[] { "Target/Lived/Cat", "Food" });
        root.SetActive(true);

        // A tag matches its ancestor path ("Target/Lived") and an exact tag ("Food").
        Assert.True(cat.MatchesAny(new HashSet<long> { Hasher.BakeSingle("Target/Lived") }));
        Assert.True(cat.MatchesAny(new HashSet<long> { Hasher.BakeSingle("Food") }));
        // The test expects no match for a sibling path or for a middle segment used alone.
        Assert.False(cat.MatchesAny(new HashSet<long> { Hasher.BakeSingle("Target/Lived/Dog"), Hasher.BakeSingle("Lived"), Hasher.BakeSingle("") }));
        // A three-segment path bakes into three hashes.
        Assert.Equal(3, Hasher.BakePath("Target/Lived/Cat").Count);
    }

    [Fact]
    public void ValidatorLogsEachFailedCheckAndAnswersFalse()
    {
        GameObject gone = new GameObject("Gone");
        // Destroy takes effect at the end of the frame, so one frame is stepped before gone counts
        // as destroyed.
        Object.Destroy(gone);
        Host.Frame();

        // Five failures in turn: a null Body field, a null object, a destroyed object, 1.5 outside
        // [0, 1], and a whitespace-only string.
        Assert.False(Validator.CheckFields(new Fields(), "Menu", null));
        Assert.False(Validator.CheckFields(null, "Menu", null));
        Assert.False(Validator.CheckNull(gone, "Menu", "Gone", null));
        Assert.False(Validator.CheckRange(1.5f, 0f, 1f, "Menu", "Level"));
        Assert.False(Validator.CheckString(" ", "Menu", "Title"));
        Assert.True(Validator.CheckFields(new Fields { Body = new GameObject("Body") }, "Menu", null));
        // 1f at the upper bound passes, and the passing calls add no log, so the total stays at
        // five.
        Assert.True(Validator.CheckRange(1f, 0f, 1f, "Menu", "Level") && Validator.CheckString("Hi", "Menu", "Title"));
        Assert.Equal(5, Logs.Count);
        Assert.Contains("Body", Logs[0]);
    }

    [Fact]
    public void DictionariesKeepTheFirstValueSkipNullKeysAndGroupInOrder()
    {
        Dictionary<string, int> dict = new Dictionary<string, int> { ["old"] = 9 };
        Dictionary<char, List<string>> groups = new Dictionary<char, List<string>>();

        // The test expects the old key to be gone, the first "a" value kept over the second, and
        // the null key skipped.
        dict.UpdateDictionary(new[] { ("a", 1), ("a", 2), (null, 3) }, t => t.Item1, t => t.Item2);
        // Words group by first letter in input order, and the null entry adds nothing.
        groups.UpdateGroupDictionary(new[] { "ab", "b", "ac", null }, w => w[0]);
        // A null source leaves the dictionary as it was.
        dict.UpdateDictionary((IEnumerable<(string, int)>)null, t => t.Item1, t => t.Item2);

        Assert.Equal(new Dictionary<string, int> { ["a"] = 1 }, dict);
        Assert.Equal(new[] { "ab", "ac" }, groups['a']);
        Assert.Equal(new[] { "b" }, groups['b']);
    }

    [Fact]
    public void ASeedRepeatsTheShuffleAndLuckKeepsItsBounds()
    {
        List<int> first = Enumerable.Range(0, 20).ToList(), second = Enumerable.Range(0, 20).ToList();

        // Resetting the same seed before each shuffle must give the same order.
        Randomizer.SetSeed(5);
        first.Shuffle();
        Randomizer.SetSeed(5);
        second.Shuffle();

        Assert.Equal(first, second);
        Assert.NotEqual(Enumerable.Range(0, 20), first);
        // Over 50 tries, 100 always passes and 0 never does, for both the int and float overloads.
        Assert.All(Enumerable.Range(0, 50), _ => Assert.True(Randomizer.Testluck(100) && !Randomizer.Testluck(0) && !Randomizer.Testluck(0f)));
        // A range whose two ends are equal can only give that value.
        Assert.Equal(3, Randomizer.Range(new Vector2Int(3, 3)));
    }

    [Fact]
    public void EveryKeyHasItsTextAndEveryModeItsOwnColour()
    {
        // Each key after the first two prints as its name in brackets, and hotkeys drop the
        // "number_" prefix.
        Assert.All(System.Enum.GetValues<InputKey>().Skip(2), k => Assert.Equal($"[{k}]", InputHelper.GetKeyText(k)));
        Assert.All(System.Enum.GetValues<InputHotkey>(), k => Assert.Equal($"[{k.ToString().Replace("number_", "")}]", InputHelper.GetKeyText(k)));
        // Fire and AltFire have fixed texts, and an undefined value such as 99 gives "[?]".
        Assert.Equal(new[] { "[ЛКМ]", "[ПКМ]", "[?]" }, new[] { InputKey.Fire, InputKey.AltFire, (InputKey)99 }.Select(InputHelper.GetKeyText));

        Color[] colours = System.Enum.GetValues<ActionMode>().Skip(1).Select(ColorTools.GetModeColor).ToArray();
        // Adding white and counting distinct colours gives one more than the length only if all
        // mode colours differ from each other and from white.
        Assert.Equal(colours.Length, colours.Append(Color.white).Distinct().Count() - 1);
        Assert.Equal(Color.white, ColorTools.GetModeColor(ActionMode.None));
    }
}
