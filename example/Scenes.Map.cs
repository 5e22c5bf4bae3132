// The hunting map around the hunter (the Capsule stands at Origin + (0, 1, 0), the middle of the terrain, and faces +z): the terrain, every
// spawner MainScript knows with the children its script reads, the animal and target prefabs, the counters,
// and the buttons that reach the spawners. Blank placeholder art: colliders, bodies and scripts only.
//
// Layout (bearing 0 = ahead (+z), 90 = right (+x); distances from the hunter):
//   hares      ahead-left, bearing -60..-20, 42..68 m (under 40 m they bolt at once: distanceStandart 40)
//   boars      left and behind-left, bearing -150..-60, 40..120 m
//   foxes      right and behind-right, bearing 60..150, 40..120 m
//   calves     behind, bearing 150..210, 40..120 m
//   ducks      ten pools on a lake ahead, 56..78 m (beyond their 50 m fear distance); each swims ~6 m
//   geese      the decoy ahead-left, 38 m; flocks come from 150 m beyond it
//   woodcocks  land within 20 m of a point behind-right, 43 m away, 2 m up (on bushes: the stand-in's bodies
//              do not stop at the ground, and a woodcock circling its landing spot dips up to ~1.7 m below it)
//   range      standing targets ahead-right at 25..30 m and 45..52 m; running boar targets in four lanes
//              20..38 m right running from 60 m to 25 m ahead; plate throwers 20..27 m ahead-right
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static void BuildSpawners(Hunter h)
    {
        BuildTerrain(Vector3.zero);
        MainScript main = h.main;

        main.spawnWoodcock = BuildWoodcocks(h, 0);
        main.spawnGoose = BuildGeese(h, 1);
        main.spawnDuck = BuildDucks(h, 2);
        main.spawnHare = BuildHares(h, 3);
        main.spawnBoar = BuildBoars(h, 4);
        main.spawnFox = BuildFoxes(h, 5);
        main.spawnCalf = BuildCalves(h, 6);
        main.spawnTarget = BuildTargets(h, "SpawnTarget", new[] { P(12, 25), P(18, 27), P(24, 26), P(15, 30) });
        main.spawnTarget1 = BuildTargets(h, "SpawnTarget1", new[] { P(10, 46), P(16, 50), P(22, 48), P(27, 52) });
        main.spawnTargetBoar = BuildTargetBoars(h);
        main.spawnTargetPlate = BuildPlates(h);

        // the decoy calls a flock; standing up / sitting down sets the geese's fear distance (the editor's
        // static-argument listeners); getting up after a beast knocked the hunter down revives the beasts' spawners
        var geese = main.spawnGoose.GetComponent<GooseSpawnScript>();
        h.buttonDecoy.onClick.AddListener(geese.AddBird);
        h.buttonStand.onClick.AddListener(() => geese.ChangeDistance(false));
        h.buttonSeetDown.onClick.AddListener(() => geese.ChangeDistance(true));
        h.buttonGetUp.onClick.AddListener(main.spawnBoar.GetComponent<BoarSpawnScript>().Restore);
        h.buttonGetUp.onClick.AddListener(main.spawnFox.GetComponent<FoxSpawnScript>().Restore);
        h.buttonGetUp.onClick.AddListener(main.spawnCalf.GetComponent<CalfSpawnScript>().Restore);
    }

    // ---- layout helpers ----

    // A point on the ground at a bearing (degrees, 0 = +z, 90 = +x) and distance from the hunter's feet.
    static Vector3 P(float bearing, float distance)
    {
        float a = bearing * Mathf.Deg2Rad;
        return Origin + new Vector3(Mathf.Sin(a) * distance, 0, Mathf.Cos(a) * distance);
    }

    // An empty child at a world position.
    static GameObject Point(GameObject parent, string name, Vector3 world)
    {
        var t = Add<Transform>(parent, name);
        t.position = world;
        return t.gameObject;
    }

    // A spawner's object at position; before its points come `slots` empty children the script does not read.
    static T Spawner<T>(string name, Vector3 position, int slots) where T : Component
    {
        var s = Add<T>(null, name);
        s.transform.position = position;
        for (int i = 0; i < slots; i++) Add<Transform>(s.gameObject, "Slot" + i);
        return s;
    }

    // The spawn points a beast spawner reads as transform.GetChild(2).GetChild(i).
    static void SpawnPoints(GameObject spawner, IList<Vector3> points)
    {
        var group = Add<Transform>(spawner, "SpawnPoints").gameObject;
        for (int i = 0; i < points.Count; i++) Point(group, "Point" + i, points[i]);
    }

    // What the editor wires into a spawner with a counter: the hunter, his weapon, the digit materials, and
    // the counter in the hunter's view: tens and ones digits, each a Renderer showing one of h.digits.
    static void Wire(Hunter h, Component s, string counter, int slot)
    {
        Set(s, "player", h.capsule);
        Set(s, "weaponController", h.weaponController);
        Set(s, "mats", h.digits);
        var group = Add<Transform>(h.counters, counter);
        group.localPosition = new Vector3(-0.9f + slot * 0.3f, 0, 0);
        var tens = Add<MeshRenderer>(group.gameObject, counter + "Tens").gameObject;
        var ones = Add<MeshRenderer>(group.gameObject, counter + "Ones").gameObject;
        tens.transform.localPosition = new Vector3(-0.05f, 0, 0);
        ones.transform.localPosition = new Vector3(0.05f, 0, 0);
        tens.GetComponent<Renderer>().material = h.digits[0];
        ones.GetComponent<Renderer>().material = h.digits[0];
        Set(s, "numberDecimal", tens);
        Set(s, "numberHunderet", ones);
    }

    // An animal or target prefab: a box collider, a body that the scripts move (no gravity unless they ask),
    // an Animator and an AudioSource, and its move script.
    static GameObject Body<T>(string name, Vector3 center, Vector3 size, float mass, bool sound = true) where T : Component
    {
        var p = Host.Prefab(name);
        var box = p.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        var rb = p.AddComponent<Rigidbody>();
        rb.mass = mass;
        rb.useGravity = false;
        rb.drag = 0.5f;
        p.AddComponent<Animator>();
        if (sound) p.AddComponent<AudioSource>().clip = AudioClip.Create(name + "_sound", 88200, 1, 44100, false);
        p.AddComponent<T>();
        return p;
    }

    // Beasts walk by MoveTowards: a body without gravity that only leans as their scripts allow.
    static GameObject Beast<T>(string name, Vector3 center, Vector3 size, float mass) where T : Component
    {
        var p = Body<T>(name, center, size, mass);
        p.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        return p;
    }

    // ---- birds ----

    static GameObject BuildWoodcocks(Hunter h, int slot)
    {
        var s = Spawner<WoodcockSpawnScript>("SpawnWoodcock", P(125, 43) + new Vector3(0, 2, 0), 0);   // landing spots 2 m up
        Set(s, "birdPrefab", Body<BirdFlyingScript>("woodcock 1", new Vector3(0, 0.2f, 0), new Vector3(0.25f, 0.2f, 0.4f), 1f, false));
        Wire(h, s, "Woodcocks", slot);
        return s.gameObject;
    }

    static GameObject BuildGeese(Hunter h, int slot)
    {
        var s = Spawner<GooseSpawnScript>("SpawnGoose", P(-35, 38), 0);
        // the decoys the flocks come to
        for (int i = 0; i < 5; i++) Point(s.gameObject, "Decoy" + i, s.transform.position + new Vector3(i * 1.5f - 3, 0, (i % 2) * 1.5f));
        Set(s, "birdPrefab", Body<BirdFlyingScript>("goose", new Vector3(0, 0.35f, 0), new Vector3(0.5f, 0.4f, 0.9f), 1f, false));
        s.decoyButton = h.buttonDecoy;
        s.decoyWhite = h.decoyWhite;
        s.decoyGray = h.decoyGray;
        Wire(h, s, "Geese", slot);
        return s.gameObject;
    }

    static GameObject BuildDucks(Hunter h, int slot)
    {
        // the lake: its surface level with the ground, named as the duck script knows water
        var lake = Add<BoxCollider>(null, "WaterBasicDaytime");
        lake.size = new Vector3(50, 1, 30);
        lake.transform.position = Origin + new Vector3(0, -0.5f, 67);

        // children 0..2 unread; child 3 holds the ten pools, each with the end of its swim as child 0
        var s = Spawner<DuckSpawnScript>("SpawnDuck", Origin + new Vector3(0, 0, 67), 3);
        var pools = Add<Transform>(s.gameObject, "Pools").gameObject;
        Vector3[] at =
        {
            new Vector3(-18, 0, 58), new Vector3(-10, 0, 64), new Vector3(-2, 0, 70), new Vector3(6, 0, 62), new Vector3(14, 0, 68),
            new Vector3(20, 0, 58), new Vector3(-14, 0, 74), new Vector3(2, 0, 77), new Vector3(12, 0, 76), new Vector3(-6, 0, 57),
        };
        for (int i = 0; i < at.Length; i++)
        {
            var pool = Point(pools, "Pool" + i, Origin + at[i]);
            Point(pool, "SwimEnd", Origin + at[i] + (i % 2 == 0 ? new Vector3(6, 0, 2) : new Vector3(-6, 0, 2)));
        }
        Set(s, "birdPrefab", Body<DuckFlyingScript>("duck", new Vector3(0, 0.15f, 0), new Vector3(0.3f, 0.2f, 0.5f), 1f));
        Wire(h, s, "Ducks", slot);
        return s.gameObject;
    }

    // ---- beasts ----

    static GameObject BuildHares(Hunter h, int slot)
    {
        var s = Spawner<HareSpawnScript>("SpawnHare", P(-40, 50), 2);
        SpawnPoints(s.gameObject, new[]
        {
            P(-60, 44), P(-52, 60), P(-45, 50), P(-38, 66), P(-30, 47),
            P(-24, 58), P(-55, 68), P(-42, 42), P(-34, 62), P(-27, 53),
        });
        Set(s, "harePrefab", Beast<BeastMoveScript>("hareLow", new Vector3(0, 0.25f, 0), new Vector3(0.3f, 0.4f, 0.6f), 3f));
        Wire(h, s, "Hares", slot);
        return s.gameObject;
    }

    static GameObject BuildBoars(Hunter h, int slot)
    {
        var s = Spawner<BoarSpawnScript>("SpawnBoar", P(-105, 80), 2);
        SpawnPoints(s.gameObject, new[]
        {
            P(-60, 45), P(-70, 90), P(-80, 65), P(-90, 115), P(-100, 40),
            P(-110, 85), P(-120, 55), P(-130, 105), P(-140, 70), P(-150, 120),
        });
        Set(s, "boarPrefab", Beast<BoarMoveScript>("boar", new Vector3(0, 0.5f, 0), new Vector3(0.7f, 0.9f, 1.5f), 80f));
        Set(s, "fpCamera", h.fpCamera);
        Set(s, "moveController", h.moveController);
        s.HP = 150;
        Wire(h, s, "Boars", slot);
        return s.gameObject;
    }

    static GameObject BuildFoxes(Hunter h, int slot)
    {
        var s = Spawner<FoxSpawnScript>("SpawnFox", P(105, 80), 2);
        SpawnPoints(s.gameObject, new[]
        {
            P(60, 50), P(70, 95), P(80, 70), P(90, 120), P(100, 40),
            P(110, 80), P(120, 60), P(130, 110), P(140, 45), P(150, 90),
        });
        Set(s, "foxPrefab", Beast<FoxMoveScript>("Fox_low", new Vector3(0, 0.3f, 0), new Vector3(0.3f, 0.5f, 0.9f), 10f));
        Set(s, "fpCamera", h.fpCamera);
        Set(s, "moveController", h.moveController);
        Wire(h, s, "Foxes", slot);
        return s.gameObject;
    }

    static GameObject BuildCalves(Hunter h, int slot)
    {
        var s = Spawner<CalfSpawnScript>("SpawnCalf", P(180, 80), 2);
        SpawnPoints(s.gameObject, new[]
        {
            P(150, 60), P(158, 100), P(166, 45), P(174, 120), P(182, 75),
            P(190, 40), P(198, 95), P(206, 65), P(210, 115), P(162, 85),
        });
        // the calf's model is at twice its size: CalfMoveScript's running box (0.2 x 0.65 x 0.6) is in its units
        var calf = Beast<CalfMoveScript>("Calf_low", new Vector3(0, 0.33f, 0), new Vector3(0.3f, 0.6f, 0.7f), 60f);
        calf.transform.localScale = new Vector3(2, 2, 2);
        Set(s, "calfPrefab", calf);
        Set(s, "fpCamera", h.fpCamera);
        Set(s, "moveController", h.moveController);
        Wire(h, s, "Calves", slot);
        return s.gameObject;
    }

    // ---- the shooting range ----

    // Children 0..3: the places the target stands up at (the target itself becomes child 4).
    static GameObject BuildTargets(Hunter h, string name, Vector3[] places)
    {
        var s = Spawner<TargetSpawnScript>(name, places[0], 0);
        for (int i = 0; i < places.Length; i++) Point(s.gameObject, "Place" + i, places[i]);
        Set(s, "targetPrefab", Body<MoveTargetScript>("target", new Vector3(0, 0.85f, 0), new Vector3(1f, 1.6f, 0.1f), 1f, false));
        s.weaponController = h.weaponController;
        return s.gameObject;
    }

    // Children 2i, 2i+1: start and finish of lane i. MoveTargetBoarScript pushes the target along world -z,
    // so each lane runs straight from larger to smaller z.
    static GameObject BuildTargetBoars(Hunter h)
    {
        var s = Spawner<TargetBoarSpawnScrit>("SpawnTargetBoar", Origin + new Vector3(29, 0, 42), 0);
        float[] lanes = { 20, 26, 32, 38 };
        for (int i = 0; i < lanes.Length; i++)
        {
            Point(s.gameObject, "Start" + i, Origin + new Vector3(lanes[i], 0, 60));
            Point(s.gameObject, "Finish" + i, Origin + new Vector3(lanes[i], 0, 25));
        }
        Set(s, "targetPrefab", Body<MoveTargetBoarScript>("targetBoar", new Vector3(0, 0.5f, 0), new Vector3(0.4f, 0.9f, 1.4f), 1f, false));
        s.weaponController = h.weaponController;
        return s.gameObject;
    }

    // Children 0..3: the throwers, 1 m up. A plate is thrown once along (-1, 1, 1) by AddForce(... * 20):
    // with 0.05 kg it flies ~2.8 s, landing ~37 m further to the left and ahead.
    static GameObject BuildPlates(Hunter h)
    {
        var s = Spawner<TargetPlateSpawnScript>("SpawnTargetPlate", Origin + new Vector3(20, 0, 23), 0);
        Vector3[] throwers = { new Vector3(15, 1, 20), new Vector3(18, 1, 24), new Vector3(22, 1, 22), new Vector3(25, 1, 27) };
        for (int i = 0; i < throwers.Length; i++) Point(s.gameObject, "Thrower" + i, Origin + throwers[i]);
        Set(s, "targetPrefab", Body<MoveTargetPlateScript>("plate", Vector3.zero, new Vector3(0.3f, 0.1f, 0.3f), 0.05f, false));
        s.weaponController = h.weaponController;
        return s.gameObject;
    }
}
