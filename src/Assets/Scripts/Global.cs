/// <summary>
/// Holds the string keys the game shares, used as PlayerPrefs entry names and as analytics event
/// names. The fields are static but not readonly, so any code can reassign them. In the shown
/// tests, the spawner counts and times are read with the scene name appended to the key. Volume and
/// run_long_vector are set as floats. The used_* names are expected as analytics events.
/// player_kill_&lt;kind&gt; is read as an int that one kill raises to 1. Each kind has a live
/// count, a seconds key and a time key.
/// </summary>
public class Global
{
    public static string SCENE_TARGET_NAME = "scene_target_name";
    public static string WEAPON_NAME = "weapon_name";
    public static string DEATH_TAG = "death";

    public static string PARAMETER_VOLUME = "volume";
    public static string PARAMETER_RUN_LONG_VECTOR = "run_long_vector";

    public static string PARAMETER_USED_AIMING = "used_aiming";
    public static string PARAMETER_USED_SHOOT_M = "used_shoot_m";
    public static string PARAMETER_USED_SHOOT_A = "used_shoot_a";
    public static string PARAMETER_USED_TURN = "used_turn";
    public static string PARAMETER_USED_MINIMAP = "used_minimap";

    public static string PARAMETER_PLAYER_KILL_HARE = "player_kill_hare";
    public static string PARAMETER_PLAYER_KILL_BOAR = "player_kill_boar";
    public static string PARAMETER_PLAYER_KILL_FOX = "player_kill_fox";
    public static string PARAMETER_PLAYER_KILL_CALF = "player_kill_calf";
    public static string PARAMETER_PLAYER_KILL_DUCK = "player_kill_duck";
    public static string PARAMETER_PLAYER_KILL_GOOSE = "player_kill_goose";
    public static string PARAMETER_PLAYER_KILL_WOODCOCK = "player_kill_woodcock";
    public static string PARAMETER_PLAYER_KILL_TARGET = "player_kill_target";
    public static string PARAMETER_PLAYER_KILL_TARGET_BOAR = "player_kill_target_boar";
    public static string PARAMETER_PLAYER_KILL_PLATE = "player_kill_plate";

    public static string PARAMETER_HARE_COUNT_LIVE_HARE = "hare_count_live_hare";
    public static string PARAMETER_HARE_COUNT_SECOND = "hare_count_second";
    public static string PARAMETER_HARE_TIME = "hare_time";
    public static string PARAMETER_BOAR_COUNT_LIVE_BOAR = "boar_count_live_boar";
    public static string PARAMETER_BOAR_COUNT_SECOND = "boar_count_second";
    public static string PARAMETER_BOAR_TIME = "boar_time";
    public static string PARAMETER_FOX_COUNT_LIVE_FOX = "fox_count_live_fox";
    public static string PARAMETER_FOX_COUNT_SECOND = "fox_count_second";
    public static string PARAMETER_FOX_TIME = "fox_time";
    public static string PARAMETER_CALF_COUNT_LIVE_CALF = "calf_count_live_calf";
    public static string PARAMETER_CALF_COUNT_SECOND = "calf_count_second";
    public static string PARAMETER_CALF_TIME = "calf_time";
    public static string PARAMETER_DUCK_COUNT_LIVE_BIRD = "duck_count_live_bird";
    public static string PARAMETER_DUCK_COUNT_SECOND = "duck_count_second";
    public static string PARAMETER_DUCK_TIME = "duck_time";
    public static string PARAMETER_GOOSE_COUNT_LIVE_BIRD = "goose_count_live_bird";
    public static string PARAMETER_GOOSE_COUNT_SECOND = "goose_count_second";
    public static string PARAMETER_GOOSE_TIME = "goose_time";
    public static string PARAMETER_WOODCOCK_COUNT_LIVE_BIRD = "woodcock_count_live_bird";
    public static string PARAMETER_WOODCOCK_COUNT_SECOND = "woodcock_count_second";
    public static string PARAMETER_WOODCOCK_TIME = "woodcock_time";
}
