/*
 * xUnit facts that build small scenes of characters and check, over simulated time, how their
 * controllers, actions, sensors, movement, audio and input behave. Each fact makes its objects
 * under Root() with the static helpers below, sets fields by name through Set, and wires listeners
 * that record what fires; only then does it call root.SetActive(true). Host.Frame advances one
 * frame and Host.Run a span of seconds. The expected counts and distances assume about 60 frames a
 * second, so many checks allow a frame either way. Every controller is built through Controller,
 * and its current ActionMode picks which actions run; ExecuteEnd follows the TransitionRule for
 * that mode or falls to None.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using Xunit;
using Zalletro.Callings;
using Zalletro.Controllers;
using Zalletro.Controllers.Actions;
using Zalletro.Controllers.Controls;
using Zalletro.Emitters;
using Zalletro.Managers;
using Zalletro.Receivers;
using Zalletro.Tools;
using Zalletro.Types;
using Zalletro.World.Buildings;
using Zalletro.World.Logics;
using Zalletro.World.Obstacles;
using Zalletro.World.Targets;
using TargetAction = Zalletro.World.Targets.Action;
using Hero = Zalletro.Controllers.Player;
using Steps = Zalletro.Controllers.Controls.StepEvents;

/// <summary>A scene's own action that only counts what its controller calls.</summary>
public class CharacterProbe : BaseAction
{
    /// <summary>
    /// Each counter goes up by one in its override and is never reset, so the tests read running
    /// totals since activation.
    /// </summary>
    public int Starts, Stops, Updates;
    public override void OnStartAction() => Starts++;
    public override void OnStopAction() => Stops++;
    public override void ExecuteUpdate() => Updates++;
}

/// <summary>
/// Root, Make, Set, Logs and Host come from SceneTest or the host, not from this class; every
/// helper here is static and only builds or reads objects.
/// </summary>
public class CharacterTests : SceneTest
{

    /// <summary>
    /// The point is parented first and then placed, so position is in world space whatever the
    /// root's transform is.
    /// </summary>
    static Transform Point(GameObject root, string name, Vector3 position)
    {
        Transform point = new GameObject(name).transform;
        point.SetParent(root.transform);
        point.position = position;
        return point;
    }

    /// <summary>
    /// The tags go on a Metadata component through its Metatags field, and T is added to the same
    /// GameObject, so the returned component carries the tag path. Tags are slash paths: a proceed
    /// for "Target/Lived" matches "Target/Lived/Player" but one for "Item" does not, as the proceed
    /// test shows.
    /// </summary>
    static T Tagged<T>(GameObject root, string name, string tag, Vector3 position = default) where T : Component
    {
        Metadata metadata = Make<Metadata>(root, name);
        Set(metadata, "Metatags", new[] { tag });
        metadata.transform.position = position;
        return metadata.gameObject.AddComponent<T>();
    }

    /// <summary>
    /// The GameObject is named after the type, so a Player is named "Player", which the hotkey
    /// tests read back through target.name. The tests later fetch CharacterController, Pathfinding,
    /// Movement, Turning and PlayerInput from this object without adding them.
    /// </summary>
    static C Controller<C>(GameObject root, ActionMode mode, params TransitionRule[] rules) where C : BaseController
    {
        C controller = Make<C>(root, typeof(C).Name);
        controller.On = true;
        controller.CurrentMode = mode;
        controller.TransitionRule = rules;
        return controller;
    }

    /// <summary>
    /// ExecuteEnd uses the rule whose fromMode is the current mode; with none, as for Wrath in the
    /// first fact, the controller falls to None.
    /// </summary>
    static TransitionRule Rule(ActionMode from, ActionMode to) => new TransitionRule { fromMode = from, toMode = to };

    /// <summary>
    /// The action runs only while the controller's current mode is among these flags; an action
    /// given None never starts.
    /// </summary>
    static A Act<A>(BaseController controller, ActionMode modes) where A : BaseAction
    {
        A action = controller.gameObject.AddComponent<A>();
        action.ActiveModes = modes;
        action.ActionOn = true;
        return action;
    }

    /// <summary>
    /// Used for both TargetProceed and LogicProceed; the fields are set by name through Set. The
    /// call runs when a found object's tags match the tag and the controller's mode is among the
    /// given modes.
    /// </summary>
    static P Proceed<P>(ActionMode mode, string tag, UnityAction call) where P : new()
    {
        P proceed = new P();
        Set(proceed, "Metatags", new[] { tag });
        Set(proceed, "Mode", mode);
        UnityEvent found = new UnityEvent();
        found.AddListener(call);
        Set(proceed, "EventFind", found);
        return proceed;
    }

    /// <summary>
    /// The Brain starts in Sloth with its pathfinding on the given grid; wander is handed out so a
    /// test can watch wander.ActionOn, which turns false once the walk is over.
    /// </summary>
    static Brain Walker(GameObject root, GridManager grid, BaseBuilding building, Vector3 position, out ActionWander wander)
    {
        Brain brain = Controller<Brain>(root, ActionMode.Sloth);
        brain.transform.position = position;
        brain.StartBuilding = building;
        brain.GetComponent<Pathfinding>().GridManager = grid;
        wander = Act<ActionWander>(brain, ActionMode.Sloth);
        return brain;
    }

    /// <summary>A grid on the ground: its y runs along the world's z.</summary>
    static GridManager Grid(GameObject root, params BaseBuilding[] buildings)
    {
        // The tests put things at cell centres (x + 0.5, z + 0.5) and read cells back with
        // WorldToGrid, taking each cell as one unit square from the origin.
        GridManager grid = Make<GridManager>(root, "Grid");
        grid.GridSize = new Vector2Int(8, 8);
        grid.modeXZ = true;
        grid.StartPosition = Point(root, "GridStart", Vector3.zero);
        // The obstacles of these buildings are what block cells for pathfinding.
        grid.StaticBuilding = buildings;
        return grid;
    }

    static BaseBuilding Building(GameObject root, Vector3 entry)
    {
        BaseBuilding building = Make<BaseBuilding>(root, "Building");
        // Walkers head for this entry point, and arrival is checked to within half a unit of it.
        building.EntryPoint = Point(root, "Entry", entry);
        return building;
    }

    /// <summary>A Brain that watches in Sloth, chases in Wrath and then goes to the given mode.</summary>
    static Brain Chaser(GameObject root, ActionMode after, float delay)
    {
        // The Sloth proceed calls ExecuteEnd as soon as a "Target/Lived" target is found, so the
        // first rule starts ActionChase. ChangeDelay is how long after losing the target Wrath
        // lasts before the second rule leads to after: with 1 s the mode is still Wrath at 0.9 s
        // and has changed by 1.1 s.
        Brain brain = Controller<Brain>(root, ActionMode.Sloth, Rule(ActionMode.Sloth, ActionMode.Wrath), Rule(ActionMode.Wrath, after));
        ActionInteract watch = Act<ActionInteract>(brain, ActionMode.Sloth);
        watch.FindTarget = new[] { Proceed<TargetProceed>(ActionMode.Sloth, "Target/Lived", brain.ExecuteEnd) };
        Act<ActionChase>(brain, ActionMode.Wrath).ChangeDelay = delay;
        return brain;
    }

    /// <summary>
    /// seconds × 100 samples at 100 Hz, mono, gives a clip of that length: Clip("B", 3) is 300
    /// samples, 3 s.
    /// </summary>
    static AudioClip Clip(string name, int seconds) => AudioClip.Create(name, seconds * 100, 1, 100, false);

    static (AudioClip, bool) Playing(AudioSource audio) => (audio.clip, audio.isPlaying);

    static float Distance(Component a, Transform b) => Vector3.Distance(a.transform.position, b.position);

    static RepeatRule Repeat(ActionMode modes, bool on, float start, float loop, float delay, UnityAction call)
    {
        // DelayInterval gets the same value at both ends, so the extra pause is fixed rather than
        // drawn from a range. With start 1, loop 2 and delay 0.5 the rule fires at 1 s, then at 1
        // + 2 + 0.5 = 3.5 s.
        RepeatRule rule = new RepeatRule { ActiveModes = modes, On = on, StartInterval = start, LoopInterval = loop, DelayInterval = new Vector2(delay, delay), EventAction = new UnityEvent() };
        rule.EventAction.AddListener(call);
        return rule;
    }

    static Color BodyColor(Brain brain)
    {
        // The body colour is read back through a property block copied from the renderer, under
        // the "_BaseColor" name.
        MaterialPropertyBlock block = new();
        brain.Body.GetPropertyBlock(block);
        return block.GetColor("_BaseColor");
    }

    [Fact]
    public void CharacterBrainRunsItsModesActionsAndMovesByRule()
    {
        GameObject root = Root();
        // Only Sloth has a rule, so one ExecuteEnd leads to Wrath and a second to None.
        Brain brain = Controller<Brain>(root, ActionMode.Sloth, Rule(ActionMode.Sloth, ActionMode.Wrath));
        brain.ChangeColorOn = true;
        brain.Body = Make<Renderer>(root, "Body");
        // idle is active in Sloth and Lust and fight in Wrath, so exactly one of them runs at a
        // time here.
        CharacterProbe idle = Act<CharacterProbe>(brain, ActionMode.Sloth | ActionMode.Lust);
        CharacterProbe fight = Act<CharacterProbe>(brain, ActionMode.Wrath);
        idle.FindTarget = new[] { Proceed<TargetProceed>(ActionMode.Sloth, "Target/Lived", brain.ExecuteEnd) };
        List<ActionMode> modes = new();
        // The listener records every mode the brain enters, starting mode included, as the final
        // list shows.
        brain.Reactions.ChangeBrainMode.AddListener(modes.Add);
        // Its sensor, wired as the scene wires it, hands what it finds to the brain.
        TargetAlarm alarm = brain.gameObject.AddComponent<TargetAlarm>();
        alarm.TargetOn = true;
        // ~0 sets every layer bit, so the sensor's mask accepts the player on any layer.
        alarm.TargetMask = ~0;
        // The alert listens for any tag under "Target" and forwards what it finds to
        // brain.FindTarget, as a scene would.
        TargetAlert alert = new TargetAlert { EventFind = new TargetEvent() };
        Set(alert, "Metatags", new[] { "Target" });
        alert.EventFind.AddListener(brain.FindTarget);
        alarm.ListeningTargets = new[] { alert };
        BaseTarget player = Tagged<BaseTarget>(root, "Player", "Target/Lived/Player");
        Collider contact = player.gameObject.AddComponent<SphereCollider>();
        root.SetActive(true);

        // The first frame starts and updates idle once; fight has not started.
        Host.Frame();
        Assert.Equal((1, 1, 0), (idle.Starts, idle.Updates, fight.Starts));

        // The player steps into the sensor: the idle action's proceed ends Sloth, and the rule leads to Wrath.
        alarm.SendMessage("OnTriggerEnter", contact);
        // SendMessage runs the trigger at once, so the target is remembered and the mode has
        // changed before any frame passes.
        Assert.Same(player, brain.Memory.Target);
        Assert.Equal((ActionMode.Wrath, 1, 1), (brain.CurrentMode, idle.Stops, fight.Starts));
        // In 2 s idle gets no more updates, while fight gets about 2 × 60 = 120.
        Host.Run(2f);
        Assert.Equal(1, idle.Updates);
        Assert.InRange(fight.Updates, 119, 121);
        // With ChangeColorOn, Wrath shows a pure red body: r of 1 and nothing in g or b.
        Color color = BodyColor(brain);
        Assert.Equal(1f, color.r, 2);
        Assert.Equal(0f, color.g + color.b, 2);

        // Wrath has no rule: the brain falls to None, where nothing runs.
        brain.ExecuteEnd();
        Host.Frame();
        Assert.Equal((ActionMode.None, 1), (brain.CurrentMode, fight.Stops));
        Assert.Equal(new[] { ActionMode.Sloth, ActionMode.Wrath, ActionMode.None }, modes);
    }

    [Fact]
    public void CharacterProceedsRunOnlyTheFirstThatMatchesModeAndTags()
    {
        GameObject root = Root();
        Brain brain = Controller<Brain>(root, ActionMode.Sloth);
        ActionInteract action = Act<ActionInteract>(brain, ActionMode.Sloth);
        List<string> fired = new();
        // The first entry has the tag but not the mode, the second the mode but not the tag; the
        // third matches both, so the fourth, which also matches, never runs.
        action.FindTarget = new[]
        {
            Proceed<TargetProceed>(ActionMode.Wrath, "Target", () => fired.Add("tags but not mode")),
            Proceed<TargetProceed>(ActionMode.Sloth, "Item", () => fired.Add("mode but not tags")),
            Proceed<TargetProceed>(ActionMode.Sloth | ActionMode.Wrath, "Target/Lived", () => fired.Add("first")),
            Proceed<TargetProceed>(ActionMode.Sloth, "Target", () => fired.Add("second")),
        };
        // Logic proceeds are a separate list, checked only by FindLogic.
        action.FindLogic = new[] { Proceed<LogicProceed>(ActionMode.Sloth, "Logic/Pulse", () => fired.Add("logic")) };
        BaseTarget player = Tagged<BaseTarget>(root, "Player", "Target/Lived/Player");
        BaseTarget untagged = Make<BaseTarget>(root, "Untagged");
        Pulse pulse = Tagged<Pulse>(root, "Pulse", "Logic/Pulse/Big");
        root.SetActive(true);

        // A target with no tags matches no proceed and fires nothing.
        brain.FindTarget(untagged, "");
        brain.FindTarget(player, "");
        brain.FindLogic(pulse, "");

        Assert.Equal(new[] { "first", "logic" }, fired);
        // FindLogic also keeps the found pulse in the brain's memory.
        Assert.Same(pulse, brain.Memory.Logic);
    }

    [Fact]
    public void CharacterActionsWithoutModesAreLeftOutAndNothingRunsWhileOff()
    {
        GameObject root = Root();
        Brain brain = Controller<Brain>(root, ActionMode.Sloth);
        // Off is set before activation, so the brain never ran while on.
        brain.On = false;
        CharacterProbe sloth = Act<CharacterProbe>(brain, ActionMode.Sloth);
        CharacterProbe none = Act<CharacterProbe>(brain, ActionMode.None);
        root.SetActive(true);

        // While off, the Sloth action is still started once but gets no update in half a second.
        Host.Run(0.5f);
        Assert.Equal((1, 0), (sloth.Starts, sloth.Updates));
        brain.On = true;
        Host.Frame();
        // There is no rule for Sloth, so this drops to None and stops the action after its single
        // update.
        brain.ExecuteEnd();
        Host.Frame();

        Assert.Equal((1, 1), (sloth.Updates, sloth.Stops));
        // An action with no modes is left out entirely: never started, never updated.
        Assert.Equal((0, 0), (none.Starts, none.Updates));
    }

    [Fact]
    public void CharacterBrainPickedUpStopsAndIsThrownWhenPutDownThenKilled()
    {
        GameObject root = Root();
        Brain brain = Controller<Brain>(root, ActionMode.Sloth);
        CharacterProbe sloth = Act<CharacterProbe>(brain, ActionMode.Sloth);
        CharacterController body = brain.GetComponent<CharacterController>();
        root.SetActive(true);
        Host.Frame();

        // Picking up empties the mode, stopping the Sloth action, and switches the
        // CharacterController off.
        brain.PickUp();
        Assert.Equal((ActionMode.None, 1, false), (brain.CurrentMode, sloth.Stops, body.enabled));
        brain.transform.position = new Vector3(0, 2, 0);
        // While held the brain does not fall: a second later it is still where it was put.
        Host.Run(1f);
        Assert.Equal(new Vector3(0, 2, 0), brain.transform.position);

        // Put down with a throw to the right: half a step at once, then a push that fades, and gravity.
        brain.PickDown(Vector3.right);
        Assert.Equal(0.5f, brain.transform.position.x, 3);
        Assert.True(body.enabled);
        Host.Run(2f);
        Vector3 landed = brain.transform.position;
        Assert.InRange(landed.x, 0.9f, 1.5f);
        Assert.Equal(0f, landed.y);
        // After landing nothing moves it further.
        Host.Run(1f);
        Assert.Equal(landed, brain.transform.position);

        // Kill with 1 s destroys the object after that delay; brain == null uses the engine's
        // Object equality, so a destroyed component compares equal to null.
        brain.Kill(1f);
        Host.Run(0.9f);
        Assert.True(brain != null);
        Host.Run(0.2f);
        Assert.True(brain == null);
    }

    [Fact]
    public void CharacterRobotRunsItsActionsOnItsTimerWhileEnabled()
    {
        GameObject root = Root();
        Robot robot = Controller<Robot>(root, ActionMode.Sloth);
        // The first update comes at StartInterval and then every LoopInterval: at 1 s and 3 s.
        robot.StartInterval = 1f;
        robot.LoopInterval = 2f;
        CharacterProbe sloth = Act<CharacterProbe>(robot, ActionMode.Sloth);
        root.SetActive(true);

        Host.Run(0.9f);
        // The action is started as soon as the scene runs, before the timer's first tick.
        Assert.Equal((1, 0), (sloth.Starts, sloth.Updates));
        Host.Run(0.2f);
        Assert.Equal(1, sloth.Updates);
        Host.Run(2f);
        Assert.Equal(2, sloth.Updates);

        // Disabling the component stops its timer: no update in the next 5 s.
        robot.enabled = false;
        Host.Run(5f);
        Assert.Equal(2, sloth.Updates);
    }

    [Fact]
    public void CharacterRobotWithLoopIntervalZeroNeverRuns()
    {
        GameObject root = Root();
        Robot robot = Controller<Robot>(root, ActionMode.Sloth);
        robot.StartInterval = 0f;
        // With a LoopInterval of 0 nothing is ever updated, even though StartInterval is also 0.
        robot.LoopInterval = 0f;
        CharacterProbe sloth = Act<CharacterProbe>(robot, ActionMode.Sloth);
        root.SetActive(true);

        Host.Run(3f);

        // The action is still started once.
        Assert.Equal((1, 0), (sloth.Starts, sloth.Updates));
    }

    [Fact]
    public void CharacterBrainWalksThePavedRouteToItsBuildingsEntry()
    {
        GameObject root = Root();
        BaseBuilding house = Building(root, new Vector3(6.5f, 0, 6.5f));
        // A wall across the grid at z 3.5, open only at its east end (x 6 and 7).
        house.StaticObstacles = Enumerable.Range(0, 6).Select(x =>
        {
            BaseObstacle wall = Make<BaseObstacle>(root, "Wall");
            wall.transform.position = new Vector3(x + 0.5f, 0, 3.5f);
            return wall;
        }).ToArray();
        GridManager grid = Grid(root, house);
        // The walker starts in cell (0, 0); the entry lies in cell (6, 6), beyond the wall.
        Brain brain = Walker(root, grid, house, new Vector3(0.5f, 0, 0.5f), out ActionWander wander);
        root.SetActive(true);

        List<Vector2Int> cells = new();
        // At most 60 × 30 frames, about 30 s, or until the wander turns itself off on arrival;
        // each frame's cell is kept to check the route.
        for (int frame = 0; frame < 60 * 30 && wander.ActionOn; frame++)
        {
            Host.Frame();
            cells.Add(grid.WorldToGrid(brain.transform.position));
        }

        Assert.False(wander.ActionOn);
        Assert.InRange(Distance(brain, house.EntryPoint), 0f, 0.5f);
        // No recorded cell lies in the wall's row west of the opening.
        Assert.DoesNotContain(cells, c => c.y == 3 && c.x < 6);
        // Stopped at the last point: it stands still.
        Vector3 end = brain.transform.position;
        Host.Run(1f);
        Assert.Equal(end, brain.transform.position);
    }

    [Fact]
    public void CharacterWanderStopsAtASignboardThenTakesItsBuildingOrWalksOn()
    {
        GameObject root = Root();
        BaseBuilding north = Building(root, new Vector3(1.5f, 0, 7.5f));
        BaseBuilding east = Building(root, new Vector3(7.5f, 0, 0.5f));
        GridManager grid = Grid(root, north, east);
        // The sign sits north-east of both walkers and points to the east building.
        Signboard sign = Tagged<Signboard>(root, "Sign", "Obstacle/Sign", new Vector3(3f, 0, 6f));
        sign.Building = east;
        // A BaseTarget on the sign lets the brains be handed the sign as a found target.
        BaseTarget signTarget = sign.gameObject.AddComponent<BaseTarget>();
        Brain taker = Walker(root, grid, north, new Vector3(0.5f, 0, 0.5f), out ActionWander takes);
        // CheckSignboard(100f) leads the taker to switch to the sign's building and
        // CheckSignboard(0f) leaves the walker on its way to its own, as the checks at the end
        // show.
        takes.FindTarget = new[] { Proceed<TargetProceed>(ActionMode.Sloth, "Obstacle/Sign", () => takes.CheckSignboard(100f)) };
        Brain walker = Walker(root, grid, north, new Vector3(1.5f, 0, 0.5f), out ActionWander walks);
        walks.FindTarget = new[] { Proceed<TargetProceed>(ActionMode.Sloth, "Obstacle/Sign", () => walks.CheckSignboard(0f)) };
        root.SetActive(true);
        // The walkers are already moving when the sign is found.
        Host.Run(1f);

        taker.FindTarget(signTarget, "");
        walker.FindTarget(signTarget, "");
        // Finding the sign stops the taker where it stands; it is still there 4.9 s later.
        Vector3 stop = taker.transform.position;
        Host.Run(4.9f);
        Assert.Equal(stop, taker.transform.position);
        // The height is dropped so the angle compares only horizontal directions.
        Vector3 toSign = sign.transform.position - stop;
        toSign.y = 0;
        Assert.InRange(Vector3.Angle(taker.transform.forward, toSign), 0f, 2f);

        // 30 s is time enough for both to finish their walks.
        Host.Run(30f);
        Assert.Same(east, taker.Memory.Building);
        Assert.InRange(Distance(taker, east.EntryPoint), 0f, 0.5f);
        Assert.Same(north, walker.Memory.Building);
        Assert.InRange(Distance(walker, north.EntryPoint), 0f, 0.5f);
    }

    [Fact]
    public void CharacterChaseSprintsToTheTargetAndChangesModeAfterLosingIt()
    {
        GameObject root = Root();
        Brain brain = Chaser(root, ActionMode.Sloth, 1f);
        Turning turning = brain.GetComponent<Turning>();
        int sprints = 0;
        // Counts footsteps taken while sprinting.
        brain.GetComponent<Movement>().StepEvents.SprintEvent.AddListener(() => sprints++);
        BaseTarget player = Tagged<BaseTarget>(root, "Player", "Target/Lived/Player", new Vector3(6, 0, 6));
        BaseTarget cat = Tagged<BaseTarget>(root, "Cat", "Target/Lived/Cat", new Vector3(-6, 0, 2));
        root.SetActive(true);
        Host.Frame();

        brain.FindTarget(player, "");
        // Entering Wrath raises the body's turn speed to 60, which falls back to 20 on the return
        // to Sloth.
        Assert.Equal((ActionMode.Wrath, 60f), (brain.CurrentMode, turning.BodyRotationSpeed));
        // 8.5 away and 45 degrees to the side: a sprint with a fast turn gets there in 1.6 s.
        Host.Run(1.6f);
        Assert.InRange(Distance(brain, player.transform), 0f, 0.5f);
        Assert.True(sprints > 0);

        // A cat seen before the player again leaves: the player stays the target.
        brain.FindTarget(cat, "");
        brain.FindTarget(player, "");
        brain.LostTarget(cat, "");
        Assert.Same(player, brain.Memory.Target);

        brain.LostTarget(player, "");
        // Losing the target keeps where it was last seen: the player's position.
        Assert.Equal(new Vector3(6, 0, 6), brain.Memory.LastKnown);
        // ChangeDelay is 1 s: still Wrath at 0.9 s, Sloth by 1.1 s.
        Host.Run(0.9f);
        Assert.Equal(ActionMode.Wrath, brain.CurrentMode);
        Host.Run(0.2f);
        Assert.Equal((ActionMode.Sloth, 20f), (brain.CurrentMode, turning.BodyRotationSpeed));
    }

    [Fact]
    public void CharacterChaseLeavesItsCharacterStandingOnceItStops()
    {
        GameObject root = Root();
        // Greed has no actions in this brain, so nothing should move it once the chase ends.
        Brain hound = Chaser(root, ActionMode.Greed, 0.8f);
        BaseTarget hare = Tagged<BaseTarget>(root, "Hare", "Target/Lived/Hare", new Vector3(0, 0, 20));
        root.SetActive(true);
        Host.Frame();

        hound.FindTarget(hare, "");
        Host.Run(0.5f);
        // Lost after half a second of running toward the hare, 20 units away.
        hound.LostTarget(hare, "");
        Host.Run(1f);
        // By 1 s after the loss the 0.8 s delay has passed and the mode is Greed.
        Vector3 stop = hound.transform.position;
        Host.Run(1f);

        // The hound did move toward the hare, and in the last second it stayed put.
        Assert.True(stop.z > 1f);
        Assert.Equal((ActionMode.Greed, stop), (hound.CurrentMode, hound.transform.position));
    }

    [Fact]
    public void CharacterRadioPlaysItsQueueWithPausesFadesWrapsAndStops()
    {
        GameObject root = Root();
        Robot robot = Controller<Robot>(root, ActionMode.Lust);
        AudioSource audio = robot.gameObject.AddComponent<AudioSource>();
        ActionRadio radio = Act<ActionRadio>(robot, ActionMode.Lust);
        AudioClip a = Clip("A", 2), b = Clip("B", 3);
        // A one-second pause between tracks and a first start at 0.5 s: A plays from 0.5 to 2.5 s,
        // B from 3.5 to 6.5 s.
        radio.Playlists = new[] { new Playlist { DelayInterval = new Vector2(1, 1), StartInterval = 0.5f, Audio = new[] { a, b } } };
        root.SetActive(true);

        // At 0.4 s the start has not come yet.
        Host.Run(0.4f);
        Assert.False(audio.isPlaying);
        Host.Run(0.2f);
        Assert.Equal((a, true), Playing(audio));
        // A ends at 2.5 s, then a pause of 1 s, then B.
        Host.Run(2.4f);
        Assert.Equal((a, false), Playing(audio));
        Host.Run(0.6f);
        Assert.Equal((b, true), Playing(audio));

        // Next while B plays: it fades out over a second, then A (wrapped) starts at full volume.
        radio.Next();
        Host.Run(0.5f);
        Assert.Equal(b, audio.clip);
        Assert.InRange(audio.volume, 0.4f, 0.6f);
        Host.Run(0.6f);
        // B was the last track, so Next wraps round to A.
        Assert.Equal((a, 1f, true), (audio.clip, audio.volume, audio.isPlaying));
        // Previous also changes track after about a second; here it goes back from A to B.
        radio.Previous();
        Host.Run(1.1f);
        Assert.Equal((b, true), Playing(audio));

        // Paused one second into B, it keeps its place: 2 s left and the pause after.
        Host.Run(1f);
        radio.Pause();
        // While paused nothing plays for 5 s and the clip is kept.
        Host.Run(5f);
        Assert.Equal((b, false), Playing(audio));
        radio.Pause();
        // Unpaused, the remaining 2 s of B and the 1 s pause end about 3 s later: still B at 2.7
        // s, A by 3.1 s.
        Host.Run(2.7f);
        Assert.Equal(b, audio.clip);
        Host.Run(0.4f);
        Assert.Equal((a, true), Playing(audio));

        // After Stop nothing starts again, even over 10 s; the last clip stays in the source.
        radio.Stop();
        Host.Run(10f);
        Assert.Equal((a, false), Playing(audio));
    }

    [Fact]
    public void CharacterRadioWithoutTracksOrOffStartsNothingByItselfAndShufflesWhenSet()
    {
        GameObject root = Root();
        ActionRadio Radio(bool on, bool shuffle, params AudioClip[] clips)
        {
            Robot robot = Controller<Robot>(root, ActionMode.Lust);
            robot.gameObject.AddComponent<AudioSource>();
            ActionRadio radio = Act<ActionRadio>(robot, ActionMode.Lust);
            radio.ActionOn = on;
            // StartInterval 0 makes a radio that is on start its first track at once.
            radio.Playlists = new[] { new Playlist { StartInterval = 0f, Shuffle = shuffle, Audio = clips } };
            return radio;
        }
        AudioClip[] clips = Enumerable.Range(0, 6).Select(i => Clip("T" + i, 60)).ToArray();
        ActionRadio empty = Radio(true, false);
        ActionRadio off = Radio(false, false, clips[0], clips[1]);
        // The playlist gets a copy of clips, so the shuffle reorders the copy and clips keeps its
        // own order for the comparison below.
        ActionRadio shuffled = Radio(true, true, clips.ToArray());
        // The seed is set before activation so the shuffle comes out the same on each run.
        Randomizer.SetSeed(3);
        root.SetActive(true);
        Host.Run(1f);

        // Next on an empty playlist plays nothing.
        empty.Next();
        Host.Frame();
        Assert.False(empty.GetComponent<AudioSource>().isPlaying);
        Assert.False(off.GetComponent<AudioSource>().isPlaying);
        // A radio that is off started nothing by itself, yet Next plays the second clip at once,
        // within the same call.
        off.Next();
        Assert.Equal((clips[1], true), Playing(off.GetComponent<AudioSource>()));

        AudioClip[] order = shuffled.Playlists[0].Audio;
        Assert.NotEqual(clips, order);
        // The shuffled order holds the same clips, compared by name, and its first is the one
        // playing.
        Assert.Equal(clips.OrderBy(c => c.name), order.OrderBy(c => c.name));
        Assert.Same(order[0], shuffled.GetComponent<AudioSource>().clip);
    }

    [Fact]
    public void CharacterRepeaterFiresTheModesRuleUntilTheActionStops()
    {
        GameObject root = Root();
        Robot robot = Controller<Robot>(root, ActionMode.Sloth);
        ActionRepeater repeater = Act<ActionRepeater>(robot, ActionMode.Sloth);
        int fired = 0;
        repeater.RepeatRules = new[] { Repeat(ActionMode.Sloth, true, 1f, 2f, 0.5f, () => fired++) };
        root.SetActive(true);

        // Nothing before StartInterval: 0 at 0.9 s, 1 at 1.1 s.
        Host.Run(0.9f);
        Assert.Equal(0, fired);
        Host.Run(0.2f);
        Assert.Equal(1, fired);
        // At 3.4 s the next firing, due at 3.5 s, has not come; it has by 3.6 s.
        Host.Run(2.3f);
        Assert.Equal(1, fired);
        Host.Run(0.2f);
        Assert.Equal(2, fired);

        // No rule for Sloth: the robot drops to None and the repeater stops firing.
        robot.ExecuteEnd();
        Host.Run(10f);
        Assert.Equal(2, fired);
    }

    [Fact]
    public void CharacterRepeaterFiresOnlyAnOnRuleOfTheCurrentMode()
    {
        GameObject root = Root();
        List<string> fired = new();
        void Repeater(params (ActionMode modes, bool on, string name)[] rules)
        {
            // Each call builds its own robot in Lust, with the repeater active in Lust and Sloth.
            Robot robot = Controller<Robot>(root, ActionMode.Lust);
            ActionRepeater repeater = Act<ActionRepeater>(robot, ActionMode.Lust | ActionMode.Sloth);
            // Every rule starts at 0 and loops every 1 s with no delay: at 0, 1 and 2 s in a 2.5 s
            // run.
            repeater.RepeatRules = rules.Select(r => Repeat(r.modes, r.on, 0f, 1f, 0f, () => fired.Add(r.name))).ToArray();
        }
        Repeater((ActionMode.Sloth | ActionMode.Lust, true, "shared"));
        Repeater((ActionMode.Lust, false, "off"));
        Repeater((ActionMode.Sloth, true, "other mode"));
        root.SetActive(true);

        Host.Run(2.5f);

        // Only the shared rule fires: "off" is switched off and "other mode" is for Sloth alone.
        Assert.Equal(new[] { "shared", "shared", "shared" }, fired);
    }

    [Fact]
    public void CharacterRepeaterInTwoModesKeepsOnlyTheNewModesScheduleAfterAChange()
    {
        GameObject root = Root();
        Robot robot = Controller<Robot>(root, ActionMode.Gluttony, Rule(ActionMode.Gluttony, ActionMode.Greed));
        ActionRepeater repeater = Act<ActionRepeater>(robot, ActionMode.Gluttony | ActionMode.Greed);
        List<string> fired = new();
        repeater.RepeatRules = new[] { Repeat(ActionMode.Gluttony, true, 0.6f, 1.5f, 0f, () => fired.Add("ring")), Repeat(ActionMode.Greed, true, 0.25f, 0.7f, 0f, () => fired.Add("chime")) };
        root.SetActive(true);
        Host.Run(3.5f);
        // Rings at 0.6 and 2.1 s; the next, at 3.6 s, falls outside the run.
        Assert.Equal(new[] { "ring", "ring" }, fired);

        robot.ExecuteEnd();
        fired.Clear();
        // Chimes at 0.25, 0.95, 1.65 and 2.35 s after the change.
        Host.Run(2.5f);

        // No ring after the change shows the Gluttony schedule was dropped.
        Assert.Equal(new[] { "chime", "chime", "chime", "chime" }, fired);
    }

    [Fact]
    public void CharacterRepeaterWhoseRuleChangesTheModeLeavesOnlyTheNewModesSchedule()
    {
        GameObject root = Root();
        Robot robot = Controller<Robot>(root, ActionMode.Gluttony, Rule(ActionMode.Gluttony, ActionMode.Greed), Rule(ActionMode.Greed, ActionMode.None));
        // With LoopInterval 0 the robot's own timer never runs the actions, yet the repeater still
        // fires.
        robot.LoopInterval = 0f;
        ActionRepeater repeater = Act<ActionRepeater>(robot, ActionMode.Gluttony | ActionMode.Greed);
        int chimes = 0;
        repeater.RepeatRules = new[]
        {
            Repeat(ActionMode.Gluttony, true, 0.5f, 1f, 0f, robot.ExecuteEnd),
            Repeat(ActionMode.Greed, true, 0.25f, 0.7f, 0f, () => { if (++chimes == 6) robot.ExecuteEnd(); }),
        };
        root.SetActive(true);
        Host.Run(3f);
        // The ring at 0.5 s: chimes 0.25, 0.95, 1.65 and 2.35 s after it.
        Assert.Equal(4, chimes);

        // The sixth chime comes at 0.5 + 0.25 + 5 × 0.7 = 4.25 s; after that none.
        Host.Run(5f);
        Assert.Equal(6, chimes);
        Assert.Equal(ActionMode.None, robot.CurrentMode);
        // Changing mode from within a firing rule must not log an exception.
        Assert.DoesNotContain(Logs, l => l.Contains("Exception"));
    }

    static Hero MakePlayer(GameObject root, out InputActionAsset input)
    {
        // Starts in None; the player's HitBox is a BaseTarget on its own object.
        Hero player = Controller<Hero>(root, ActionMode.None);
        player.HitBox = player.gameObject.AddComponent<BaseTarget>();
        // The PlayerInput's action asset is driven directly by SetValue, Hold and Press, with
        // actions looked up by name.
        input = player.GetComponent<PlayerInput>().actions;
        return player;
    }

    static InputHotkeysEvent Hotkey(InputHotkey key, string text, bool on, List<string> fired)
    {
        // Param is the key's enum name, e.g. "number_1", which the listener records after the
        // target's name.
        InputHotkeysEvent hotkey = new InputHotkeysEvent { InputAction = key, Text = text, Param = key.ToString(), On = on, EventAction = new TargetEvent() };
        hotkey.EventAction.AddListener((target, param) => fired.Add(target.name + " " + param));
        return hotkey;
    }

    [Fact]
    public void CharacterPlayerMovesJumpsLooksUsesHotkeysAndTogglesTheMenu()
    {
        GameObject root = Root();
        Hero player = MakePlayer(root, out InputActionAsset input);
        Transform camera = Point(root, "Camera", Vector3.up);
        camera.SetParent(player.transform);
        player.GetComponent<Turning>().cameraTransform = camera;
        List<string> fired = new(), help = new(), menu = new();
        player.ListeningHotkeys = new[]
        {
            Hotkey(InputHotkey.number_1, "Map", true, fired),
            Hotkey(InputHotkey.F2, "", true, fired),
            Hotkey(InputHotkey.number_3, "Off", false, fired),
        };
        // Pressing F2 also toggles the help text.
        player.ListeningHotkeys[1].EventAction.AddListener((target, param) => player.SwitchHelp());
        player.Reactions.SetHelp.AddListener(help.Add);
        player.Reactions.OpenMenu.AddListener(() => menu.Add("open"));
        player.Reactions.CloseMenu.AddListener(() => menu.Add("close"));
        root.SetActive(true);

        // A diagonal stick walks at walking speed, sprint doubles it, sneak wins over sprint.
        input["Move"].SetValue(new Vector2(1, 1));
        Host.Run(1f);
        // A diagonal stick still moves 5 a second, so its length is not added to the speed.
        Assert.InRange(player.transform.position.magnitude, 4.8f, 5.05f);
        input["Sprint"].Hold(true);
        Host.Run(1f);
        // Sprint doubles that: 5 + 10 = 15 after the second second.
        Assert.InRange(player.transform.position.magnitude, 14.8f, 15.05f);
        input["Sneak"].Hold(true);
        Host.Run(1f);
        // Sneak, held with sprint, wins: 15 + 2 = 17.
        Assert.InRange(player.transform.position.magnitude, 16.8f, 17.05f);
        input["Move"].SetValue(Vector2.zero);

        // A jump rises above 1 within 0.3 s and is back on the ground within 2 s more.
        input["Jump"].Press();
        Host.Run(0.3f);
        Assert.True(player.transform.position.y > 1f);
        Host.Run(2f);
        Assert.Equal(0f, player.transform.position.y);

        // Look turns the body's yaw and the camera's pitch, which stops straight up.
        input["Look"].SetValue(new Vector2(50, 1000));
        // One frame of this look turns the yaw by 10 degrees; the pitch is held at 270, that is
        // -90.
        Host.Frame();
        input["Look"].SetValue(Vector2.zero);
        Assert.Equal(10f, player.transform.eulerAngles.y, 2);
        Assert.Equal(270f, camera.localRotation.eulerAngles.x, 2);

        // Help lists the hotkeys that have text, F2 hides it; a hotkey that is off fires nothing.
        Assert.Equal(new[] { "[1] Map<br>[3] Off<br>" }, help);
        foreach (string key in new[] { "number_1", "F2", "number_3" })
        {
            input[key].Press();
            Host.Frame();
        }
        // number_3 is off and fires nothing.
        Assert.Equal(new[] { "Player number_1", "Player F2" }, fired);
        Assert.Equal("", help[1]);

        // ESC opens the menu and switches the player off: no movement and no hotkeys until it is
        // closed.
        input["ESC"].Press();
        Host.Frame();
        input["Move"].SetValue(Vector2.one);
        input["number_1"].Press();
        Vector3 still = player.transform.position;
        Host.Run(1f);
        Assert.Equal((false, still, 2), (player.On, player.transform.position, fired.Count));
        input["ESC"].Press();
        Host.Frame();
        // The second ESC closes the menu and switches the player back on.
        Assert.True(player.On);
        Assert.Equal(new[] { "open", "close" }, menu);
    }

    [Fact]
    public void CharacterPlayerActsOnGroundTargetsInRangeAndUsesTheHeldItem()
    {
        GameObject root = Root();
        Hero player = MakePlayer(root, out InputActionAsset input);
        List<string> said = new(), done = new();
        player.Reactions.SetInfo.AddListener(s => said.Add("info " + s));
        player.Reactions.SetAction.AddListener(s => said.Add("act " + s));
        player.Reactions.SetUse.AddListener(s => said.Add("use " + s));
        // 2.4 units ahead is within reach, 5 is not.
        TargetAction door = Tagged<TargetAction>(root, "Door", "Target/Door", new Vector3(0, 0, 2.4f));
        door.gameObject.AddComponent<SphereCollider>();
        door.Label = "Door";
        InputGroundEvent open = new InputGroundEvent { InputAction = InputKey.E, Text = "Open", On = true, EventAction = new UnityEvent() };
        open.EventAction.AddListener(() => done.Add("open by " + door.Causer.name));
        door.ListeningActs = new[] { open };
        Info sign = Tagged<Info>(root, "Sign", "Target/Sign");
        sign.Label = "Inn";
        Pickable torch = Tagged<Pickable>(root, "Torch", "Item/Torch");
        InputHandEvent light = new InputHandEvent { InputAction = InputKey.Fire, Text = "Light", On = true, EventAction = new UnityEvent() };
        light.EventAction.AddListener(() => done.Add("light"));
        torch.ListeningUses = new[] { light };
        root.SetActive(true);
        Host.Frame();

        // In range (2 to the collider's edge) the hint shows and E opens the door.
        player.FindTarget(door, "");
        input["E"].Press();
        Host.Frame();
        // Finding the door shows its label and its act's hint; E runs the act with the player as
        // Causer.
        Assert.Equal(new[] { "info Door", "act [E] Open<br>" }, said);
        Assert.Equal(new[] { "open by Player" }, done);

        // Out of range the hint is hidden and E does nothing.
        said.Clear();
        door.transform.position = new Vector3(0, 0, 5);
        input["E"].Press();
        Host.Frame();
        // Out of reach the act hint is emptied and E runs nothing.
        Assert.Equal(new[] { "act " }, said);
        Assert.Single(done);

        said.Clear();
        player.FindTarget(sign, "");
        player.LostTarget(sign, "");
        // A sign has no acts, so its act hint is empty; losing it clears the info.
        Assert.Equal(new[] { "info Inn", "act ", "info " }, said);

        said.Clear();
        // Selecting an item shows its use hint and Fire runs the use; after removal the hint is
        // emptied and Fire does nothing.
        player.SelectItem(torch, "");
        input["Fire"].Press();
        Host.Frame();
        player.RemoveItem(torch, "");
        input["Fire"].Press();
        Host.Frame();
        Assert.Equal(new[] { "use [ЛКМ] Light<br>", "use " }, said);
        Assert.Equal(new[] { "open by Player", "light" }, done);
    }

    [Fact]
    public void CharacterFootstepsFollowTheStepTypeWhileWalkingOnTheGround()
    {
        GameObject root = Root();
        Hero player = MakePlayer(root, out InputActionAsset input);
        List<float> walk = new(), sprint = new(), sneak = new();
        Steps steps = player.GetComponent<Movement>().StepEvents;
        steps.WalkEvent.AddListener(() => walk.Add(Time.time));
        steps.SprintEvent.AddListener(() => sprint.Add(Time.time));
        steps.SneakEvent.AddListener(() => sneak.Add(Time.time));
        root.SetActive(true);

        // A second standing still makes no steps.
        Host.Run(1f);
        input["Move"].SetValue(new Vector2(0, 1));
        Host.Run(2f);
        input["Sprint"].Hold(true);
        Host.Run(1f);
        input["Sneak"].Hold(true);
        Host.Run(2f);
        input["Move"].SetValue(Vector2.zero);
        Host.Run(1f);

        // Walking 2 s at a 0.5 s interval gives 4 steps.
        Assert.Equal(4, walk.Count);
        Assert.InRange(walk[1] - walk[0], 0.49f, 0.53f);
        // Sprinting at twice the speed halves the interval: 0.5 × 5 / 10 = 0.25 s, 4 steps in a
        // second.
        Assert.Equal(4, sprint.Count);
        Assert.InRange(sprint[1] - sprint[0], 0.24f, 0.28f);
        // Sneaking at 2 would step every 1.25 s, but the interval stops at twice the base.
        Assert.Equal(2, sneak.Count);
        // Two sneak steps in 2 s at the capped 1 s; stopping adds none.
        Assert.InRange(sneak[1] - sneak[0], 0.99f, 1.03f);
    }

    [Fact]
    public void CharacterTurningHeadFollowsWithinItsLimitsAndTheBodyTurnsToAPoint()
    {
        GameObject root = Root();
        Brain brain = Controller<Brain>(root, ActionMode.None);
        Transform head = Point(root, "Head", new Vector3(0, 1.5f, 0));
        head.SetParent(brain.transform);
        Turning turning = brain.GetComponent<Turning>();
        turning.Head = head;
        // The bird is level with the head and to the right of the brain, 90 degrees from its
        // facing.
        BaseTarget bird = Tagged<BaseTarget>(root, "Bird", "Target/Bird", new Vector3(10, 1.5f, 0.01f));
        root.SetActive(true);

        // To the right at 90 degrees: the head stops at HeadMaxAngle.y (60) at 50 degrees a second.
        turning.FindTarget(bird, "");
        Host.Run(0.6f);
        // After 0.6 s at 50 degrees a second the head has turned about 30 degrees.
        Assert.InRange(head.localRotation.eulerAngles.y, 28f, 32f);
        Host.Run(1.5f);
        // Turns stop within 1.6 degrees, where the rotations' dot passes 0.9999.
        Assert.InRange(head.localRotation.eulerAngles.y, 58.3f, 60f);
        turning.LostTarget(bird, "");
        Host.Run(1.5f);
        Assert.InRange(Mathf.DeltaAngle(0, head.localRotation.eulerAngles.y), -1.7f, 1.7f);
        // Losing the target brings the head back to straight and turns following off.
        Assert.False(turning.HeadFollowOn);

        // The body turns only its yaw toward a point, at BodyRotationSpeed.
        turning.SetBodyTarget(new Vector3(-5, 3, 0), true);
        Host.Run(2f);
        // The target is to the left, at yaw 270; the body turns the short way, 40 degrees in 2 s,
        // to 320.
        Assert.Equal(320f, brain.transform.eulerAngles.y, 1);
        Host.Run(3f);
        Assert.InRange(brain.transform.eulerAngles.y, 268.3f, 271.7f);
        // The point's height is ignored: pitch and roll stay at 0.
        Assert.Equal(0f, brain.transform.eulerAngles.x + brain.transform.eulerAngles.z, 1);
    }
}
