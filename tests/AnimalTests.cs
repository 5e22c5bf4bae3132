// The animals: hares, boars, foxes, calves, ducks, geese with the decoy and woodcocks (JOBS 7-13), then the rules
// those jobs rest on: counts kept across runs, respawn after timeSpawn, fear distances, goose flocks, wounded
// or killed. Seeds fix the spawn points and the game's random picks (UnityEngine.Random) for each test.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

public abstract class AnimalTest : GameTest
{
    protected static Transform Hunter => GameObject.Find("Capsule").transform;
    protected static Transform Eye => Hunter.GetChild(0);
    protected static MainScript Main => Find<MainScript>("Capsule");
    protected static string Bullets => Find<Text>("Bullets").text;
    protected static bool KnockedDown => Find<MoveScript>("Capsule").IsDead;
    // The wall-clock second MainScript sends the spawners.
    protected static long Now => (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;

    /// <summary>
    /// Seeds before loading, so the spawn points and random picks made at load repeat for a given
    /// seed.
    /// </summary>
    protected static void Hunt(int seed)
    {
        Random.InitState(seed);
        Load(Scenes.Hunt);
    }

    // A counter as the player reads it: the digits of its shown tens and ones (View.cs).
    protected static string Count(string counter)
    {
        // Relies on each digit's material being named by its digit and on children ordered tens
        // then ones. A hidden tens digit reads "8", not "08".
        Transform group = GameObject.Find(counter).transform;
        string digits = "";
        for (int i = 0; i < group.childCount; i++)
            if (group.GetChild(i).gameObject.activeSelf) digits += group.GetChild(i).GetComponent<Renderer>().material.name;
        return digits;
    }

    /// <summary>
    /// Spawners store under the key plus the scene name. The default of -1 tells nothing-saved
    /// apart from a saved zero.
    /// </summary>
    protected static int Saved(string key) => PlayerPrefs.GetInt(key + Scenes.Hunt, -1);

    // The live animals of a kind ("hare", "boar", "fox", "calf", "duck", "goose", "woodcock"), nearest first.
    protected static List<MonoBehaviour> Alive(string kind) =>
        All<MonoBehaviour>().Where(m => m is IAnimalMove a && m.gameObject.activeSelf && !a.isDead() && a.getName() == kind)
            .OrderBy(Distance).ToList();

    protected static bool Dead(Component animal) => ((IAnimalMove)animal).isDead();

    protected static float Distance(Component animal) => (Center(animal) - Eye.position).magnitude;

    /// <summary>
    /// Needs a BoxCollider on the animal, and Alive sorts by this too.
    /// </summary>
    protected static Vector3 Center(Component animal) => animal.transform.TransformPoint(animal.GetComponent<BoxCollider>().center);

    // What a pellet does on hitting an animal (ShotController.BallisticShot).
    protected static void Hit(Component animal, int energy) => animal.SendMessage("KillBirdWithForce", new object[] { Vector3.zero, energy });

    // Aims at the animal, leading a flying one (Aim takes two frames, then the default cartridge's rays cover
    // one stretch a frame), stands, fires and lets the rays run out.
    protected static void Shoot(Component animal)
    {
        // Each pass counts the ray stretches needed to reach the aim point, then leads by two Aim
        // frames plus one per stretch at 30 frames a second. Three passes let the lead settle,
        // since moving the point changes its distance. Example: at 15 m/s with two stretches the
        // lead is 15 × 4 / 30 = 2 m.
        Vector3 velocity = animal.GetComponent<Rigidbody>().velocity, at = Center(animal);
        var cartridge = new k16DrobBig();
        for (int pass = 0; pass < 3; pass++)
        {
            int stretch = 0;
            for (float reach = cartridge.getLength(0); reach < (at - Eye.position).magnitude; reach += cartridge.getLength(++stretch)) { }
            at = Center(animal) + velocity * (2 + stretch) / 30f;
        }
        Aim(at);
        if (!Find<WeaponScopedController>("Weapon").isScoped) Program.Press("Stand");
        Program.Press("Fire");
        Host.Step(12);
    }

    // Steps (five frames at a time, up to `seconds`) until one of the animals fits.
    protected static MonoBehaviour Await(string kind, Func<MonoBehaviour, bool> fits, float seconds)
    {
        // Runs seconds × 30 frames, checked every fifth: 15 s gives 90 checks, and a fit lasting
        // under five frames can slip by.
        for (int frames = 0; frames < seconds * 30; frames += 5)
        {
            Host.Step(5);
            MonoBehaviour found = Alive(kind).FirstOrDefault(fits);
            if (found != null) return found;
        }
        throw new Exception("no " + kind + " came in " + seconds + " s");
    }

    // Metres per second each animal covers over the next three frames.
    protected static Dictionary<T, float> Speeds<T>(List<T> animals) where T : Component
    {
        var from = animals.ToDictionary(a => a, a => a.transform.position);
        Host.Step(3);
        // Three frames are 0.1 s at 30 frames a second, so ×10 gives m/s: 1.2 m moved reads 12.
        return animals.ToDictionary(a => a, a => (a.transform.position - from[a]).magnitude * 10);
    }

    // Woodcocks fly in once the clock reaches their time (3..10 s after the start): the clock's call, ahead.
    protected static List<MonoBehaviour> CallWoodcocks(int seed, long time)
    {
        // Seeded right before StartFly, so the flight picks don't depend on what ran since the
        // load.
        Random.InitState(seed);
        Find<WoodcockSpawnScript>("SpawnWoodcock").StartFly(time);
        return Alive("woodcock");
    }
}

// JOBS 7-13, each from its start as the player plays it.
public class AnimalJobTests : AnimalTest
{
    [Theory]
    [InlineData("hare", "Hares", "8")]
    [InlineData("boar", "Boars", "4")]
    [InlineData("fox", "Foxes", "4")]
    [InlineData("calf", "Calves", "4")]
    public void AShotBeastDiesAndIsCountedAndRecorded(string kind, string counter, string left)
    {
        Hunt(1);
        // the nearest standing apart (two on one spawn point: the pellets stop at the one in front)
        MonoBehaviour beast = Alive(kind).First(b => !Alive(kind).Any(o => o != b && (o.transform.position - b.transform.position).magnitude < 3));
        Shoot(beast);

        Assert.True(Dead(beast));
        Assert.Equal(left, Count(counter));
        Assert.Contains(kind + "_1", Events);
        // This key must equal Global's PARAMETER_PLAYER_KILL_ value for the kind.
        Assert.Equal(1, PlayerPrefs.GetInt("player_kill_" + kind));
        Assert.Empty(Errors);
    }

    [Fact]
    public void AChargingBoarKnocksTheHunterDownAndGettingUpRevivesHim()
    {
        Hunt(1);
        Host.Step(31);
        MonoBehaviour boar = Alive("boar")[0];
        Vector3 home = boar.transform.position;
        Random.InitState(0);                        // its roll: a wounded boar charges (70 %)
        Hit(boar, 10);
        Host.Step(10);
        // the hunter steps to the charging boar's left: it turns to him by small steps, not about
        Vector3 side = boar.transform.position + Quaternion.Euler(0, -60, 0) * boar.transform.forward * 15;
        Hunter.position = new Vector3(side.x, Hunter.position.y, side.z);
        float turnedFrom = boar.transform.eulerAngles.y;
        for (int i = 0; i < 5; i++)
        {
            float yaw = boar.transform.eulerAngles.y;
            Host.Step(1);
            Assert.InRange(Mathf.DeltaAngle(yaw, boar.transform.eulerAngles.y), -3f, 3f);
        }
        // A negative DeltaAngle about y is a turn to the left, toward the hunter.
        Assert.True(Mathf.DeltaAngle(turnedFrom, boar.transform.eulerAngles.y) < 0);
        // Allows up to 450 frames, 15 s, for the charge to land.
        for (int frames = 0; frames < 450 && !KnockedDown; frames += 5) Host.Step(5);

        Assert.True(KnockedDown);
        Assert.True(GameObject.Find("GetUp").activeInHierarchy);
        Program.Press("Stand");
        Program.Press("Fire");
        Assert.Equal("1", Bullets);                 // no shot while down

        boar.transform.position = home;             // the boar gone off
        Program.Press("GetUp");
        Host.Step(2);
        Assert.False(KnockedDown);
        Assert.Null(GameObject.Find("GetUp"));

        Vector3 at = Hunter.position;
        Vector2 centre = ((RectTransform)GameObject.Find("MoveJoystick").transform).position;
        Program.Drag("MoveJoystick", centre);
        Program.Drag("MoveJoystick", centre + new Vector2(0, 100));
        // 20 frames are 0.67 s, about 1 m at 1.5 m/s, so the 0.7 m check leaves slack.
        Host.Step(20);
        Program.Release("MoveJoystick");
        Assert.True((Hunter.position - at).magnitude > 0.7f);      // scoped: 1.5 m/s
        float heading = Hunter.eulerAngles.y;
        // The hunter must end up facing within 1° of the point 90° to the right of his heading.
        Aim(Hunter.position + Quaternion.Euler(0, heading + 90, 0) * Vector3.forward * 20);
        Assert.True(Mathf.Abs(Mathf.DeltaAngle(heading + 90, Hunter.eulerAngles.y)) < 1);
        Program.Press("Fire");
        Assert.Equal("0", Bullets);
    }

    [Fact]
    public void ADuckSwimmingOnTheLakeIsShotAndCounted()
    {
        Hunt(80);                                   // a flock that starts near its pool
        MonoBehaviour duck = Await("duck", d => d.transform.position.y < 0.01f, 15);
        Shoot(duck);

        Assert.True(Dead(duck));
        Assert.Equal("22", Count("Ducks"));
        Assert.Contains("duck_1", Events);
        Assert.Empty(Errors);
    }

    [Fact]
    public void TheDecoyCallsAFlockThatComesNearASittingHunterAndAGooseIsShot()
    {
        Hunt(1);
        Program.Press("SeetDown");
        Random.InitState(15);                       // the flock comes from behind the hunter, a second after the call
        Program.Press("Decoy");
        Assert.Equal("decoy_gray", Find<Button>("Decoy").image.sprite.name);
        // standing (70 m) the flock turns back 40 m off; sitting (25 m) it comes on
        MonoBehaviour goose = Await("goose", g => Distance(g) < 37, 20);
        Shoot(goose);

        Assert.True(Dead(goose));
        // There are 39 geese at the start, and one is shot.
        Assert.Equal("38", Count("Geese"));
        Assert.Contains("goose_1", Events);
        Assert.Empty(Errors);
    }

    [Fact]
    public void AWoodcockFliesInLandsAndIsShot()
    {
        Hunt(1);
        CallWoodcocks(5, Now + 10);
        // Landed means below 3 m and at rest.
        MonoBehaviour woodcock = Await("woodcock", w => w.transform.position.y < 3 && w.GetComponent<Rigidbody>().velocity == Vector3.zero, 20);
        Shoot(woodcock);

        Assert.True(Dead(woodcock));
        Assert.Equal("14", Count("Woodcocks"));
        Assert.Equal(14, Saved(Global.PARAMETER_WOODCOCK_COUNT_LIVE_BIRD));
        Assert.Contains("woodcock_1", Events);
        Assert.Empty(Errors);
    }
}

// What the spawners keep in PlayerPrefs across runs, and animals coming back after timeSpawn seconds.
public class AnimalCountTests : AnimalTest
{
    [Fact]
    public void KilledHaresStayDeadAcrossRunsAndThoseDueWhileTheGameWasClosedComeBack()
    {
        Hunt(1);
        Host.Step(31);
        // A 50 hit kills a hare, so killing three of nine leaves 6.
        foreach (MonoBehaviour hare in Alive("hare").Take(3)) Hit(hare, 50);
        Host.Step(30);                              // the next tick saves
        Assert.Equal(6, Saved(Global.PARAMETER_HARE_COUNT_LIVE_HARE));

        Restart(Scenes.Hunt);
        Host.Step(31);
        Assert.Equal("6", Count("Hares"));
        Assert.Equal(6, Alive("hare").Count);

        // closed for ten minutes: two periods of timeSpawn (300 s)
        PlayerPrefs.SetInt(Global.PARAMETER_HARE_TIME + Scenes.Hunt, Saved(Global.PARAMETER_HARE_TIME) - 600);
        Restart(Scenes.Hunt);
        Host.Step(31);
        // 6 kept plus 2 come back for the 600 s away.
        Assert.Equal("8", Count("Hares"));
        Assert.Equal(8, Alive("hare").Count);
    }

    [Fact]
    public void AKilledHareComesBackAfterTimeSpawnSeconds()
    {
        Hunt(1);
        Host.Step(31);
        Hit(Alive("hare")[0], 50);
        var hares = Find<HareSpawnScript>("SpawnHare");
        long t = Now;
        // Ticks every second up to 10 s short of timeSpawn, then up to 10 s past it, so the test
        // holds whichever second the kill was stamped.
        for (int second = 1; second <= hares.timeSpawn - 10; second++) hares.StartMove(t + second);
        Assert.Equal("8", Count("Hares"));
        for (int second = hares.timeSpawn - 9; second <= hares.timeSpawn + 10; second++) hares.StartMove(t + second);
        Assert.Equal("9", Count("Hares"));
        Assert.Equal(9, Alive("hare").Count);
    }

    [Fact]
    public void TheWoodcockCountIsKeptAcrossRunsAndOneComesBackAfterTimeSpawnSeconds()
    {
        Hunt(1);
        Hit(CallWoodcocks(5, Now + 10)[0], 20);
        Assert.Equal(14, Saved(Global.PARAMETER_WOODCOCK_COUNT_LIVE_BIRD));

        Restart(Scenes.Hunt);
        Assert.Equal("14", Count("Woodcocks"));
        var woodcocks = Find<WoodcockSpawnScript>("SpawnWoodcock");
        long saved = Saved(Global.PARAMETER_WOODCOCK_TIME);
        // One second short brings none back, and exactly timeSpawn brings one: the wait counts
        // from the saved time and includes the boundary second.
        woodcocks.StartFly(saved + woodcocks.timeSpawn - 1);
        Assert.Equal("14", Count("Woodcocks"));
        woodcocks.StartFly(saved + woodcocks.timeSpawn);
        Assert.Equal("15", Count("Woodcocks"));
        Assert.Equal(15, Saved(Global.PARAMETER_WOODCOCK_COUNT_LIVE_BIRD));
    }
}

// When animals take fright, how many geese the decoy calls, and what a pellet does to an animal.
public class AnimalRuleTests : AnimalTest
{
    [Fact]
    public void AHareRunsWhenTheHunterComesWithinItsFearDistanceAndWalksBeyond()
    {
        Hunt(1);
        Host.Step(31);
        List<MonoBehaviour> hares = Alive("hare");
        Assert.All(Speeds(hares).Values, speed => Assert.InRange(speed, 1, 3));   // walking, 2 m/s

        // the hunter steps up to 35 m from the nearest hare
        Vector3 near = hares[0].transform.position - Scenes.Origin;
        // Places the hunter on the horizontal line from the origin to the hare, 35 m short of it
        // and 1 m up. A hare 100 m out puts the hunter 65 m out.
        Hunter.position = Scenes.Origin + new Vector3(near.x, 0, near.z) * (1 - 35 / new Vector3(near.x, 0, near.z).magnitude) + Vector3.up;
        int fear = Find<HareSpawnScript>("SpawnHare").distanceStandart;
        // A 2 m margin on either side of the fear distance keeps hares on the edge out of both
        // groups.
        var within = hares.Where(h => (h.transform.position - Hunter.position).magnitude < fear - 2).ToList();
        var beyond = hares.Where(h => (h.transform.position - Hunter.position).magnitude > fear + 2).ToList();
        Assert.NotEmpty(within);
        Assert.NotEmpty(beyond);
        Find<HareSpawnScript>("SpawnHare").StartMove(Now);
        var speeds = Speeds(hares);
        Assert.All(within, h => Assert.InRange(speeds[h], 10, 13));             // running, 12 m/s
        Assert.All(beyond, h => Assert.InRange(speeds[h], 1, 3));
    }

    [Fact]
    public void AFoxScaredByAHitNearItRunsInItsRunningShape()
    {
        Hunt(1);
        Host.Step(31);
        MonoBehaviour fox = Alive("fox")[0];
        Main.SendShotMessageCollege(fox.transform.position);
        Host.Step(1);
        BoxCollider box = fox.GetComponent<BoxCollider>();
        Assert.Equal((new Vector3(0, 0.25f, 0.1f), new Vector3(0.2f, 0.42f, 0.6f)), (box.center, box.size));
    }

    [Fact]
    public void AHitScaresTheHaresNearItAndAShotScaresAllAtTheNextTick()
    {
        Hunt(1);
        Host.Step(31);
        List<MonoBehaviour> hares = Alive("hare");
        // a hit 45 m behind the far end of the hares: only those within 50 m of it run
        Vector3 far = hares.Last().transform.position, hit = far + (far - Scenes.Origin).normalized * 45;
        var near = hares.Where(h => (h.transform.position - hit).magnitude < 48).ToList();
        var rest = hares.Where(h => (h.transform.position - hit).magnitude > 52).ToList();
        Assert.NotEmpty(near);
        Assert.NotEmpty(rest);
        Main.SendShotMessageCollege(hit);
        var speeds = Speeds(hares);
        Assert.All(near, h => Assert.InRange(speeds[h], 10, 13));
        Assert.All(rest, h => Assert.InRange(speeds[h], 1, 3));

        Aim(Eye.position + new Vector3(0, 50, 50));  // a shot into the air
        Program.Press("Stand");
        Program.Press("Fire");
        // 30 frames reach the next tick, when the shot scares the rest.
        Host.Step(30);
        speeds = Speeds(hares);
        Assert.All(rest, h => Assert.InRange(speeds[h], 10, 13));
    }

    [Fact]
    public void AStandingHunterScaresTheCalledFlockBeforeItComesNear()
    {
        Hunt(1);
        Random.InitState(15);                       // the flock of the goose job, the hunter not sitting down
        Program.Press("Decoy");
        float closest = float.MaxValue;
        for (int frames = 0; frames < 480; frames += 5)
        {
            Host.Step(5);
            closest = Alive("goose").Select(Distance).Append(closest).Min();
        }
        // it turns back at 70 m and drifts in to 40 m; sitting (the goose job) it comes in to 33 m
        Assert.InRange(closest, 38.5f, 70);
    }

    [Theory]
    [InlineData(39, new[] { 7, 9, 11, 13 })]        // a head and three to six pairs
    [InlineData(5, new[] { 5 })]                    // a head and the pairs left
    [InlineData(2, new[] { 2 })]                    // a head and the one left
    public void TheDecoyCallsAFlockOfAHeadAndPairsNeverMoreThanAreLeft(int left, int[] flock)
    {
        // For 39 nothing is stored, so the spawner's own count is used. Otherwise the time is set
        // to now and the count second to 0.
        if (left < 39)                              // what an earlier run saved
        {
            PlayerPrefs.SetInt(Global.PARAMETER_GOOSE_COUNT_LIVE_BIRD + Scenes.Hunt, left);
            PlayerPrefs.SetInt(Global.PARAMETER_GOOSE_TIME + Scenes.Hunt, (int)Now);
            PlayerPrefs.SetInt(Global.PARAMETER_GOOSE_COUNT_SECOND + Scenes.Hunt, 0);
        }
        Hunt(1);
        Random.InitState(11);                       // the flock comes a second after the call
        Program.Press("Decoy");
        Host.Step(35);

        // Only odd sizes occur: one head plus whole pairs.
        Assert.Contains(Alive("goose").Count, flock);
        Assert.Equal(left.ToString(), Count("Geese"));
    }

    [Fact]
    public void APelletWeakerThanTheHitPointsLeftOnlyWoundsAndTheNextKills()
    {
        Hunt(1);
        Host.Step(31);
        MonoBehaviour hare = Alive("hare")[0], boar = Alive("boar")[0], woodcock = CallWoodcocks(5, Now + 10)[0];
        foreach (var (animal, counter, all) in new[] { (hare, "Hares", 9), (boar, "Boars", 5), (woodcock, "Woodcocks", 15) })
        {
            // A hit one short of the animal's energy leaves it alive and counted. The next point
            // of damage kills it and drops the counter by one.
            Hit(animal, ((IAnimalMove)animal).getEnergy() - 1);
            Assert.False(Dead(animal));
            Assert.Equal(all.ToString(), Count(counter));
            Hit(animal, 1);
            Assert.True(Dead(animal));
            Assert.Equal((all - 1).ToString(), Count(counter));
        }
        Assert.Empty(Errors);
    }
}
