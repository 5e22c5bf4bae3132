// The host's part (what the Unity editor and player do): the scenes and prefabs laid out in code,
// fields and buttons wired as the editor would. Scenes.Hunter.cs builds the hunter, his interface and
// menus, and the Loading, Home and BirdRound scenes; Scenes.Map.cs builds the map: terrain, spawners, prefabs.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public const string Hunt = "Hunt";
    public const string Loading = "Loading";
    public const string Home = "Home";
    public const string BirdRound = "BirdRound";

    // What the map's spawners need of the hunter and his interface (filled by BuildHunter).
    public class Hunter
    {
        public GameObject capsule;                  // "Capsule": CharacterController, MainScript, ShotController, AudioSource, MoveScript, FPCamera
        public MainScript main;
        public FPCamera fpCamera;
        public MoveController moveController;
        public MoveScript moveScript;
        public WeaponScopedController weaponController;
        public Button buttonStand;                  // MainScript.Aiming
        public Button buttonSeetDown;               // MainScript.AimingFalse
        public Button buttonDecoy;
        public Button buttonGetUp;                  // the fade image shown when the hunter is knocked down
        public Sprite buttonBackGreen, buttonBackGray, decoyWhite, decoyGray;
        public Material[] digits;                   // "0".."9" counter materials
        public GameObject counters;                 // parent for the spawners' counter digits
    }

    public static void RegisterAll()
    {
        Host.RegisterScene(Hunt, () => BuildSpawners(BuildHunter(true)));
        Host.RegisterScene(BirdRound, BuildBirdRound);
        Host.RegisterScene(Loading, BuildLoading);
        Host.RegisterScene(Home, () => new GameObject("Home"));
    }
}
