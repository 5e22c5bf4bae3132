/*
 * Logs named events to Firebase Analytics through static methods that share no instance state. The
 * event names are public static string fields. Each KillAll method and SendMessagePlayerDead logs
 * one fixed field with no parameters. SendMessage passes any caller string straight through, which
 * is how the remaining constants, or names built from the prefix fields, reach Firebase. The
 * fields are static but not const, so reassigning one changes what its matching method logs from
 * then on.
 */
using UnityEngine;
using Firebase.Analytics;

public class Analytics
{
   

    /// <summary>
    /// Logged by SendMessagePlayerDead below.
    /// </summary>
    public static string MESSAGE_PLAYER_DEAD_BOAR = "killed_boar";
    /// <summary>
    /// Each "_0" name here has one SendMessageKillAll method below that logs it.
    /// </summary>
    public static string MESSAGE_PLAYER_KILL_ALL_HARE = "hare_0";
    public static string MESSAGE_PLAYER_KILL_ALL_GOOSE = "goose_0";
    public static string MESSAGE_PLAYER_KILL_ALL_DUCK = "duck_0";
    public static string MESSAGE_PLAYER_KILL_ALL_WOODCOOCK = "woodcoock_0";
    public static string MESSAGE_PLAYER_KILL_ALL_BOAR = "boar_0";
    public static string MESSAGE_PLAYER_KILL_ALL_FOX = "fox_0";
    public static string MESSAGE_PLAYER_KILL_ALL_CALF = "calf_0";

    /// <summary>
    /// No method in this class logs these; they reach Firebase only by being passed to SendMessage.
    /// </summary>
    public static string MESSAGE_FPS_LOW6 = "fps_low6";
    public static string MESSAGE_FPS_LOW8 = "fps_low8";
    public static string MESSAGE_FPS_LOW10 = "fps_low10";
    public static string MESSAGE_FPS_LOW12 = "fps_low12";

    public static string MESSAGE_USED_MINIMAP = "used_minimap";
    public static string MESSAGE_USED_BINOCULAR = "used_bunocular";
    public static string MESSAGE_USED_AIMING = "used_aiming";
    public static string MESSAGE_USED_SHOOT_M = "used_shoot_m";
    public static string MESSAGE_USED_SHOOT_A = "used_shoot_a";
    public static string MESSAGE_USED_MOVE = "used_move";
    public static string MESSAGE_USED_TURN = "used_turn";

    #region 2.2
    /// <summary>
    /// These "_1" names have no dedicated sender here and go through SendMessage.
    /// </summary>
    public static string MESSAGE_PLAYER_KILL_GOOSE = "goose_1";
    public static string MESSAGE_PLAYER_KILL_DUCK = "duck_1";
    public static string MESSAGE_PLAYER_KILL_HARE = "hare_1";
    public static string MESSAGE_PLAYER_KILL_WOODCOCK = "woodcock_1";
    public static string MESSAGE_PLAYER_KILL_BOAR = "boar_1";
    public static string MESSAGE_PLAYER_KILL_FOX = "fox_1";
    public static string MESSAGE_PLAYER_KILL_CALF = "calf_1";
    public static string MESSAGE_PLAYER_KILL_TARGET = "target_1";
    public static string MESSAGE_PLAYER_KILL_TARGET_BOAR = "target_boar_1";
    public static string MESSAGE_PLAYER_KILL_PLATE = "plate_1";

    public static string MESSAGE_GOOSE_ENTER = "goose_enter";
    public static string MESSAGE_GOOSE_SIT = "goose_sit";
    public static string MESSAGE_GOOSE_STAND = "goose_stand";
    public static string MESSAGE_GOOSE_DECOY = "goose_decoy";
    public static string MESSAGE_RELOAD_USED = "reload_used";
    public static string MESSAGE_INFO_CLICK = "info_click";

    /// <summary>
    /// These underscore-ended fields are prefixes rather than whole names, so appending a suffix
    /// such as 3 to MESSAGE_LEVEL gives "level_3" for SendMessage.
    /// </summary>
    public static string MESSAGE_LEVEL = "level_";

    public static string HOME_MAP = "home_map";
    public static string HOME_GUNS = "home_guns";

    public static string GUN_NAME = "gun_name";

    public static string MESSAGE_MAP_STARTED = "map_started_";

    public static string MESSAGE_VOLUME = "volume_";


    #endregion

    /// <summary>
    /// Hands the string unchanged to FirebaseAnalytics.LogEvent without parameters or checks of its
    /// own.
    /// </summary>
    public static void SendMessage(string message)
	{
		FirebaseAnalytics.LogEvent (message);
	}

    #region Player kill

	public static void SendMessagePlayerDead()
	{
		FirebaseAnalytics.LogEvent (MESSAGE_PLAYER_DEAD_BOAR);
    }
    public static void SendMessageKillAllHare()
    {
       
        FirebaseAnalytics.LogEvent(MESSAGE_PLAYER_KILL_ALL_HARE);
    }

    public static void SendMessageKillAllGoose()
    {
       
        FirebaseAnalytics.LogEvent(MESSAGE_PLAYER_KILL_ALL_GOOSE);
    }

    public static void SendMessageKillAllDuck()
    {
       
        FirebaseAnalytics.LogEvent(MESSAGE_PLAYER_KILL_ALL_DUCK);
    }

    public static void SendMessageKillAllWoodcock()
    {
        
        // Logs the "_0" field MESSAGE_PLAYER_KILL_ALL_WOODCOOCK, not MESSAGE_PLAYER_KILL_WOODCOCK
        // from the later group.
        FirebaseAnalytics.LogEvent(MESSAGE_PLAYER_KILL_ALL_WOODCOOCK);
    }

    public static void SendMessageKillAllBoar()
    {
        
        FirebaseAnalytics.LogEvent(MESSAGE_PLAYER_KILL_ALL_BOAR);
    }

    public static void SendMessageKillAllFox()
    {
       
        FirebaseAnalytics.LogEvent(MESSAGE_PLAYER_KILL_ALL_FOX);
    }

    public static void SendMessageKillAllCalf()
    {
       
        FirebaseAnalytics.LogEvent(MESSAGE_PLAYER_KILL_ALL_CALF);
    }

    #endregion
}
