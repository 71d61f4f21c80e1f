/*
 * Lists result codes as 16-bit numbers: 0 for success, 1 for a general failure, and the rest
 * grouped into numeric blocks by name prefix. These blocks are mostly ERR_BS_ below 300, ERR_LS_
 * at 300–314, ERR_WS_ at 400–801, and server-pair and admin codes from 10000 to 30003. The type is
 * internal, so unlike the public eNetMessageID it is reachable only from its own assembly.
 */
namespace DiceClient {
	/// <summary>
	/// ERR_SUCCESSED is 0 and therefore the default value, so a zero-initialised result field reads
	/// as success unless it is set. Any ushort casts to this type, whether or not a member has that
	/// number.
	/// </summary>
	internal enum eNetErrorCode : ushort {
        ERR_SUCCESSED = 0,
        ERR_FAILED = 1,
        
        /// <summary>
        /// Numbers 2–4 and 6–8 are unassigned.
        /// </summary>
        ERR_PROTOCOL_VER = 5,
        ERR_HTTP_REQUEST_FAILED = 9,
        
        
        /// <summary>
        /// The block below 300 steps by ten per topic, for example 80–83 for dice and 90–96 for
        /// targets. Codes 200 and 201 sit apart after a gap that follows 121.
        /// </summary>
        ERR_BS_ALREADY_ENTER_ROOM = 10,
        ERR_BS_UID_ZERO = 11,
        ERR_BS_UID_DIFFER = 12,
        ERR_BS_UID_ALREADY_CONNECT = 13,
        
        /// <summary>
        /// These three ERR_WS_ codes sit at 14–16 among ERR_BS_ codes, so a prefix does not fix the
        /// range. The similarly named LW_AUTO codes take 402–404.
        /// </summary>
        ERR_WS_USER_WB_AUTO_R = 14,
        ERR_WS_USER_WB_AUTO_S = 15,
        ERR_WS_USER_WB_AUTO_K = 16,
        
        ERR_BS_MGR_ENTER_ROOM = 20,
        ERR_BS_MGR_GET_ROOM = 21,
        ERR_BS_MGR_RE_ENTER_ROOM = 22,
        ERR_BS_MGR_PLAYER_BATTLE = 23,
        ERR_BS_MGR_ADD_ROOM = 24,
        ERR_BS_MGR_ROOM_UID = 25,
        
        ERR_BS_NEED_RE_ENTER_ROOM = 26,
        
        ERR_BS_BOSS_SLOT = 30,
        ERR_BS_PLAYER_STATE = 31,
        ERR_BS_PLAYER_SLOTNO = 32,
        ERR_BS_PLAYER_TEAM = 33,
        ERR_BS_CUR_PLAYER_SLOTNO = 34,
        
        ERR_BS_DATA_CHARACTER = 40,
        ERR_BS_CHARACTOR_SLOTNO = 41,
        ERR_BS_CHARACTOR_NO_STARTPOS = 42,
        ERR_BS_CHARACTOR_GOAL = 43,
        ERR_BS_CHARACTOR_NODE_ID = 44,
        ERR_BS_CHARACTOR_CARRIAGE_INDEX = 45,
        
        ERR_BS_CARRIAGE_NEW = 50,
        ERR_BS_CARRIAGE_INDEX = 51,
        
        ERR_BS_BATTLE_STATE = 60,
        
        ERR_BS_OTHER_PLAYER_READY = 70,
        ERR_BS_ORDERCARD_SLOTNO = 71,
        ERR_BS_ALREADY_SEL_ORDERCARD_ME = 72,
        ERR_BS_ALREADY_SEL_ORDERCARD_OTHER = 73,
        ERR_BS_USE_CARD_STEALING = 74,
        
        ERR_BS_DICE_CNT_MAX_TURN = 80,
        ERR_BS_DICE_EXTRA_TURN = 81,
        ERR_BS_DICE_NUMBER_WRONG = 82,
        ERR_BS_DICE_NUMBER_DIFF = 83,
        
        ERR_BS_TARGET_NODE_ID = 90,
        ERR_BS_TARGET_SCOPE = 91,
        ERR_BS_TARGET_PLAYERSLOT = 92,
        ERR_BS_TARGET_CHARACTOR_SLOTNO = 93,
        ERR_BS_TARGET_CARRIAGE_INDEX = 94,
        ERR_BS_TARGET_BRANCH_NODE_ID = 95,
        ERR_BS_TARGET_LINE_NODE_ID = 96,
        
        ERR_BS_CHANCECARD_ID = 100,
        ERR_BS_CHANCECARD_CONDITION = 101,
        ERR_BS_DATA_CHANCECARD = 102,
        ERR_BS_USE_KEEPBUFSLOT = 103,
        ERR_BS_CHEAT_CARD_USE = 104,
        
        ERR_BS_DATA_SKILL = 110,
        ERR_BS_SKILLINDEX = 111,
        ERR_BS_SKILL_CHARACTER_REMAINTURN = 112,
        ERR_BS_SKILL_PLAYER_MANA = 113,
        ERR_BS_BUF_NO_USE_SKILL = 114,
        
        ERR_BS_GAME_ACTION_NULL = 120,
        ERR_BS_GAME_ACTION_TYPE = 121,
        
        ERR_BS_BATTLE_RESULT_DB = 200,
        ERR_BS_CPPCONN = 201,
        
        
        /// <summary>
        /// ERR_LS_, ERR_WS_ and ERR_S_S_ carry bare prefixes and take the first number of their
        /// blocks, 300, 400 and 10000. The next code in each block is one higher.
        /// </summary>
        ERR_LS_ = 300,
        ERR_LS_WS_INFO = 301,
        ERR_LS_PID = 302,
        ERR_LS_WS_FULL = 303,
        ERR_LS_AUTH = 304,
        
        ERR_LS_ACCOUNT_GET = 310,
        ERR_LS_ACCOUNT_CREATE = 311,
        ERR_LS_ACCOUNT_UPDATE_UID = 312,

		/// <summary>
		/// Codes 313 and 314 extend the account run that begins at 310.
		/// </summary>
		ERR_LS_ACCOUNT_BLOCKDATE = 313,
		ERR_LS_ACCOUNT_UPDATE_BLUEVIP = 314,
		
		
		ERR_WS_ = 400,
        ERR_WS_PEER_AUTH = 401,

        ERR_WS_USER_LW_AUTO_R = 402,
        ERR_WS_USER_LW_AUTO_S = 403,
        ERR_WS_USER_LW_AUTO_K = 404,
        
        ERR_WS_BS_INFO = 405,
        
        /// <summary>
        /// User codes occupy 410–423 and 430–438, and the second run mostly ends in _DB.
        /// </summary>
        ERR_WS_USER_CREATE = 410,
        ERR_WS_USER_GET = 411,
        ERR_WS_USER_ADD = 412,
        ERR_WS_USER_ALREADY_CONNECTED = 413,
        ERR_WS_USER_ALREADY_BATTLE = 414,
        ERR_WS_USER_ALREADY_MATCHING = 415,
        ERR_WS_USER_GOLD = 416,
        ERR_WS_USER_CASH = 417,
        ERR_WS_USER_NAME = 418,
        ERR_WS_USER_LV = 419,
        ERR_WS_USER_EXPE = 420,
        ERR_WS_USER_TUTORIAL = 421,
        ERR_WS_USER_LEVELUP_DATA = 422,
        
        ERR_WS_USER_NAME_UID_NUM = 423,
        
        ERR_WS_USER_GCM_CHANGE_DB = 430,
        ERR_WS_USER_USINGDECK_SET_DB = 431,
        ERR_WS_USER_NAME_SET_DB = 432,
        ERR_WS_USER_FREEBOXDATE_SET_DB = 433,
        ERR_WS_USER_LV_SET_DB = 434,
        ERR_WS_USER_MISSIONBOXDATE_SET_DB = 435,
        ERR_WS_USER_TUTORIAL_SET_DB = 436,
        ERR_WS_USER_NAME_SET_DUPLICATE = 437,
        ERR_WS_USER_CHANNEL_NOTICE_DB = 438,

		ERR_WS_GOODS_ADD_DB = 440,
        
        ERR_WS_INVEN_CNT = 450,
        
        ERR_WS_CHARACTER_DATA = 460,
        ERR_WS_CHARACTER_LVUP_DATA = 461,
        ERR_WS_CHARACTER_INFO = 462,
        ERR_WS_CHARACTER_ALREADY = 463,
        ERR_WS_CHARACTER_LV = 464,
        ERR_WS_CHARACTER_SLOT = 465,
        ERR_WS_CHARACTER_LVUP_DB = 466,
        ERR_WS_CHARACTER_CREATE_DB = 467,
        
        ERR_WS_DICE_DATA = 480,
        ERR_WS_DICE_LVUP_DATA = 481,
        ERR_WS_DICE_INFO = 482,
        ERR_WS_DICE_ALREADY = 483,
        ERR_WS_DICE_LV = 484,
        ERR_WS_DICE_LVUP_DB = 485,
        ERR_WS_DICE_CREATE_DB = 486,
        
        ERR_WS_STAND_DATA = 500,
        ERR_WS_STAND_INFO = 501,
        ERR_WS_STAND_ALREADY = 502,
        ERR_WS_STAND_BUY_DB = 503,
        
        ERR_WS_DECK_INFO = 520,
        ERR_WS_DECK_SET_CHARACTER_DB = 521,
        ERR_WS_DECK_SET_DICE_DB = 522,
        ERR_WS_DECK_SET_STAND_DB = 523,
        
        /// <summary>
        /// Time-box codes take 540–549, followed by TIMEBOXREWARD at 560.
        /// </summary>
        ERR_WS_TIMEBOX_DATA = 540,
        ERR_WS_TIMEBOX_INFO = 541,
        ERR_WS_TIMEBOX_INFO_ID = 542,
        ERR_WS_TIMEBOX_LOCK = 543,
        ERR_WS_TIMEBOX_OPENING = 544,
        ERR_WS_TIMEBOX_OPEN_DIA = 545,
        ERR_WS_TIMEBOX_ALREADY_OPENING = 546,
        ERR_WS_TIMEBOX_ALREADY_UNLOCK = 547,
        ERR_WS_TIMEBOX_UNLOCK_DB = 548,
        ERR_WS_TIMEBOX_OPNE_DB = 549,
        
        ERR_WS_TIMEBOXREWARD_DATA = 560,
        
        ERR_WS_FREEBOX_DATE = 565,
        
        ERR_WS_MISSIONBOX_DATE = 567,
        ERR_WS_MISSIONBOX_GOALCNT = 568,
        
        ERR_WS_SHOPITEM_DATA = 570,
        ERR_WS_SHOPITEM_CHANNEL_DATA = 571,
        ERR_WS_SHOPITEM_ENDDATE = 572,
        ERR_WS_SHOPITEM_SLOT = 573,
        ERR_WS_SHOPITEM_SHOPINDEX = 574,
        ERR_WS_SHOPITEM_BOUGHT = 575,
        ERR_WS_SHOPITEM_SET_DB = 576,
        ERR_WS_SHOPITEM_BUY_DB = 577,
        
        ERR_WS_SHOPBOX_DATA = 590,
        
        ERR_WS_SHOPDIA_DATA = 600,
        ERR_WS_SHOPDIA_GOOGLE_STR_JSON = 601,
        ERR_WS_SHOPDIA_GOOGLE_PRODUCT_ID = 602,
        ERR_WS_SHOPDIA_GOOGLE_BILL_CHECK = 603,
        
        ERR_WS_SHOPGOLD_DATA = 610,
        
        ERR_WS_ACHIEVEMENT_DATA = 620,
        ERR_WS_ACHIEVEMENT_STEP = 621,
        ERR_WS_ACHIEVEMENT_CON_COUNT = 622,
        
        ERR_WS_MAIL_READ_DB = 630,
        ERR_WS_MAIL_DELETE_DB = 631,
        ERR_WS_MAIL_ITEMTAKE_DB = 632,
        ERR_WS_MAIL_ADD_DB = 633,
        
        ERR_WS_MAIL_INFO = 634,
        ERR_WS_MAIL_ALREADY_ITEMTAKE = 635,

		/// <summary>
		/// Codes 650–653 match MSG_WS_BLUE_VIP_REDEEM_REWARD and the QQHALL messages by name only.
		/// Those messages are numbered 1001–1004, so an error code cannot be derived from a message
		/// id by arithmetic.
		/// </summary>
		ERR_WS_BLUEVIP_REDEEM_REWARD = 650,

		ERR_WS_QQHALL_REDEEM_NEW = 651,
		ERR_WS_QQHALL_REDEEM_LEVEL = 652,
		ERR_WS_QQHALL_REDEEM_DAILY = 653,

		ERR_WS_GOODS_DATA = 660,	// 재화 아이템 데이타
		
        /// <summary>
        /// Codes 800 and 801 are the highest below 10000.
        /// </summary>
        ERR_WS_BATTLE_ENTER_ADD_QUEUE = 800,
        ERR_WS_BATTLE_ENTER_REMOVE_QUEUE = 801,
        
        
        /// <summary>
        /// From 10000 upward several codes share numbers with eNetMessageID members; for example,
        /// 12000 is both ERR_W_L_PEER_AUTH and MSG_W_L_AUTH. A raw ushort therefore has no meaning
        /// until it is known which enum it belongs to.
        /// </summary>
        ERR_S_S_ = 10000,
        
        ERR_B_W_PEER_AUTH = 10001,
        
        
        ERR_W_L_PEER_AUTH = 12000,
        
        
        ERR_B_M_PEER_AUTH = 13000,
        
        
        ERR_W_M_PEER_AUTH = 14000,
        
        
        ERR_W_S_PEER_AUTH = 15000,
        
        
        /// <summary>
        /// Codes 20000–20004 use the same numbers and the same letter order L, W, B, M, S as the
        /// MSG_*_MS_AUTH ids.
        /// </summary>
        ERR_L_MS_PEER_AUTH = 20000,
        ERR_W_MS_PEER_AUTH = 20001,
        ERR_B_MS_PEER_AUTH = 20002,
        ERR_M_MS_PEER_AUTH = 20003,
        ERR_S_MS_PEER_AUTH = 20004,
        
        
        /// <summary>
        /// The admin codes 30000–30003 close the type, and 30003 is its largest value.
        /// </summary>
        ERR_ADM_MS_PEER_AUTH = 30000,
		ERR_ADM_MS_BLOCK_USER_ENDDATE = 30001,
		ERR_ADM_MS_BLOCK_USER_DB_UID = 30002,
		ERR_ADM_MS_BLOCK_USER_DB_PID = 30003,
	}

}
