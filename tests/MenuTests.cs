// Jobs 14 (shooting range), 15 (timed bird round), 20 (exit through loading), 22 (rating popup),
// 23 (screen layout), 24 (low-FPS report), 25 (scrolling texture, floating score).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Base for the test classes below, holding shared helpers that find UI by name, aim and fire, read
/// the floating score's digits and compare positions within a tolerance.
/// </summary>
public abstract class MenuJobTest : GameTest
{
    // MainScript's clock reads the wall clock, so the range tests stop it and tick one spawner by hand
    // (StartMove(t), as the clock would) in game seconds counted from T0.
    protected const long T0 = 1_000_000;
    /// <summary>
    /// Tests call this right after Load and before their first StartMove, so that no clock tick
    /// moves a spawner between the steps the test drives by hand.
    /// </summary>
    protected static void StopClock() => Find<MainScript>("Capsule").StopAllCoroutines();

    /// <summary>
    /// The aim is set first, then Stand is pressed before Fire, so the shot leaves from the
    /// standing pose toward the point aimed at.
    /// </summary>
    protected static void StandAndShoot(Vector3 at)
    {
        Aim(at);
        Program.Press("Stand");
        Program.Press("Fire");
    }

    protected static string Shown(string name) => Find<Text>(name).text;
    /// <summary>
    /// GameObject.Find returns only active objects, so this is false both for a hidden panel and
    /// for one that is absent.
    /// </summary>
    protected static bool Visible(string name) => GameObject.Find(name) != null;
    /// <summary>
    /// The cast throws if the object is missing or carries a plain Transform, so it is only used on
    /// UI elements.
    /// </summary>
    protected static RectTransform Rect(string name) => (RectTransform)GameObject.Find(name).transform;

    /// <summary>
    /// Vector2 arguments convert implicitly to Vector3 with z 0, so anchored positions and sizes go
    /// through the same 0.01 check.
    /// </summary>
    protected static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", got " + actual);

    // The floating score's tens and ones, by the names of their digit materials.
    protected static string Digits(MoveScore score) =>
        score.dec.GetComponent<Renderer>().material.name + "|" + score.ed.GetComponent<Renderer>().material.name;
}

public class RangeTests : MenuJobTest
{
    [Fact]
    public void HitStandingTargetIsKnockedDownAndScores()
    {
        Load(Scenes.Hunt);
        // The scene runs 30 frames before a target is chosen.
        Host.Step(30);
        MoveTargetScript target = All<MoveTargetScript>()[0];
        // The test aims one unit above the target's pivot.
        StandAndShoot(target.transform.position + Vector3.up);
        Host.Step(3);

        Assert.True(target.isDead());
        Assert.Contains("target_1", Events);
        // 5 XP a target (a pellet may also fell the target behind it)
        Assert.Equal(5 * All<MoveTargetScript>().Count(t => t.isDead()), PlayerPrefs.GetInt(LevelScript.KEY_CURRENT_PROGRESS));
        // The floating score nearest the hit target is picked, because more than one may pop up
        // when a pellet fells a second target.
        MoveScore score = All<MoveScore>().OrderBy(s => Vector3.Distance(s.transform.position, target.transform.position)).First();
        // An empty tens digit and a 5 in the ones make the 5 XP of one target.
        Assert.Equal("blank|5", Digits(score));
        Assert.Empty(Errors);
    }

    [Fact]
    public void HitStandingTargetStaysDownForItsRespawnTimeThenStandsAtOneOfItsPlaces()
    {
        Load(Scenes.Hunt);
        StopClock();
        var spawner = Find<TargetSpawnScript>("SpawnTarget");
        var target = spawner.GetComponentInChildren<MoveTargetScript>();
        // This first tick at T0 starts the spawner's timing, and the later ticks are counted from
        // it.
        spawner.StartMove(T0);
        StandAndShoot(target.transform.position + Vector3.up);
        Host.Step(10);
        Assert.True(target.isDead() && target.GetComponent<BoxCollider>().isTrigger);

        // At T0 + 20 the target is still down and at T0 + 21 it stands, so its respawn falls
        // between 20 and 21 game seconds after the first tick.
        spawner.StartMove(T0 + 20);
        Assert.True(target.isDead());
        spawner.StartMove(T0 + 21);
        Assert.False(target.isDead() || target.GetComponent<BoxCollider>().isTrigger);
        // The velocity is expected to be zero, so the target does not carry motion from its fall
        // into its new place.
        Assert.Equal(Vector3.zero, target.GetComponent<Rigidbody>().velocity);
        // The new position must match one of the spawner's first four children.
        Assert.Contains(target.transform.position, Enumerable.Range(0, 4).Select(i => spawner.transform.GetChild(i).position));
    }

    [Fact]
    public void BoarTargetsRunTheirLanesThenRest30SecondsBeforeRunningAgain()
    {
        Load(Scenes.Hunt);
        StopClock();
        var spawner = Find<TargetBoarSpawnScrit>("SpawnTargetBoar");
        List<MoveTargetBoarScript> boars = All<MoveTargetBoarScript>();
        float Z(Component boar) => boar.transform.position.z - Scenes.Origin.z;   // metres ahead of the hunter's start
        spawner.StartMove(T0);          // each lane draws its start 1..19 s on
        spawner.StartMove(T0 + 20);
        // The loop is capped at 300 frames, so a boar that never passes 24 m fails the assert
        // below instead of hanging the test.
        for (int i = 0; i < 300 && boars.Any(b => Z(b) > 24); i++) Host.Step(1);
        Assert.All(boars, b => Assert.True(Z(b) <= 24, "did not pass its finish: " + b.transform.position));
        // After rounding, the four lanes lie 6 m apart, 20 to 38 m to the side of the origin.
        Assert.Equal(new float[] { 20, 26, 32, 38 }, boars.Select(b => Mathf.Round(b.transform.position.x - Scenes.Origin.x)));

        // This is 30 s after the tick at T0 + 20: the boars are still at rest at T0 + 50 and back
        // at their 60 m start at T0 + 51.
        spawner.StartMove(T0 + 50);
        Assert.All(boars, b => Assert.True(Z(b) < 25));
        spawner.StartMove(T0 + 51);
        Assert.All(boars, b => Assert.Equal(60, Z(b)));
        Host.Step(30);
        // After 30 more frames each boar has left its start but covered less than 10 m of its
        // lane.
        Assert.All(boars, b => Assert.InRange(Z(b), 50, 59.9f));
    }

    [Fact]
    public void HitBoarTargetFallsAndRunsAgainFromItsStart30SecondsLater()
    {
        Load(Scenes.Hunt);
        StopClock();
        var spawner = Find<TargetBoarSpawnScrit>("SpawnTargetBoar");
        MoveTargetBoarScript boar = All<MoveTargetBoarScript>()[3];     // the far lane: no standing target in the line of fire
        spawner.StartMove(T0);
        spawner.StartMove(T0 + 20);
        Vector3 start = boar.transform.position;
        // The aim is half a metre up and 0.3 m short of the start in z, leading the boar, which
        // runs toward smaller z.
        StandAndShoot(start + new Vector3(0, 0.5f, -0.3f));
        Host.Step(15);
        Assert.True(boar.isDead());
        Assert.True(boar.transform.position.y < -0.5f, "a hit boar target falls: " + boar.transform.position);
        // The speed is taken once the boar is down, and 15 frames later it must have dropped below
        // 90 % of that.
        float speed = -boar.GetComponent<Rigidbody>().velocity.z;
        Host.Step(15);
        Assert.True(-boar.GetComponent<Rigidbody>().velocity.z < speed * 0.9f, "a hit boar target is no longer driven");
        // A boar target is worth 10 XP, twice a standing target.
        Assert.Equal(10, PlayerPrefs.GetInt(LevelScript.KEY_CURRENT_PROGRESS));

        spawner.StartMove(T0 + 50);
        Assert.True(boar.isDead());
        spawner.StartMove(T0 + 51);
        Assert.False(boar.isDead());
        Assert.Equal(start, boar.transform.position);
        // Ten frames of 0.1 s must take the boar down its lane again, back at ground height.
        Host.Step(10, 0.1f);
        Assert.True(boar.transform.position.z < start.z && boar.transform.position.y == 0, "runs its lane again: " + boar.transform.position);
    }

    [Fact]
    public void PlatesAreThrownUpAndAheadHiddenOnLandingAndThrownAgain5SecondsLater()
    {
        Load(Scenes.Hunt);
        StopClock();
        var spawner = Find<TargetPlateSpawnScript>("SpawnTargetPlate");
        List<MoveTargetPlateScript> plates = All<MoveTargetPlateScript>();
        Vector3[] throwers = Enumerable.Range(0, 4).Select(i => spawner.transform.GetChild(i).position).ToArray();
        spawner.StartMove(T0);          // each thrower draws its first throw 1..9 s on
        // No plate is shown before its first throw.
        Assert.All(plates, p => Assert.False(p.gameObject.activeSelf));
        spawner.StartMove(T0 + 10);
        // At T0 + 10 every thrower has thrown, since each draws its first throw within 9 s, and
        // each plate starts at its thrower's position in child order.
        Assert.Equal(throwers, plates.Select(p => p.transform.position));

        float top = 0;
        // Steps of 0.1 s, at most 60 of them, run until every plate has landed, while the highest
        // point of the first plate is tracked.
        for (int i = 0; i < 60 && plates.Any(p => p.gameObject.activeSelf); i++)
        {
            Host.Step(1, 0.1f);
            top = Mathf.Max(top, plates[0].transform.position.y);
        }
        Assert.True(top > 4, "flies up: " + top);
        Assert.All(plates, p => Assert.False(p.gameObject.activeSelf, "landed and hidden"));
        Vector3 flight = plates[0].transform.position - throwers[0];
        // The offset from thrower to landing must exceed 10 m in +z and 10 m in -x.
        Assert.True(flight.z > 10 && flight.x < -10, "lands ahead and to the left: " + flight);

        // The ticks at T0 + 15 and T0 + 16 bracket the next throw, five seconds after the tick
        // that threw the plates.
        spawner.StartMove(T0 + 15);
        Assert.All(plates, p => Assert.False(p.gameObject.activeSelf));
        spawner.StartMove(T0 + 16);
        Assert.All(plates, p => Assert.True(p.gameObject.activeSelf));
        Assert.Equal(throwers, plates.Select(p => p.transform.position));
    }
}

public class BirdRoundTests : MenuJobTest
{
    const float Frame = 0.1f;   // the round runs at 10 frames a second: 1800 frames instead of 5400

    /// <summary>
    /// Each read queries again, so birds spawned during the round are included.
    /// </summary>
    static List<lb_Bird> Birds => All<lb_Bird>();
    /// <summary>
    /// A flying bird is both active and alive.
    /// </summary>
    static IEnumerable<lb_Bird> Flying => Birds.Where(b => b.gameObject.activeSelf && !b.isDead());

    // Shoots the nearest live bird within 16 m (they settle 5..15 m ahead), then waits out the 2 s reload.
    static void ShootABird()
    {
        lb_Bird bird = Flying.Where(b => b.transform.position.magnitude < 16).OrderBy(b => b.transform.position.magnitude).FirstOrDefault();
        // With no live bird within 16 m, the method returns without firing or waiting.
        if (bird == null) return;
        Aim(bird.transform.position);
        Program.Press("Fire");
        // 20 frames of 0.1 s make the 2 s reload.
        Host.Step(20, Frame);
    }

    [Fact]
    public void RoundCountsKillsAndShowsThemWhenTimeIsUpAndNoLiveBirdIsLeft()
    {
        Load(Scenes.BirdRound);
        Program.Press("Start");
        Program.Press("Stand");
        float start = Time.time;
        Host.Step(1, Frame);
        // One frame after Start the timer reads 180 s, and the Start button is hidden.
        Assert.Equal("180", Shown("Timer"));
        Assert.False(Visible("Start"));

        // For 120 s the test shoots once each second of frames, which covers the first two waves.
        while (Time.time - start < 120) { Host.Step(10, Frame); ShootABird(); }
        int kills = Birds.Count(b => b.isDead()), birds = Birds.Count;
        Assert.True(kills > 0);
        // The Kills text must equal the number of dead birds.
        Assert.Equal(kills.ToString(), Shown("Kills"));
        // the third wave is left alone: when the time is up live birds remain and no result is shown yet
        while (Time.time - start < 181) Host.Step(10, Frame);
        Assert.Equal(0, int.Parse(Shown("Timer")));
        Assert.True(Birds.Count > birds && Birds.All(b => b.gameObject.activeSelf), "the third wave came in, no fourth waits");
        Assert.NotEmpty(Flying);
        Assert.False(Visible("Result"));

        // At most 100 rounds of 0.5 s plus a shot are allowed; the result is expected once the
        // last live bird is down.
        for (int i = 0; i < 100 && !Visible("Result"); i++) { Host.Step(5, Frame); ShootABird(); }
        // The result must exceed the earlier kills because third-wave birds are shot here, and it
        // must match the Kills text.
        Assert.True(int.Parse(Shown("Result")) > kills);
        Assert.Equal(Shown("Kills"), Shown("Result"));
        // Once the result shows, no bird object remains.
        Assert.Empty(Birds);
        Assert.Empty(Errors);
    }

    [Fact]
    public void EachMinuteAWaveOfThreeLeadersFliesInWithinTheMinuteEachWithItsFlock()
    {
        Load(Scenes.BirdRound);
        Program.Press("Start");
        float start = Time.time;
        // Right after Start only the three leaders exist, and all of them are still inactive.
        List<lb_Bird> leaders = Birds;
        Assert.Equal(3, leaders.Count);
        Assert.All(leaders, b => Assert.False(b.gameObject.activeSelf));

        var shown = new Dictionary<lb_Bird, float>();
        // The loop stops at 59.45 s, just short of the minute, so the second wave is not counted.
        while (Time.time - start < 59.45f)
        {
            Host.Step(1, Frame);
            // The first time each bird turns active is recorded, so birds that appear in the same
            // frame share one time.
            foreach (lb_Bird b in Birds.Where(b => b.gameObject.activeSelf && !shown.ContainsKey(b))) shown[b] = Time.time - start;
        }
        Assert.All(leaders, b => Assert.True(shown.ContainsKey(b), "a leader did not show within the minute"));
        Assert.Equal(shown.Count, Birds.Count);
        foreach (IGrouping<float, lb_Bird> together in shown.GroupBy(s => s.Value, s => s.Key))
        {
            int leading = together.Count(leaders.Contains);     // a flock of 2..6 shows with each leader
            // For example, one leader alone must show with 2 to 6 other birds, and two leaders
            // sharing a frame with 4 to 12.
            Assert.InRange(together.Count() - leading, 2 * leading, 6 * leading);
        }

        // Six more frames carry the round past 60 s into the second wave.
        Host.Step(6, Frame);
        List<lb_Bird> next = Birds.Where(b => !shown.ContainsKey(b)).ToList();
        int waiting = next.Count(b => !b.gameObject.activeSelf), flown = 3 - waiting;  // a leader due at second 0 flies in at once
        // Each leader that has flown in counts itself plus 2 to 6 flock birds, giving 3 to 7 birds
        // per leader.
        Assert.InRange(next.Count - waiting, 3 * flown, 7 * flown);
        Assert.Equal("120", Shown("Timer"));
    }
}

public class ExitAndPopupTests : MenuJobTest
{
    /// <summary>
    /// These are the only pictures the loading screen may show below level 4.
    /// </summary>
    static readonly string[] FirstPictures = { "loading_forest", "loading_field" };

    [Fact]
    public void ExitShowsTheLoadingScreenThenOpensHome()
    {
        Load(Scenes.Hunt);
        Program.Press("Exit");
        // Three frames after Exit the Loading scene is active, with its progress slider running up
        // to 1.
        Host.Step(3);
        Assert.Equal(Scenes.Loading, SceneManager.GetActiveScene().name);
        Assert.Contains(Find<Image>("LoadingImage").sprite.name, FirstPictures);
        Assert.Equal(1f, Find<Slider>("Progress").maxValue);

        // Two more frames reach Home.
        Host.Step(2);
        Assert.Equal(Scenes.Home, SceneManager.GetActiveScene().name);
        Assert.Contains("map_started_Home", Events);
        Assert.Empty(Errors);
    }

    [Theory]
    [InlineData(3, false)]
    [InlineData(4, true)]
    public void LoadingPictureIsOneOfTheFirstTwoBelowLevel4AndAnyOfAllFromLevel4(int level, bool all)
    {
        // The level is read from the stored preferences when the loading scene opens.
        PlayerPrefs.SetInt(LevelScript.KEY_CURRENT_LEVEL, level);
        var seen = new HashSet<string>();
        // Thirty loads are expected to draw at least one picture outside the first two at level 4,
        // and none at level 3.
        for (int i = 0; i < 30; i++)
        {
            Host.LoadScene(Scenes.Loading);
            Host.Step(1);
            seen.Add(Find<Image>("LoadingImage").sprite.name);
        }
        Assert.Equal(all, !seen.IsSubsetOf(FirstPictures));
    }

    [Fact]
    public void InfoOpensThePopupLaidOutRateOpensTheStoreAndNotNowClosesItToTheMenu()
    {
        Load(Scenes.Hunt);
        Program.Press("Info");
        Host.Step(1);
        // Info hides the Menu and shows the Top and Center panels, while Bot stays hidden.
        Assert.True(!Visible("Menu") && Visible("Top") && Visible("Center") && !Visible("Bot"));
        Near(new Vector2(0, 144), Rect("Top").anchoredPosition);        // 1280 x 720: panels 80 % x 30 %
        Near(new Vector2(1024, 216), Rect("Top").sizeDelta);
        Near(new Vector2(0, -144), Rect("Center").anchoredPosition);
        Assert.Contains("info_click", Events);

        Program.Press("Rate");
        Assert.Contains("[url] market://details?id=YOUR_APP_ID", output);
        // Rate hides Top and moves Center to the middle of the screen.
        Assert.False(Visible("Top"));
        Assert.Equal(Vector2.zero, Rect("Center").anchoredPosition);
        // NotNow then closes the whole popup and brings the Menu back.
        Program.Press("NotNow");
        Assert.True(!Visible("Popup") && Visible("Menu"));
    }

    [Fact]
    public void NotNowFirstLeavesRateInTheMiddleAndRatingThenCloses()
    {
        Load(Scenes.Hunt);
        Program.Press("Info");
        Program.Press("NotNow");
        // NotNow pressed first hides Center instead and moves Top to the middle.
        Assert.True(Visible("Popup") && Visible("Top") && !Visible("Center"));
        Assert.Equal(Vector2.zero, Rect("Top").anchoredPosition);
        // Rate pressed after that logs the store link and closes the popup.
        Program.Press("Rate");
        Assert.Contains(output, l => l.StartsWith("[url] "));
        Assert.True(!Visible("Popup") && Visible("Menu"));
    }

    [Fact]
    public void TappingBesideThePanelsDismissesThemOneByOneAndInfoReopensBoth()
    {
        Load(Scenes.Hunt);
        Program.Press("Info");
        // Each PopupBack dismisses one panel, Top before Center, and the popup closes without
        // opening any link.
        Program.Press("PopupBack");
        Assert.True(Visible("Popup") && !Visible("Top") && Visible("Center"));
        Program.Press("PopupBack");
        Assert.True(!Visible("Popup") && Visible("Menu"));
        Assert.DoesNotContain(output, l => l.StartsWith("[url] "));

        // Info opens both panels again after the dismissals.
        Program.Press("Info");
        Assert.True(Visible("Top") && Visible("Center") && !Visible("Menu"));
    }
}

public class ScreenLayoutTests : MenuJobTest
{
    [Fact]
    public void ControlsMenuAndLevelBarAreSizedAndPlacedFromTheCanvas()
    {
        // The test sets a 1000 x 500 screen before the scene loads.
        Host.SetScreen(1000, 500);
        Load(Scenes.Hunt);

        // ScalableScript: the move stick covers the left of the screen, the turn stick the rest, meeting at 55 %
        RectTransform move = Rect("MoveJoystick"), turn = Rect("TurnJoystick");
        Near(new Vector2(600, 500), move.sizeDelta);
        Near(new Vector2(400, 500), turn.sizeDelta);
        // The move stick is centred at 250 and reaches right to 550, and the turn stick is centred
        // at 750 and reaches left to 550, so the two meet at 55 % of 1000.
        Near(new Vector2(550, 550), new Vector2(move.position.x + move.sizeDelta.x / 2, turn.position.x - turn.sizeDelta.x / 2));
        // buttons from the height
        Near(new Vector2(60, 60), Rect("Stand").sizeDelta);
        // Sizes are 12 %, 18 % and 10 % of the 500 height: 60, 90 and 50.
        Near(new Vector3(1000 - 220, 100, 0), Rect("Stand").position);
        Near(new Vector2(90, 90), Rect("Fire").sizeDelta);
        Near(new Vector2(50, 50), Rect("Exit").sizeDelta);
        // ScalableMenuScript
        Near(new Vector2(500, 49), Rect("MenuBar").sizeDelta);
        Near(new Vector2(50, 50), Rect("Info").sizeDelta);
        // Info sits 137.5 from the right edge and 37.5 from the top.
        Near(new Vector3(1000 - 137.5f, 500 - 37.5f, 0), Rect("Info").position);
        // LevelScript
        Near(new Vector2(400, -30), Rect("Level").anchoredPosition);
        Near(new Vector2(250, 35), Rect("Level").sizeDelta);
        Near(new Vector2(50, 50), Rect("LevelBack").sizeDelta);
    }
}

public class FrameEffectsTests : MenuJobTest
{
    /// <summary>
    /// Report events begin with fps_low, followed by the rounded frame rate and the scene name.
    /// </summary>
    static List<string> FpsEvents => Events.Where(e => e.StartsWith("fps_low")).ToList();

    [Fact]
    public void FiftySlowFramesSendOneLowFpsEventWithTheSceneName()
    {
        Load(Scenes.BirdRound);                 // 2 frames at 30 fps
        Host.Step(47, 1 / 11f);
        Assert.Empty(FpsEvents);
        Host.Step(1, 1 / 11f);                  // 50 frames averaging 11.8 fps
        // The 11.8 fps average is rounded to 12, giving fps_low12BirdRound.
        Assert.Equal(new[] { "fps_low12BirdRound" }, FpsEvents);
        // A hundred more slow frames add no second event.
        Host.Step(100, 1 / 11f);
        Assert.Single(FpsEvents);
    }

    [Fact]
    public void AShortStallAmongFastFramesIsNotReported()
    {
        Load(Scenes.BirdRound);
        Host.Step(30);
        // Ten frames of 0.5 s among fast frames must not raise a report.
        Host.Step(10, 0.5f);
        Host.Step(60);
        Assert.Empty(FpsEvents);
    }

    [Fact]
    public void WaterTextureScrollsAndTheFloatingScoreRisesThenStopsAfter120Frames()
    {
        Load(Scenes.BirdRound);
        Material water = Find<Renderer>("Water").material;
        Vector2 before = water.mainTextureOffset;
        // Thirty default frames of 1/30 s make one second of scrolling.
        Host.Step(30);
        Assert.Equal(0.05f, water.mainTextureOffset.x - before.x, 4);     // its rate (0.05, 0.02) a second
        Assert.Equal(0.02f, water.mainTextureOffset.y - before.y, 4);

        // the shot's score prefab, popped up as ShotController does for a plate (50)
        GameObject popup = Object.Instantiate(Find<ShotController>("Capsule").score, new Vector3(0, 2, 10), Quaternion.identity);
        MoveScore score = popup.GetComponent<MoveScore>();
        // OnStart runs by hand before SetCountScore, the order in which the score is expected to
        // be set up.
        score.OnStart();
        score.SetCountScore(50);
        // A score of 50 shows 5 in the tens and 0 in the ones.
        Assert.Equal("5|0", Digits(score));
        Host.Step(119);
        // The score rises 0.04 a frame, so after 119 frames y is 2 + 4.76 = 6.76.
        Assert.Equal(2 + 119 * 0.04f, popup.transform.position.y, 3);
        Assert.NotNull(popup.GetComponent<MoveScore>());
        Host.Step(11);
        // After the 120th frame the MoveScore component is gone, so 130 frames leave y at 2 + 4.8
        // = 6.8.
        Assert.Null(popup.GetComponent<MoveScore>());
        Assert.Equal(2 + 120 * 0.04f, popup.transform.position.y, 3);
    }
}
