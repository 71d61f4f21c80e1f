/*
 * Assigns each network message kind a fixed 16-bit number, grouped by name prefix into separate
 * numeric blocks: unprefixed ids below 100, MSG_LS_ at 100–110, MSG_WS_ at 200–400 and again at
 * 1000–1004 (plus MSG_WS_BUY_SUCCESS at 20021), MSG_RS_ at 900, MSG_BS_ at 1500–1999, two-letter
 * prefix pairs from 10000, the 20000 block and MSG_ADM_MS_ from 30000. Members hold nothing but
 * their numbers, so renaming one keeps its value, while renumbering changes the value that every
 * cast to or from a number yields.
 */
namespace DiceClient {
    /// <summary>
    /// With ushort as the backing type every value must stay within 0–65535; the largest here is
    /// 30201. Casting any ushort to this type succeeds even when no member has that number, so a
    /// switch over it needs a default branch for unnamed values.
    /// </summary>
    public enum eNetMessageID : ushort {
        /// <summary>
        /// Zero is the default of the type, so an uninitialised field or default(eNetMessageID)
        /// reads as MSG_NULL.
        /// </summary>
        MSG_NULL = 0,
        MSG_PING = 1,
        MSG_PONG = 2,
        /// <summary>
        /// Numbers 3, 4 and 6 through 9 are unassigned, and Enum.IsDefined reports false for them.
        /// </summary>
        MSG_QUIT = 5,
        MSG_DUPLICATE_UID = 10,
        MSG_USER_BLOCK = 11,
        
        
        MSG_LS_AUTH = 100,
        MSG_LS_ON_WAIT_USER_CNT = 110,
        
        
        /// <summary>
        /// User messages take 200–216, with 201–204 and 208 unused. Later topics start on multiples
        /// of ten, for example 220 for character, 230 for dice and 250–252 for deck.
        /// </summary>
        MSG_WS_AUTH = 200,
        MSG_WS_BATTLE_ENTER = 205,
        MSG_WS_BATTLE_EXIT = 206,
        MSG_WS_ON_BATTLE_START = 207,
        MSG_WS_USERINFO_OTHER = 209,
        MSG_WS_USERINFO = 210,
        MSG_WS_USER_NAME_SET = 211,
        MSG_WS_USINGDECK_SET = 212,
        MSG_WS_USER_LVUP = 213,
        MSG_WS_USER_TUTORIAL_STEP = 214,
        MSG_WS_USER_NAME_RECOMMNAD = 215,
        MSG_WS_USER_CHANNEL_NOTICE = 216,
        
        MSG_WS_CHARACTER_CREATE = 220,
        MSG_WS_CHARACTER_LVUP = 221,
        
        MSG_WS_DICE_CREATE = 230,
        MSG_WS_DICE_LVUP = 231,
        
        MSG_WS_STAND_BUY = 240,
        
        MSG_WS_DECK_SET_CHARACTER = 250,
        MSG_WS_DECK_SET_DICE = 251,
        MSG_WS_DECK_SET_STAND = 252,
        
        MSG_WS_TIMEBOX_UNLOCK = 260,
        MSG_WS_TIMEBOX_OPEN = 261,
        MSG_WS_FREEBOX_OPEN = 265,
        MSG_WS_MISSIONBOX_OPEN = 267,
        
        MSG_WS_SHOP_ITEM_LIST = 270,
        MSG_WS_SHOP_ITEM_REFRESH = 271,
        MSG_WS_SHOP_ITEM_BUY = 272,
        
        MSG_WS_SHOP_BOX_BUY = 275,
        MSG_WS_SHOP_DIA_BUY = 276,
        MSG_WS_SHOP_GOLD_BUY = 277,
        
        MSG_WS_ACHIEVEMENT_LIST = 300,
        MSG_WS_ACHIEVEMENT_DO = 301,
        
        MSG_WS_MAIL_LIST = 310,
        MSG_WS_MAIL_READ = 311,
        MSG_WS_MAIL_ITEMTAKE = 312,
        MSG_WS_MAIL_DELETE = 313,
        MSG_WS_ON_MAIL_NEW = 314,
        
        /// <summary>
        /// The first MSG_WS_ run ends here at 400; MSG_RS_ at 900 separates it from the second run
        /// at 1000.
        /// </summary>
        MSG_WS_ON_BROADCAST = 400,
        
        MSG_RS_RANKING_USERMONEY = 900,
        
		/// <summary>
		/// These MSG_WS_ ids lie outside 200–400, so a range test on that span alone does not match
		/// them.
		/// </summary>
		MSG_WS_BLUE_VIP_UPDATE = 1000,
		MSG_WS_BLUE_VIP_REDEEM_REWARD = 1001,

		MSG_WS_QQHALL_REDEEM_NEW = 1002,
		MSG_WS_QQHALL_REDEEM_LEVEL = 1003,
		MSG_WS_QQHALL_REDEEM_DAILY = 1004,
        
        
        /// <summary>
        /// Ids from 1500 through 1999 carry the MSG_BS_ prefix and are grouped in tens by topic.
        /// </summary>
        MSG_BS_AUTH = 1500,
        MSG_BS_RE_ENTER_ROOM = 1501,
        
        MSG_BS_ON_START_GAME = 1510,
        MSG_BS_ON_END_GAME = 1511,
        MSG_BS_LOADING_END = 1512,
        MSG_BS_ON_LOADING_END = 1513,
        
        /// <summary>
        /// Ordering-card selection and skill use come in plain/ON pairs without an ASK_ member:
        /// 1514 then 1515, and 1530 then 1531.
        /// </summary>
        MSG_BS_SELECT_ORDERING_CARD = 1514,
        MSG_BS_ON_SELECT_ORDERING_CARD = 1515,
        
        MSG_BS_ON_BEGIN_TURN = 1520,
        MSG_BS_ON_END_TURN = 1521,
        
        MSG_BS_USE_SKILL = 1530,
        MSG_BS_ON_USE_SKILL = 1531,
        
        /// <summary>
        /// From 1540 to 1592 each action takes three consecutive ids in the order ASK_, plain, ON_,
        /// starting on a multiple of ten. For the dice number these are 1540, 1541 and 1542.
        /// </summary>
        MSG_BS_ASK_DICE_NUMBER = 1540,
        MSG_BS_DICE_NUMBER = 1541,
        MSG_BS_ON_DICE_NUMBER = 1542,
        
        MSG_BS_ASK_USE_B_CHANCE_CARD = 1550,
        MSG_BS_USE_B_CHANCE_CARD = 1551,
        MSG_BS_ON_USE_B_CHANCE_CARD = 1552,
        
        MSG_BS_ASK_MOVE_CHARACTER = 1560,
        MSG_BS_MOVE_CHARACTER = 1561,
        MSG_BS_ON_MOVE_CHARACTER = 1562,
        
        MSG_BS_ASK_USE_A_CHANCE_CARD = 1570,
        MSG_BS_USE_A_CHANCE_CARD = 1571,
        MSG_BS_ON_USE_A_CHANCE_CARD = 1572,
        
        MSG_BS_ASK_DICE_END = 1580,
        MSG_BS_DICE_END = 1581,
        MSG_BS_ON_DICE_END = 1582,
        
        MSG_BS_ASK_USE_KEEPBUFSLOT = 1590,
        MSG_BS_USE_KEEPBUFSLOT = 1591,
        MSG_BS_ON_USE_KEEPBUFSLOT = 1592,
        
        /// <summary>
        /// The MSG_BS_ON_GA_ ids span 1600–1692: carriage events at 1600–1632, installs at
        /// 1640–1642, player changes at 1650–1669 and extra dice at 1690–1692, with 1670–1689
        /// unused.
        /// </summary>
        MSG_BS_ON_GA_CARRIAGE_MOVE_DICE_START = 1600,
        MSG_BS_ON_GA_CARRIAGE_MOVE_DICE = 1601,
        MSG_BS_ON_GA_CARRIAGE_MOVE_SKILL = 1602,
        MSG_BS_ON_GA_CARRIAGE_MOVE_SPRING = 1603,
        MSG_BS_ON_GA_CARRIAGE_MOVE_SEPARATE = 1604,
        
        MSG_BS_ON_GA_CARRIAGE_POSITION_CHANGE = 1610,
        MSG_BS_ON_GA_CARRIAGE_ADD_CHARACTER = 1611,
        MSG_BS_ON_GA_CARRIAGE_GOAL = 1612,
        MSG_BS_ON_GA_CARRIAGE_COMBINE = 1613,
        
        MSG_BS_ON_GA_CARRIAGE_DEATH_MOVEAT = 1620,
        MSG_BS_ON_GA_CARRIAGE_DEATH_MINE = 1621,
        MSG_BS_ON_GA_CARRIAGE_DEATH_SKILL = 1622,
        
        MSG_BS_ON_GA_CARRIAGE_SETBUFSTEALTH = 1630,
        MSG_BS_ON_GA_CARRIAGE_SETBUFNOMOVE = 1631,
        MSG_BS_ON_GA_CARRIAGE_SETBUFDEFENCEACS = 1632,
        
        MSG_BS_ON_GA_MINE_INSTALL = 1640,
        MSG_BS_ON_GA_SPRING_INSTALL = 1641,
        MSG_BS_ON_GA_CHANCECARD_INSTALL = 1642,
        
        MSG_BS_ON_GA_PLAYER_MANA = 1650,
        MSG_BS_ON_GA_PLAYER_GAMEPOINT = 1651,
        MSG_BS_ON_GA_PLAYER_REPAIR_MONEY = 1652,
        MSG_BS_ON_GA_PLAYER_BONUS_MONEY = 1653,
        MSG_BS_ON_GA_PLAYER_INIT_SKILL_COOL_TIME = 1654,
        
        MSG_BS_ON_GA_PLAYER_SET_KEEPBUF = 1660,
        MSG_BS_ON_GA_PLAYER_SET_BIGWIN = 1661,
        MSG_BS_ON_GA_PLAYER_SET_VISION = 1662,
        MSG_BS_ON_GA_PLAYER_SET_DICECONTROL_NUMBER = 1663,
        MSG_BS_ON_GA_PLAYER_SET_DICECONTROL_DOUBLE = 1664,
        MSG_BS_ON_GA_PLAYER_SET_DICECONTROL_BACKDO = 1665,
        MSG_BS_ON_GA_PLAYER_SET_SKIPMOVE = 1666,
        MSG_BS_ON_GA_PLAYER_SET_DICEONE = 1667,
        MSG_BS_ON_GA_PLAYER_SET_GETMANAPERKILL = 1668,
        MSG_BS_ON_GA_PLAYER_SET_NOUSESKILL = 1669,
        
        MSG_BS_ON_GA_EXTRADICE_CHANCECARD = 1690,
        MSG_BS_ON_GA_EXTRADICE_DOUBLE = 1691,
        MSG_BS_ON_GA_EXTRADICE_ATTACK = 1692,
        
        
        /// <summary>
        /// START and END bound the span 1800–1999, which holds only 1801 and 1802. An inclusive
        /// check between the two bounds would also match any id later placed inside it.
        /// </summary>
        MSG_BS_CLIENT_RELAY_START = 1800,
        MSG_BS_SPEECH = 1801,
        MSG_BS_USING_SKILL = 1802,
        MSG_BS_CLIENT_RELAY_END = 1999,
        
        
        /// <summary>
        /// Each two-letter prefix pair from here takes its own thousand: 10000, 12000, 13000, 14000
        /// and 15000, with 11000 unused.
        /// </summary>
        MSG_B_W_AUTH = 10000,
        MSG_B_W_BATTLE_RESULT = 10001,
        
        
        MSG_W_L_AUTH = 12000,
        MSG_W_L_USER_CNT = 12001,
        
        
        MSG_W_M_AUTH = 13000,
        MSG_W_M_BATTLE_ENTER = 13010,
        MSG_W_M_BATTLE_EXIT = 13011,
        MSG_W_M_ON_BATTLE_START = 13020,
        
        
        MSG_B_M_AUTH = 14000,
        MSG_B_M_BATTLE_CNT = 14001,
        
        MSG_W_S_AUTH = 15000,
        

        /// <summary>
        /// The 20000 block lists its AUTH, USER_CNT and SERVER_INFO members in the same letter
        /// order L, W, B, M, S where present. For example, AUTH runs from 20000 to 20004.
        /// </summary>
        MSG_L_MS_AUTH = 20000,
        MSG_W_MS_AUTH = 20001,
        MSG_B_MS_AUTH = 20002,
        MSG_M_MS_AUTH = 20003,
        MSG_S_MS_AUTH = 20004,
        
        MSG_L_MS_USER_CNT = 20005,
        MSG_W_MS_USER_CNT = 20006,
        MSG_B_MS_USER_CNT = 20007,
        MSG_B_MS_BATTLE_CNT = 20008,
        
        MSG_L_MS_SERVER_INFO = 20009,
        MSG_W_MS_SERVER_INFO = 20010,
        MSG_B_MS_SERVER_INFO = 20011,
        MSG_M_MS_SERVER_INFO = 20012,
        MSG_S_MS_SERVER_INFO = 20013,
        
        MSG_MS_X_QUIT_SERVER = 20014,
        
        MSG_MS_W_RANKING_UPDATE = 20015,
        
        MSG_MS_X_EVENT_UPDATE = 20016,
        
        MSG_MS_X_USER_BLOCK = 20017,
        
        MSG_MS_W_BROADCAST = 20018,
        
        MSG_MS_W_MAIL_ADD = 20019,
        MSG_MS_W_MAIL_UPDATE = 20020,
        /// <summary>
        /// MSG_WS_BUY_SUCCESS takes 20021 inside this block, so a prefix-to-range rule does not
        /// hold for it.
        /// </summary>
        MSG_WS_BUY_SUCCESS = 20021,
        
        MSG_MS_W_UPDATE_BLUE_VIP = 20022,
        
        MSG_L_MS_WEB_LOG_LOGIN = 20023,
        MSG_L_MS_WEB_LOG_Create_New = 20024,
        MSG_W_MS_WEB_LOG_LOGOUT = 20025,
        
        MSG_MS_M_MATCH_LIMIT_SEC = 20100,
        
        
        /// <summary>
        /// Admin ids step by ten per topic from 30000, then jump to 30100, 30200 and 30201, the
        /// largest value in the type.
        /// </summary>
        MSG_ADM_MS_AUTH = 30000,
        
        MSG_ADM_MS_SERVER_INFO = 30010,
        MSG_ADM_MS_LOGIN_SERVER_INFO = 30011,
        MSG_ADM_MS_WORLD_SERVER_INFO = 30012,
        MSG_ADM_MS_BATTLE_SERVER_INFO = 30013,
        MSG_ADM_MS_MATCH_SERVER_INFO = 30014,
        MSG_ADM_MS_SOCIAL_SERVER_INFO = 30015,
        
        MSG_ADM_MS_USER_CNT = 30020,
        MSG_ADM_MS_BATTLE_CNT = 30021,
        
        MSG_ADM_MS_SEND_MAIL = 30030,
        MSG_ADM_MS_MAIL_UPDATE = 30031,
        
        MSG_ADM_MS_BLOCK_USER_UID = 30040,
        MSG_ADM_MS_BLOCK_USER_PID = 30041,
        
        MSG_ADM_MS_BROADCAST = 30050,
        
        MSG_ADM_MS_MATCH_LIMIT_SEC = 30060,
        
        MSG_ADM_MS_EVENT_UPDATE = 30100,
        
        MSG_ADM_MS_UPDATE_BLUE_VIP = 30200,
        
        MSG_ADM_MS_BUY_SUCCESS = 30201,
    }
}
