using UnityEngine;

/// <summary>
/// Server response codes for AppState getter methods.
/// <para>https://developer.android.com/reference/com/google/android/gms/games/appstate/AppStateStatusCodes.html</para>
/// </summary>
public enum GP_AppStateStatusCodes {
	/// <summary>
	/// The codes have gaps: 8–13 are unused, and write and state-key errors sit at 2000–2003.
	/// </summary>
	STATUS_OK = 0,
	STATUS_INTERNAL_ERROR = 1,
	STATUS_CLIENT_RECONNECT_REQUIRED = 2,
	STATUS_NETWORK_ERROR_STALE_DATA = 3,
	STATUS_NETWORK_ERROR_NO_DATA = 4,
	STATUS_NETWORK_ERROR_OPERATION_DEFERRED = 5,
	STATUS_NETWORK_ERROR_OPERATION_FAILED = 6,
	STATUS_DEVELOPER_ERROR = 7,
	STATUS_INTERRUPTED = 14,
	STATUS_TIMEOUT = 15,
	STATUS_WRITE_OUT_OF_DATE_VERSION = 2000,
	STATUS_WRITE_SIZE_EXCEEDED = 2001,
	STATUS_STATE_KEY_NOT_FOUND = 2002,
	STATUS_STATE_KEY_LIMIT_EXCEEDED = 2003,
}

/// <summary>
/// Google Play Game advanced API activiry result codes
/// </summary>
public enum GP_GamesActivityResultCodes {
	/// <summary>
	/// RESULT_OK is -1 and RESULT_CANCELED 0, as in Android activity results. Game-specific
	/// failures start at 10001.
	/// </summary>
	RESULT_OK = -1,
	RESULT_CANCELED = 0,
	RESULT_FIRST_USER = 1,
	RESULT_RECONNECT_REQUIRED = 10001,
	RESULT_SIGN_IN_FAILED = 10002,
	RESULT_LICENSE_FAILED = 10003,
	RESULT_APP_MISCONFIGURED = 10004,
	RESULT_LEFT_ROOM = 10005,
	RESULT_NETWORK_FAILURE = 10006,
	RESULT_SEND_REQUEST_FAILED = 10007,
	RESULT_INVALID_ROOM = 10008
}

/// <summary>
/// Google Play Game invitation types
/// </summary>
public enum GP_InvitationType{
	/// <summary>
	/// No explicit values, so these are 0 and 1 by order, and reordering changes them.
	/// </summary>
	INVITATION_TYPE_REAL_TIME,
	INVITATION_TYPE_TURN_BASED
}

/// <summary>
/// Google Play Game Services connection state
/// </summary>
public enum GPConnectionState {
	/// <summary>
	/// Implicit 0–3 in declaration order, so the default value is STATE_UNCONFIGURED.
	/// </summary>
	STATE_UNCONFIGURED,
	STATE_DISCONNECTED,
	STATE_CONNECTING,
	STATE_CONNECTED,
}

/// <summary>
/// Google Play Plugin logging level
/// </summary>
public enum GPLogLevel {
	VERBOSE = 0,
	INFO = 1,
	WARNING = 2,
	ERROR = 3,
}

/// <summary>
/// Google Play Game leaderboard get range.
/// </summary>
public enum GPBoardTimeSpan{
	/// <summary>
	/// Only TODAY is fixed; WEEK becomes 1 and ALL_TIME 2 by increment.
	/// </summary>
	TODAY = 0,
	WEEK,
	ALL_TIME
}

/// <summary>
/// Google Play Game achievement types.
/// <para>More info: https://developer.android.com/reference/com/google/android/gms/games/achievement/Achievement.html</para>
/// </summary>
public enum GPAchievementType{
	TYPE_STANDARD,
	TYPE_INCREMENTAL
}


/// <summary>
/// Google Play Game achievement state.
/// More info: https://developer.android.com/reference/com/google/android/gms/games/achievement/Achievement.html
/// </summary>
public enum GPAchievementState{
	/// <summary>
	/// Implicit 0–2, so the default value is STATE_UNLOCKED.
	/// </summary>
	STATE_UNLOCKED,  ///< Unlocked achievement state
	STATE_REVEALED,  ///< Revealed achievement state, but not yet unlocked
	STATE_HIDDEN     ///< Hidden achievement state, not yet unlocked.
}

/// <summary>
/// Google Play Game multiplayer package type
/// </summary>
public enum GP_RTM_PackageType{
	/// <summary>
	/// Same integers as GP_RTM_MessageType, so casting between the two keeps the meaning.
	/// </summary>
	RELIABLE = 0,
	UNRELIABLE = 1
}

/// <summary>
/// Google Play Game multiplayer message type
/// </summary>
public enum GP_RTM_MessageType{
	Reliable = 0,
	Unreliable = 1
}


/// <summary>
/// Room status
/// <para>More info: https://developer.android.com/reference/com/google/android/gms/games/multiplayer/realtime/Room.html</para>
/// </summary>
public enum GP_RTM_RoomStatus{
	/// <summary>
	/// The -1 variant sits beside the statuses, so a room status may be negative.
	/// </summary>
	ROOM_VARIANT_DEFAULT = -1,
	ROOM_STATUS_INVITING = 0,
	ROOM_STATUS_AUTO_MATCHING = 1,
	ROOM_STATUS_CONNECTING = 2,
	ROOM_STATUS_ACTIVE = 3
}

public enum GP_RTM_ParticipantStatus{
	STATUS_NOT_INVITED_YET = 0,
	STATUS_INVITED = 1,
	STATUS_JOINED = 2,
	STATUS_DECLINED = 3,
	STATUS_LEFT = 4,
	STATUS_FINISHED = 5,
	STATUS_UNRESPONSIVE = 6
}



/// <summary>
/// Google Play Quest fetch sort order.
/// </summary>
public enum GP_QuestSortOrder{
	SORT_ORDER_RECENTLY_UPDATED_FIRST = 0,
	SORT_ORDER_ENDING_SOON_FIRST = 1
}



/// <summary>
/// Google Play Quests constants. See more info here: <para>https://developers.google.com/android/reference/com/google/android/gms/games/quest/Quest?hl=es-419</para>
/// </summary>
public enum GP_QuestState{
	STATE_UPCOMING = 1,
	STATE_OPEN = 2,
	STATE_ACCEPTED = 3,
	STATE_COMPLETED = 4,
	STATE_EXPIRED = 5,
	STATE_FAILED = 6
}


/// <summary>
///	Filter to use when loading quests.
/// </summary>
public enum GP_QuestsSelect{
	/// <summary>
	/// These reuse the quest state integers, so a state cast to this enum gives the matching
	/// filter. 101 and 102 lie outside the state range.
	/// </summary>
	SELECT_UPCOMING = GP_QuestState.STATE_UPCOMING,
	SELECT_OPEN     = GP_QuestState.STATE_OPEN,
	SELECT_ACCEPTED = GP_QuestState.STATE_ACCEPTED,
	SELECT_COMPLETED= GP_QuestState.STATE_COMPLETED,
	SELECT_EXPIRED  = GP_QuestState.STATE_EXPIRED,
	SELECT_FAILED   = GP_QuestState.STATE_FAILED,
	SELECT_COMPLETED_UNCLAIMED = 101,
	SELECT_ENDING_SOON = 102,
}


/// <summary>
/// Google Play Game collection types
/// </summary>
public enum GPCollectionType {
	GLOBAL,
	FRIENDS
}



/// <summary>
/// Google Play game request types
/// </summary>
public enum GPGameRequestType{
	/// <summary>
	/// Starts at 1, so default(GPGameRequestType) is 0 and names no member.
	/// </summary>
	TYPE_GIFT = 1,
	TYPE_WISH = 2
}
