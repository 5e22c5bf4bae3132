// The hunter: starting a hunt, aiming, firing, reloading, levels, weapons and cartridges, walking, turning,
// binocular, minimap and settings (JOBS 1-6, 16-19, 21), then the rules those jobs rest on.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Helpers shared by the hunter tests. They read the hunter, his camera and the HUD by object name
/// and drive time in frames at 30 a second.
/// </summary>
public abstract class HunterTest : GameTest
{
    protected static Transform Hunter => GameObject.Find("Capsule").transform;
    protected static Transform Eye => Hunter.GetChild(0);
    protected static string Bullets => Find<Text>("Bullets").text;
    protected static string Shown(string name) => Find<Text>(name).text;
    /// <summary>
    /// Counts how many times one event name appears in the analytics list. This tells a first use
    /// apart from a repeated one.
    /// </summary>
    protected static int Sent(string name) => Events.Count(e => e == name);
    protected static bool Scoped => Find<WeaponScopedController>("Weapon").isScoped;
    // The number a counter in the hunter's view shows (its tens digit is hidden under ten).
    protected static string Count(string counter) => string.Concat(new[] { "Tens", "Ones" }
        .Select(d => GameObject.Find(counter + d)).Where(d => d != null).Select(d => d.GetComponent<Renderer>().material.name));

    // A range target set up straight ahead of the hunter, centred at eye height, `distance` m away
    // (after the first tick has stood it up at its place); the hunter looks straight ahead.
    protected static MoveTargetScript TargetAhead(float distance)
    {
        // Takes the first range target found among the live objects. Later calls in the same test
        // return the same object, so moving it again reuses it.
        MoveTargetScript target = All<MoveTargetScript>()[0];
        // The distance is added to z alone. The target is straight ahead only while the hunter
        // keeps his starting yaw and faces +z.
        target.transform.position = new Vector3(Eye.position.x, Eye.position.y - 0.85f, Eye.position.z + distance);
        // Clearing the velocity keeps a moving target where it was placed until the pellets
        // arrive.
        target.GetComponent<Rigidbody>().velocity = Vector3.zero;
        return target;
    }

    // Presses Stand and Fire and lets the shot's rays run out.
    protected static void StandAndFire()
    {
        // Fire counts only while the weapon is scoped (see TheHunterCannotFireUnscoped). Stand is
        // therefore pressed first unless the weapon is already scoped.
        if (!Scoped) Program.Press("Stand");
        Program.Press("Fire");
        // 25 frames is about 0.83 s, which is longer than the animal tests' 12 frames for the
        // rays.
        Host.Step(25);
    }

    /// <summary>
    /// Converts seconds to frames at 30 a second. For example, 1.1 s rounds to 33 frames and 1.4 s
    /// to 42.
    /// </summary>
    protected static void Seconds(float seconds) => Host.Step(Mathf.RoundToInt(seconds * 30));
}

// JOBS 1-6: start a hunt, aim, fire, reload, level and XP, weapons and cartridges.
public class HunterHuntTests : HunterTest
{
    [Fact]
    public void StartingAHuntShowsTheControlsAndTheClockStartsEverySpawner()
    {
        Load(Scenes.Hunt);
        Assert.True(GameObject.Find("Interface").activeInHierarchy && GameObject.Find("MoveJoystick").activeInHierarchy);
        // Before the first one-second tick the hare counter does not yet show the full nine.
        Assert.NotEqual("9", Count("Hares"));
        BeastMoveScript hare = All<BeastMoveScript>()[0];
        Vector3 hareAt = hare.transform.position;

        // 33 frames, a little past the first tick at one second.
        Seconds(1.1f);

        // The starting counts of each kind once the first tick has run.
        Assert.Equal(new[] { "9", "5", "5", "5", "23" }, new[] { "Hares", "Boars", "Foxes", "Calves", "Ducks" }.Select(Count));
        Assert.NotEqual(hareAt, hare.transform.position);
        Assert.Empty(Errors);
    }

    [Fact]
    public void StandAndSitSwapTheButtonsAndScopeTheWeapon()
    {
        Load(Scenes.Hunt);
        Program.Press("Stand");
        Assert.Equal(("stand_green", "shoot_white"), (Find<Button>("Stand").image.sprite.name, Find<Button>("Fire").image.sprite.name));
        Assert.True(Scoped);
        Assert.True(Find<Animator>("Weapon").GetBool("Scoped"));

        Vector2 centre = ((RectTransform)GameObject.Find("MoveJoystick").transform).position;
        Program.Drag("MoveJoystick", centre);
        Program.Drag("MoveJoystick", centre + new Vector2(0, 100));
        // 30 frames at the scoped speed of 1.5 m/s give +1.5 m on z, checked to one decimal.
        Seconds(1);
        Assert.Equal(Scenes.Origin.z + 1.5f, Hunter.position.z, 1);   // the scoped hunter creeps

        Program.Press("SeetDown");
        Assert.Equal(("stand_gray", "shoot_gray"), (Find<Button>("Stand").image.sprite.name, Find<Button>("Fire").image.sprite.name));
        Assert.False(Scoped);
        // Two aiming changes happened, but the event is sent only once.
        Assert.Equal(1, Sent("used_aiming"));
    }

    [Fact]
    public void FiringAtATargetSpendsACartridgeKillsItAndScores()
    {
        Load(Scenes.Hunt);
        Seconds(1);
        MoveTargetScript target = TargetAhead(110);   // farther than 50 m from every hare

        StandAndFire();

        // The default weapon holds one cartridge, so one shot empties it.
        Assert.Equal("0", Bullets);
        Assert.True(target.isDead());
        Assert.True(Find<Animator>("Weapon").GetBool("Shoot"));
        Assert.NotEmpty(All<ParticleSystem>());
        MoveScore score = All<MoveScore>().Single();
        // Five points show as a blank tens digit and a 5. The level slider rises by the same 5.
        Assert.Equal(("blank", "5"), (score.dec.GetComponent<Renderer>().material.name, score.ed.GetComponent<Renderer>().material.name));
        // A dot product above 0.99 means the score faces the hunter within about 8 degrees.
        Assert.True(Vector3.Dot(score.transform.forward, (Hunter.position - score.transform.position).normalized) > 0.99f);
        Assert.Equal(5, Find<Slider>("Level").value);
        Assert.Equal(1, Sent("used_shoot_m"));
        Assert.Equal(1, Sent("target_1"));
        Seconds(1);   // the shot frightened every hare on the map, though it fell far from them
        Assert.All(All<BeastMoveScript>(), hare => Assert.True(hare.GetComponent<Animator>().GetBool("run")));
    }

    [Fact]
    public void AnEmptyBandolierReloadsAfterTheWeaponsReloadTime()
    {
        Load(Scenes.Hunt);
        StandAndFire();
        Assert.Equal("0", Bullets);

        // Waits the Winchester16's own reload time, rounded to frames.
        Seconds(new Winchester16().GetTimeReload());
        Assert.Equal("1", Bullets);
        Program.Press("Fire");
        Assert.Equal("0", Bullets);
    }

    [Fact]
    public void ExperienceFillsTheSliderAndIsKeptAcrossRuns()
    {
        Load(Scenes.Hunt);
        Slider slider = Find<Slider>("Level");
        // At level 0 the slider runs from 0 to 50 and is empty.
        Assert.Equal((0f, 50f, 0f), (slider.minValue, slider.maxValue, slider.value));

        Find<LevelScript>("Level").IncreaceCurrentValue(30);
        Assert.Equal(30, Find<Slider>("Level").value);

        // The 30 XP come back from PlayerPrefs after the engine is reset.
        Restart(Scenes.Hunt);
        Assert.Equal(30, Find<Slider>("Level").value);
        Assert.Equal("0", Shown("LevelText"));
    }

    [Fact]
    public void TheEquippedWeaponIsKeptAndFiresItsOwnCartridge()
    {
        // Equipping before the scene loads makes the svd the weapon the hunter starts with.
        new Svd().SetEquip(true);
        Load(Scenes.Hunt);
        Assert.Equal("svd", Find<MainScript>("Capsule").GetWeaponEquiped().GetName());
        Assert.Equal("5", Bullets);
        Seconds(1);
        MoveTargetScript target = TargetAhead(120);   // beyond the default k16DrobBig's 115 m, well inside k223's

        StandAndFire();

        // The svd holds five cartridges, and one shot leaves four.
        Assert.Equal("4", Bullets);
        Assert.True(target.isDead());
        Restart(Scenes.Hunt);
        // A fresh run refills the svd and keeps it equipped.
        Assert.Equal("5", Bullets);
        Assert.Equal("svd", Find<MainScript>("Capsule").GetWeaponEquiped().GetName());
    }
}

// JOBS 16-19, 21: walk and run, turn, binocular, minimap, settings.
public class HunterControlsTests : HunterTest
{
    [Fact]
    public void TheMoveJoystickWalksTheHunterAndItsKnobFollows()
    {
        Load(Scenes.Hunt);
        RectTransform knob = (RectTransform)GameObject.Find("MoveKnob").transform;
        Vector2 centre = ((RectTransform)GameObject.Find("MoveJoystick").transform).position;
        Program.Drag("MoveJoystick", centre);
        // The first drag sets where the finger touched, and the second pushes 100 px straight up.
        Program.Drag("MoveJoystick", centre + new Vector2(0, 100));
        Assert.True(knob.anchoredPosition.y > 0 && knob.anchoredPosition.x == 0);
        Seconds(1);
        // A walk at 4 m/s for 30 frames moves 4 m along z.
        Assert.Equal(Scenes.Origin.z + 4f, Hunter.position.z, 1);

        Program.Drag("MoveJoystick", centre + new Vector2(-100, 0));
        Assert.True(knob.anchoredPosition.x < 0 && knob.anchoredPosition.y == 0);
        Vector3 from = Hunter.position;
        // A short 14 px drag still walks at full speed: below the run threshold, the drag's length
        // does not change the pace.
        Program.Drag("MoveJoystick", centre + new Vector2(-10, -10));   // back-left as fast as ahead
        Seconds(1);
        Assert.Equal(4f, Vector3.Distance(from, Hunter.position), 1);
        Program.Release("MoveJoystick");
        // Lifting the finger recentres the knob.
        Assert.Equal(Vector2.zero, knob.anchoredPosition);
        Vector3 stopped = Hunter.position;
        Seconds(0.5f);
        // Half a second later the hunter has moved less than a centimetre.
        Assert.True(Vector3.Distance(stopped, Hunter.position) < 0.01f);
    }

    [Fact]
    public void TheTurnJoystickTurnsTheHunter()
    {
        Load(Scenes.Hunt);
        // Touch-down point for the turn drags.
        Program.Drag("TurnJoystick", new Vector2(900, 300));
        Program.Drag("TurnJoystick", new Vector2(1000, 300));
        Host.Step(3);
        // Going up-right by (100, 100) and back by the same offset cancels out. Only the first 100
        // px to the right remain.
        Program.Drag("TurnJoystick", new Vector2(1100, 400));   // up-right and back down-left by the same offset
        Host.Step(3);
        Program.Drag("TurnJoystick", new Vector2(1000, 300));
        Host.Step(3);
        Program.Release("TurnJoystick");
        // At the 20 px per degree that Aim also uses, 100 px gives a 5° turn.
        Assert.Equal(5f, Hunter.eulerAngles.y, 2);
        Assert.Equal(5f, Eye.eulerAngles.y, 2);
        // The vertical drag was undone, so the camera's pitch is back to 0.
        Assert.Equal(0f, Eye.eulerAngles.x, 2);
        // Several drags send used_turn once.
        Assert.Equal(1, Sent("used_turn"));
    }

    [Fact]
    public void TheBinocularZoomsInStepsFromZeroToNine()
    {
        Load(Scenes.Hunt);
        Camera eye = Eye.GetComponent<Camera>();
        float fov = eye.fieldOfView;
        // Ten presses stop at step 9. Each step narrows the field of view by 5°, so step 9 is 45°
        // narrower.
        for (int i = 0; i < 10; i++) Program.Press("ZoomIn");
        Assert.Equal(("9", fov - 45), (Shown("Zoom"), eye.fieldOfView));
        Program.Press("ZoomOut");
        Assert.Equal(("8", fov - 40), (Shown("Zoom"), eye.fieldOfView));
        // Extra ZoomOut presses stop at step 0, the starting field of view.
        for (int i = 0; i < 10; i++) Program.Press("ZoomOut");
        Assert.Equal(("0", fov), (Shown("Zoom"), eye.fieldOfView));
    }

    // A second's walk with the move joystick dragged by the given offset, then the finger lifted.
    static void Walk(Vector2 drag)
    {
        // The joystick's centre on screen is where the finger first touches.
        Vector2 centre = ((RectTransform)GameObject.Find("MoveJoystick").transform).position;
        Program.Drag("MoveJoystick", centre);
        Program.Drag("MoveJoystick", centre + drag);
        Seconds(1);
        Program.Release("MoveJoystick");
    }

    [Fact]
    public void TheMinimapFollowsTheHunterAndEnlargesAndBack()
    {
        Load(Scenes.Hunt);
        Transform map = GameObject.Find("MiniMapCamera").transform;
        Vector2 Centre() => new Vector2(map.position.x, map.position.z);
        Vector2 Ground() => new Vector2(Hunter.position.x, Hunter.position.z);
        // The minimap camera sits over the hunter's ground position from the start.
        Assert.Equal(Ground(), Centre());
        foreach (Vector2 drag in new[] { new Vector2(0, 100), new Vector2(100, 0), new Vector2(0, -100), new Vector2(-100, 0) })
        {
            Vector2 from = Ground();
            Walk(drag);
            // At 4 m/s a one-second walk covers more than 3 m.
            Assert.True(Vector2.Distance(from, Ground()) > 3, "walked from " + from + " to " + Ground());
            Assert.Equal(Ground(), Centre());
        }

        // The first ScaleMap press enlarges the map.
        Program.Press("ScaleMap");
        Walk(new Vector2(0, 100));
        // While enlarged, the camera stays over the terrain's middle at height 50 instead of
        // following the hunter.
        Assert.Equal(new Vector3(Scenes.TerrainSize / 2, 50, Scenes.TerrainSize / 2), map.position);   // the enlarged view stays put
        // An orthographic size of half the terrain shows its full width.
        Assert.Equal(Scenes.TerrainSize / 2, map.GetComponent<Camera>().orthographicSize);   // over the whole terrain
        // The sort orders swap so the map draws over the controls.
        Assert.Equal((1, 0), (Find<Canvas>("MiniMap").sortingOrder, Find<Canvas>("Interface").sortingOrder));
        Assert.Equal(new Vector2(720, 720), ((RectTransform)GameObject.Find("MapBackground").transform).sizeDelta);
        // A second press shrinks the map back and it follows the hunter again.
        Program.Press("ScaleMap");
        Walk(new Vector2(100, 0));
        Assert.Equal(Ground(), Centre());
        Assert.Equal((0, 1), (Find<Canvas>("MiniMap").sortingOrder, Find<Canvas>("Interface").sortingOrder));
        Assert.Equal(new Vector2(288, 288), ((RectTransform)GameObject.Find("MapBackground").transform).sizeDelta);
        // Two presses send used_minimap once.
        Assert.Equal(1, Sent("used_minimap"));

        // The hunter is put 10 m from the terrain's far x edge.
        Hunter.position = new Vector3(Scenes.TerrainSize - 10, 1, Scenes.Origin.z);   // near the terrain's edge it stops
        Host.Step(1);
        // The map centre stops 50 m inside that edge on x, while z still follows the hunter.
        Assert.Equal(new Vector2(Scenes.TerrainSize - 50, Scenes.Origin.z), Centre());
    }

    [Fact]
    public void SettingsOpenOnTheirFirstScreenAndTheSavedVolumeIsApplied()
    {
        // The volume is saved before the scene loads, so it is applied at startup.
        PlayerPrefs.SetFloat(Global.PARAMETER_VOLUME, 0.25f);
        Load(Scenes.Hunt);
        Assert.Equal(0.25f, AudioListener.volume);

        Program.Press("Settings");
        // Switches to the controls screen before closing, to check that the choice is not
        // remembered.
        Program.Press("Controls");
        Program.Press("CloseSettings");
        Assert.Null(GameObject.Find("SettingsPanel"));
        Program.Press("MenuSettings");
        // Reopening from the menu shows the sound screen again.
        Assert.NotNull(GameObject.Find("SoundScreen"));
        Assert.Null(GameObject.Find("ControlsScreen"));
    }
}

// The rules those jobs rest on, each on its own path.
public class HunterRuleTests : HunterTest
{
    [Fact]
    public void TheDefaultCartridgeReachesJustInsideTheSumOfItsLengthsAndNoFurther()
    {
        Load(Scenes.Hunt);   // weapon_16 fires k16DrobBig: 16 + 15 + ... + 7 = 115 m
        Seconds(1);
        // 116 m is one metre past the 115 m the rays cover.
        MoveTargetScript target = TargetAhead(116);
        StandAndFire();
        Assert.False(target.isDead());

        // 60 frames, by which time the single cartridge is back.
        Seconds(2);
        TargetAhead(114);
        // The weapon is still scoped, so Fire alone shoots.
        Program.Press("Fire");
        Host.Step(25);
        Assert.True(target.isDead());
    }

    [Fact]
    public void FireIsRefusedWhileReloadingAndAcceptedAfterTheWeaponsReloadTime()
    {
        var weapon = new Winchester12Horizontal();   // 2 cartridges, 3 s to reload
        weapon.SetEquip(true);
        Load(Scenes.BirdRound);
        Assert.Equal("2", Bullets);
        // 25 frames pass, and then 42 more before the second shot.
        StandAndFire();
        Seconds(1.4f);
        Program.Press("Fire");
        Assert.Equal("0", Bullets);

        // Taking the reload as counted from the second shot, 2.8 s is 84 frames, short of the 90 a
        // 3 s reload needs. The next 0.3 s (9 frames) reaches 93.
        Seconds(weapon.GetTimeReload() - 0.2f);
        Program.Press("Fire");
        Assert.Equal("0", Bullets);
        Seconds(0.3f);
        Assert.Equal("2", Bullets);
        Program.Press("Fire");
        Assert.Equal("1", Bullets);
    }

    [Fact]
    public void CrossingALevelThresholdRaisesTheLevelSendsItAndIsKept()
    {
        Load(Scenes.BirdRound);
        LevelScript level = Find<LevelScript>("Level");
        // One XP short of the first threshold keeps level 0.
        level.IncreaceCurrentValue(Expirience.levels[1] - 1);
        Assert.Equal("0", Shown("LevelText"));
        // Reaching the threshold exactly raises the level.
        level.IncreaceCurrentValue(1);
        Assert.Equal("1", Shown("LevelText"));
        level.IncreaceCurrentValue(Expirience.levels[2] - Expirience.levels[1]);
        Assert.Equal("2", Shown("LevelText"));
        // Only the two level events were sent, in order.
        Assert.Equal(new[] { "level_1", "level_2" }, Events);

        Restart(Scenes.BirdRound);
        Slider slider = Find<Slider>("Level");
        Assert.Equal("2", Shown("LevelText"));
        // The range runs from the current level's threshold to the next. The value is the total
        // XP, so it equals minValue right at the threshold.
        Assert.Equal((200f, 400f, 200f), (slider.minValue, slider.maxValue, slider.value));
    }

    [Fact]
    public void TheHunterRunsOnlyPastTheSavedRunThreshold()
    {
        PlayerPrefs.SetFloat(Global.PARAMETER_RUN_LONG_VECTOR, 50);   // half the joystick's height: 360 px
        Load(Scenes.BirdRound);
        Program.Drag("MoveJoystick", new Vector2(100, 100));
        // A 250 px push from the touch at y 100 stays under the 360 px threshold, so the hunter
        // walks 4 m in a second.
        Program.Drag("MoveJoystick", new Vector2(100, 350));
        Seconds(1);
        Assert.Equal(4f, Hunter.position.z, 1);

        // Now 370 px from the touch, past 360 px, so he runs 9 m in a second.
        Program.Drag("MoveJoystick", new Vector2(100, 470));
        Seconds(1);
        Assert.Equal(4f + 9f, Hunter.position.z, 1);

        Program.Release("MoveJoystick");   // the threshold counts from where the finger touched, not from the screen's edge
        Program.Drag("MoveJoystick", new Vector2(100, 400));
        // Touched at 400, this push is only 100 px, so he walks although y 500 is past the earlier
        // 470.
        Program.Drag("MoveJoystick", new Vector2(100, 500));
        Seconds(1);
        Assert.Equal(4f + 9f + 4f, Hunter.position.z, 1);
    }

    [Fact]
    public void TheHunterCannotFireUnscoped()
    {
        Load(Scenes.Hunt);
        // Pressed before Stand, this shot does not count.
        Program.Press("Fire");
        Program.Press("Stand");
        Program.Press("SeetDown");
        // Sitting down unscoped the weapon again, so this press fails too.
        Program.Press("Fire");
        Host.Step(2);
        Assert.Equal("1", Bullets);
        Assert.Empty(All<ParticleSystem>());
        // No shot happened, so no pellets and no used_shoot_m event.
        Assert.Equal(0, Sent("used_shoot_m"));
    }

    [Fact]
    public void TheHunterCannotFireWhileKnockedDownAndCanAfterGettingUp()
    {
        Load(Scenes.Hunt);
        // Scoping first shows that only the knockdown blocks the shot.
        Program.Press("Stand");
        Find<BoarSpawnScript>("SpawnBoar").KillPersonage(Quaternion.identity);   // what a charging boar does
        // KillPersonage followed by Fade knocks the hunter down without a boar.
        Find<MoveScript>("Capsule").Fade();
        Host.Step(2);
        Program.Press("Fire");
        Assert.Equal("1", Bullets);

        Program.Press("GetUp");
        // One frame after GetUp the hunter can fire again.
        Host.Step(1);
        Program.Press("Fire");
        Assert.Equal("0", Bullets);
    }

    [Fact]
    public void UsedEventsAreSentOnceEvenAcrossRuns()
    {
        Load(Scenes.BirdRound);
        UseEverything();
        // Each used_* event is sent at its first use, in the order the controls were used.
        Assert.Equal(new[] { "used_aiming", "used_shoot_m", "used_turn", "used_minimap" }, Events);
        Restart(Scenes.BirdRound);
        UseEverything();
        // In the second run none is sent again, because the record of the first use survives the
        // restart.
        Assert.Empty(Events);
    }

    // Aims twice, fires twice, turns twice, enlarges the minimap and back.
    static void UseEverything()
    {
        // Stand, SeetDown, Stand aim twice.
        Program.Press("Stand");
        Program.Press("SeetDown");
        Program.Press("Stand");
        Program.Press("Fire");
        // 63 frames let the single cartridge reload before the second shot.
        Seconds(2.1f);
        Program.Press("Fire");
        Program.Drag("TurnJoystick", new Vector2(900, 300));
        // A 50 px drag turns the hunter, which sends used_turn.
        Program.Drag("TurnJoystick", new Vector2(950, 300));
        Program.Release("TurnJoystick");
        Program.Press("ScaleMap");
        Program.Press("ScaleMap");
    }
}
