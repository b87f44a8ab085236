/*
 * Shared names for analytics parameters and events. The parameter names are constants, while the
 * event names are static fields that can be reassigned.
 */
using UnityEngine;

public class AnalyticsParams {
    public const string LEVEL_NAME = "Level";
	public const string SCREEN = "Screen";
}

public class AnalyticsEvents {

    public static string APP_STARTED = "ApplictationStarted";
    public static string GAME_STARTED = "GameStarted";
    public static string PLAYER_DIED = "Death";
    public static string LEVEL_COMPLETED = "LevelCompleted";
	public static string NO_VIDEO_CACHED = "NoVideoCached";
}
