/*
 * Holds shared UI colors as public static fields, grouped by screen area and read directly by
 * other code. They are mutable fields, not constants, so an assignment anywhere changes the color
 * for every later reader.
 */
using UnityEngine;

public class GameColors {

	/// Generic colors
	public static Color avatarSelectedColor 	= 	new Color(1, 	0.77f, 	0);
	/// <summary>
	/// Same value as avatarSelectedColor. Unity Color channels run from 0 to 1, and the
	/// three-argument form sets alpha to 1.
	/// </summary>
	public static Color coinColor 				= 	new Color(1f, 	0.77f, 	0);
	public static Color ticketColor 			= 	new Color(0.224f,	0.706f, 0.29f);
	public static Color levelColor 				= 	new Color(0f, 	0.729f, 1);
	public static Color raceEliminationMessageColor = new Color(0.949f, 0.365f, 0.047f);
	public static Color raceTypeMessageColor = new Color(1f, 1f, 1f);
	public static Color valueIncreaseColor 		= 	new Color(0.21f, 0.7f,	 0.15f);
	public static Color valueDecreaseColor 		= 	new Color(0.76f, 0.03f, 0);

	/// Race points
	public static Color racePointCurrent		= 	new Color(0.914f, 0.380f, 0.231f);
	/// <summary>
	/// Identical to racePointCurrent, so current and active points look the same unless one of them
	/// is reassigned.
	/// </summary>
	public static Color racePointActive 		= 	new Color(0.914f, 0.380f, 0.231f);
	public static Color racePointDone 			= 	new Color(0.435f, 0.173f, 0.102f);
	public static Color racePointLocked 		= 	new Color(0.278f, 0.278f, 0.278f);
	public static Color racePointLine 			= 	new Color(0.8f, 0.8f, 0.8f);


	/// Online point
	public static Color onlinePointActive 		= 	new Color(0.431f, 0.706f, 0.165f);
	public static Color onlinePointLocked 		= 	new Color(0.431f, 0.549f, 0.314f);
	/// <summary>
	/// The fourth argument, 0.5, makes the line half transparent.
	/// </summary>
	public static Color onlinePointLine 		= 	new Color(0.5f, 0.5f, 0.5f, 0.5f);


	/// Racers
	public static Color racerBgEmpty 			= 	new Color(0.215f, 0.24f, 0.259f);
	/// <summary>
	/// Same value as racePointCurrent and racerWinnerColors.
	/// </summary>
	public static Color racePlayerColor 		= 	new Color(0.914f, 0.380f, 0.231f);
	public static Color raceEliminatedColor		= 	new Color(1, 0, 0);
	public static Color racerWinnerColors		= 	new Color(0.914f, .38f, .231f);
	public static Color racerLoserColors		=	new Color(0.6f, 0.6f, 0.6f);
	public static Color grayColor				= 	new Color(0.65f, 0.65f, 0.65f);

	// Popup buttons
	public static Color popupButtonYellow		= 	new Color(0.26f, 0.19f, 0);
	/// <summary>
	/// Channels 1, 1, 1 give white.
	/// </summary>
	public static Color popupButtonGray			= 	new Color(1, 1, 1);

	// VIP colors
	public static Color vipColor				= 	new Color(0.643f, 0.329f, 1);
	public static Color vipBgColor				= 	new Color(0.847f, 0.714f	, 1);

	// Case colors
	public static Color cardExtremeColor		= 	new Color(0.8f, 0.2f, 1);
	public static Color cardUncommonColor		= 	new Color(0.9f, 1, 0.3f);

	// Star colors
	public static Color starActive				= 	new Color(0.91f, 0.373f, 0.224f, 1);
	public static Color starPassive				= 	new Color(0.5f, 0.5f, 0.5f, 1);
	/// <summary>
	/// Alpha 0 makes a star fully transparent while its RGB stays white.
	/// </summary>
	public static Color starInvisible			= 	new Color(1f, 1f, 1f, 0);

	// Card back colors
	public static Color cardBackColor			= 	new Color(0.368f, 0.368f, 0.368f);

	// Case row bg color
	public static Color caseBgColor				=	new Color(0.2f, 0.2f, 0.2f);

	// Card bg colors
	public static Color upgradeCardBgColor		= 	new Color(0.368f, 0.619f, 0.078f);			// #5E9E14
	public static Color customizationCardBgColor = 	new Color(0.486f, 0.537f, 0.603f);			// #7C899A
	public static Color blueprintCardBgColor	= 	new Color(0.839f, 0.290f, 0.290f);			// #D64A4A
	public static Color goldCardBgColor		 	= 	new Color(0.603f, 0.168f, 0.937f);			// #9A2BEF
	/// <summary>
	/// Shares its value with goldCardBgColor.
	/// </summary>
	public static Color coinCardBgColor		 	= 	new Color(0.603f, 0.168f, 0.937f);			// #9A2BEF

	// Upgrade icons
	public static Color upgradeIconActiveColor 	= 	new Color(0.95f, 0.95f, 0.95f, 1f);
	/// <summary>
	/// Alpha 0.1 leaves passive icons faint next to the fully opaque active color.
	/// </summary>
	public static Color upgradeIconPassiveColor 	= 	new Color(1f, 1f, 1f, 0.1f);
}
