namespace DiceClient
{
	/// <summary>
	/// Fixed numbers of the game; times are in seconds.
	/// </summary>
	public static class Constants
	{
		public const sbyte PROTOCOL_VER_MAJOR = 1;
		public const sbyte PROTOCOL_VER_MINOR = 0;

		public const int MAX_GAME_TURN = 30;
		public const int MAX_PAWN_COUNT = 4;
		/// <summary>The points that open the mission box, and the most that are kept.</summary>
		public const int MISSION_GOAL_COUNT = 20;
		public const int EFF_FX_Toon_Circle_COUNT = 5;

		public const float ACTION_TIME = 15f;
		public const float ACTION_TIME_FOR_BEGINNER = 30f;
		public const float ROLL_THE_DICE_TIME = 10f;
		public const float ROLL_THE_DICE_TIME_FOR_BEGINNER = 20f;
		public const float SELECT_ORDERING_CARD_TIME = 5f;
		public const float SHOW_BATTLE_END_TIME = 3f;
		public const float SHOW_MY_TURN_TIME = 1.5f;
		public const float WIN_CHANCE_WAITTIME = 2f;

		public const float EFF_Mana_DURATION = 1f;
		public const float END_GAME_ZOOM_DURATION = 1f;
		public const float MOVE_DURATION = 0.3f;
		public const float MOVE_PAWN_CARD_DURATION = 0.5f;
		public const float PAWN_Y_POS = 0f;
		public const float POSITION_CHANGE_DURATION = 0.5f;
	}
}
