/*
 * Keeps client-wide session state in one singleton: the signed-in user's ids, platform and
 * profile, the current room's players and stake, the end-of-game reward data, and a cached channel
 * login result. Init resets this state. SetMyInfo must then get a non-null user before AddPlayer
 * or SortPlayerList run, because both read MyInfo. Tutorial progress is read from MyInfo.Tutorial
 * as an eMainTutorial number, and the Is...Tutorial methods test that number against block
 * boundaries. Channel login data goes in through CacheUserInfo and comes out once through
 * ReadCacheUserInfo.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using quicksdk;

namespace DiceClient
{
	//*****************************************************************
	//ゲーム全体のマネージャー DontDestroyを使うベース
	//ゲームマネージャー的な使用
	//*****************************************************************
	public class GameMgr : MonoSingleton<GameMgr>
	{
		/// <summary>
		/// The checks below compare these values as numbers, so each block must stay a contiguous
		/// range: a new step must take a value inside its block's start and end values.
		/// </summary>
		public enum eMainTutorial
		{
			/// <summary>
			/// MainTutorial returns this while MyInfo is null. IsTutorial and IsInGameTutorial then
			/// report true, and IsFirstGameTutorial reports false.
			/// </summary>
			NotLoadUserInfo = -1,
			NoTutorial = 0,

			// 本編チュートリアル
			FirstPlayTutorial = 1,						//!< 必ず1つ目のAdStep状態にしておいてください
			FirstPlayTutorial_Path_1_End = 2,			//!< 道1の質問終わり
			FirstPlayTutorial_Path_2_End = 3,			//!< 道2の質問終わり
			FirstPlayTutorial_Roll_End = 4,
			FirstPlayTutorial_FirstMove_End = 5,
			FirstPlayTutorial_FirstComplete = 6,
			FirstPlayTutorial_SecondComplete = 7,		//!< 勝負を抜けて二回目の状態保存
			FirstPlayTutorial_ThirdComplete = 8,		//!< 勝負を抜けて三回目の状態保存
			FirstPlayTutorial_End = 40,					//!< 必ず最後のAdStepの状態にしておいてください

			// ガチャチュートリアル
			OpenBox = 41,								//!< 必ず1つ目のAfter状態にしておいてください
			OpenBox_Enter = 42,							//!< ガチャに入って話題が終わったら
			OpenBox_Open = 43,							//!< ガチャで抽選された瞬間
			OpenBox_OpenForFree = 44,					//!< ガチャが無料で引けるようになったの話題が終わったら
			OpenBox_BackToMain = 45,					//!< メインメニューに戻った時
			OpenBox_End = 80,							//!< ここまでEffectチュートリアル本編チュートリアルは終わり この後はInGameチュートリアル

			// 2度目以降のInGameチュートリアル状態
			SecondPlayTutorial = 81,						//!< 必ず1つ目のstate状態にしておいてください
			SecondPlayTutorial_UseSkill = 82,			//!< 自分の順番でスキルを使用した時 InvokeSkillのAfterでspeechが存在しなければ自動的にここにstateが飛ぶ
			SecondPlayTutorial_InvokeSkill = 83,			//!< 自分のスキルが発動した時
			SecondPlayTutorial_Complete = 84,			//!< ワンブロック移動したぶんの質問と行動選択の結果が出た時
			SecondPlayTutorial_Result = 85,			    // 終了リザルトでrareが出た時
			SecondPlayTutorial_End = 100,				//!< 必ず最後のstate状態にしておいてください

			// その他
			InsertName = 101,

		};


		/// <summary>
		/// Init sets these end-of-game reward fields back to false, zero and a new sOnEndGame.
		/// </summary>
		public bool isEndGameReward;
		public long endGameChangeMoney;
		public int endGameChangeGoal;
		public sOnEndGame endGameRewardData;
		public bool isTestResult = true;
		public bool isTestOutResult = true;
		public int lastTutorialSendTime = 0;

		/// <summary>
		/// Cached channel login, filled by CacheUserInfo. A null value means the cache is empty,
		/// and ReadCacheUserInfo checks only this field.
		/// </summary>
		quicksdk.UserInfo mUserInfo = null;
		int		 mChannelID		= 0;
		string   mChannelUID	= "";


		/// <summary>
		/// After SortPlayerList runs, index 0 holds the local player's entry and the others follow
		/// in slot order.
		/// </summary>
		List<RoomPlayer> listPlayerInfo = new List<RoomPlayer>();	//!< プレイヤー情報


		public GameData	GameTableData	{ get; private set; }	//!< ゲームテーブルのデータ
		public bool	IsSinglePlay	{ get; set; }				// ゲームのプレイモード　マルチかシングルか
		public bool SkipCheckTutorial { get; set; }				//!< チュートリアルの進行状態でエラーが出た時用のチュートリアルスキップボタン
		public bool ReEnterInGame { get; set; }					//!< InGameに再度入ってきたフラグ（BonusMove中に接続エラーになった時のため
		public string ReEnterInPID { get; set; }				//!< InGameに再度入ってきた時、どのユーザからInGameに入ってきた変わり者かをチェック用PID
		public int UID { get; private set; }					
		public string PID { get; private set; }
		public EChannel	Platform { get; private set; }			// ログインした環境
		public UserInfo	MyInfo	{ get; private set; }			
		public int MySlot { get; private set; }					//!< 自分のスロット番号
		public BlueVipInfo VipInfo { get; private set; }			//!< 自分のブルーリボン情報
		public long	Ante		  { get; set; }					// 今回のルームの賭け金
		public bool	IsBeginner	  { get; private set; }			//!< 周りがbotだらけの状態か？
		public int  PlayerNum	  { get; private set; }			// プレイ人数
		/// <summary>
		/// The raw int is cast without validation, so a number with no enum member still passes
		/// through the range checks by its value.
		/// </summary>
		public eMainTutorial MainTutorial {
			get {
				if( this.MyInfo == null ) return eMainTutorial.NotLoadUserInfo;
				return (eMainTutorial) this.MyInfo.Tutorial;
			}
		}

		private void Awake()
		{
			UID			= 0;
			DG.Tweening.DOTween.useSmoothDeltaTime = true;
		}

		//*******************************************************
		//!< 初期化
		//*******************************************************
		public void	Init()
		{

			DontDestroyOnLoad();
			GameTableData	= new GameData();	//!< ゲームのテーブルデータコピー初期化
			SkipCheckTutorial = false;
			// With MyInfo null, MainTutorial reports NotLoadUserInfo until SetMyInfo is called.
			MyInfo			= null;
			// -1 means no slot yet. AddPlayer sets the slot when the entry whose uID matches
			// MyInfo.UID arrives.
			MySlot			= -1;
			Ante			= 0;
			GameMgr.Instance.isEndGameReward = false;
			GameMgr.Instance.endGameChangeMoney = 0;
			GameMgr.Instance.endGameChangeGoal = 0;
			GameMgr.Instance.endGameRewardData = new sOnEndGame ();
			this.lastTutorialSendTime = 0;
		}

		//*********************************************************
		//!< UID セッター
		//*********************************************************
		public void SetUID(int uID)
		{
			this.UID = uID;
		}

		//*********************************************************
		//!< PID セッター
		//*********************************************************
		public void SetPID( string pID )
		{
			PID = pID;
		}

		//*********************************************************
		//!< プラットフォーム セッター
		//*********************************************************
		public void SetPlatform( EChannel platform )
		{
			this.Platform = platform;
		}

		//*********************************************************
		//!< 自分のユーザー情報 セッター
		//*********************************************************
		public void SetMyInfo( UserInfo info )
		{
			this.MyInfo = info;
		}

		//ブルーリボン情報を保存
		public void SetVipInfo( BlueVipInfo info) {
			this.VipInfo = info;
		}

		//*********************************************************
		//!< 自分がルームで何番目の人か
		//*********************************************************
		public void	SetMySlot( int slot )
		{
			MySlot	= slot;
		}

		//*********************************************************
		//!< プレイヤー情報を初期化
		//*********************************************************
		public void	ClearPlayerList()
		{
			listPlayerInfo.Clear();
		}

		//*********************************************************
		//!< プレイヤー情報の数
		//*********************************************************
		public int	GetPlayerCount()
		{
			return listPlayerInfo.Count;
		}

		//*********************************************************
		//!< プレイヤー情報を受け取る
		//*********************************************************
		public RoomPlayer	GetPlayer( int index )
		{
			// An out-of-range index returns null instead of throwing, so callers must check the
			// result.
			if( index < 0 || index >= listPlayerInfo.Count ) return null;
			return listPlayerInfo[ index ];
		}

		//*********************************************************
		//!< プレイヤー情報を取得。
		//*********************************************************
		public long GetPlayerBettingMoney( int index )
		{
			RoomPlayer roomPlayer = this.GetPlayer( index );
			if( roomPlayer == null ) return 0;
			// Out-of-range indexes give 0.
			return roomPlayer.bettingMoney;
		}

		//*********************************************************
		//!< プレイヤー情報追加
		//*********************************************************
		public void	AddPlayer( RoomPlayer roomPlayer )
		{
			// This reads MyInfo.UID, so MyInfo must be set first; a null MyInfo or roomPlayer
			// throws NullReferenceException here.
			if( roomPlayer.uID == MyInfo.UID )
			{
				MySlot	= roomPlayer.slot;
			}

			listPlayerInfo.Add( roomPlayer );
		}

		//*********************************************************
		//!< プレイヤー情報の並び替え
		//*********************************************************
		public void	SortPlayerList()
		{
			// If no entry matches MySlot, myIndex stays 0 and the rotation below keeps the
			// original order.
			int	myIndex	= 0;
			for( int i = 0;i<listPlayerInfo.Count; i++)
			{
				if( listPlayerInfo[ i ].slot == MySlot )
				{
					myIndex	= i;
					break;
				}
			}

			List<RoomPlayer>	listSort	= new List<RoomPlayer>();
			int		 	sortIndex	= myIndex;
			// Rotates the list so it starts at myIndex. For example, with 4 players and myIndex 2,
			// the new order is old indexes 2, 3, 0, 1.
			for( int i = 0; i < listPlayerInfo.Count; i++ )
			{
				if( sortIndex >= listPlayerInfo.Count ) sortIndex = 0;
				listSort.Add( listPlayerInfo[ sortIndex ] );
				sortIndex++;
			}
			listPlayerInfo = listSort;
			//周りにいるのがbotだけか？そして、勝利数が三回未満か
			bool onlyBotsAround = true;
			// Starts at 1 to skip the local player, who is now first. Any entry with uID above 0
			// counts as a real user. With a single player the loop does not run, and
			// onlyBotsAround stays true.
			for( int i = 1; i < listPlayerInfo.Count; i++ )
			{
				if( listPlayerInfo[ i ].uID > 0 )
				{
					onlyBotsAround = false;
					break;
				}
			}
			IsBeginner	= false;
			// IsBeginner becomes true only when the user has fewer than 3 wins and no other entry
			// has a positive uID.
			if( MyInfo.WinCnt < 3 )
			{
				if(onlyBotsAround){
					IsBeginner	= true;
				}
			}
		}

		//*********************************************************
		//!< プレイ人数
		//*********************************************************
		public void	SetPlayerNum( int playerNum )
		{
			PlayerNum	= playerNum;
		}

		//*********************************************************
		//!< 掛け金を加える
		//*********************************************************
		public void	AddAnte( long bettingMoney )
		{
			// Adds to the running total. Only SetAnte or Init sets the total back.
			Ante	+= bettingMoney;
		}

		//*********************************************************
		//!< 掛け金セッター
		//*********************************************************
		public void	SetAnte( long ante )
		{
			Ante	= ante;
		}

		//*********************************************************
		//!< チュートリアルの真っ只中か
		//*********************************************************
		public bool IsTutorial()
		{
			// The skip flag overrides everything, so every state then counts as outside the
			// tutorial.
			if( this.SkipCheckTutorial == true ) return false;
			// Every value below 101 counts as in the tutorial, including NoTutorial (0) and
			// NotLoadUserInfo (-1).
			if( (int)this.MainTutorial < (int)eMainTutorial.InsertName){
				return true;
			}
                        
			return false;
		}

		//!< 状態判定チュートリアル系
		//!< チュートリアル１
		public bool IsFirstGameTutorial()
		{
			// True for 0 through 40, so FirstPlayTutorial_End (40) is included.
			if( (int)this.MainTutorial >= (int)eMainTutorial.NoTutorial && (int)this.MainTutorial < (int)eMainTutorial.OpenBox )
			{
				return true;
			}
			return false;
		}

		//チュートリアル１－２ Box型シミュレータのチュートリアルが始まった時
		public bool IsOpenBoxTutorial() {
			// True for 40 through 80. Values 40 and 80 also satisfy the neighbouring checks.
			if((int)this.MainTutorial >= (int)eMainTutorial.FirstPlayTutorial_End && (int)this.MainTutorial < (int)eMainTutorial.SecondPlayTutorial ) {
				return true;
			}
			return false;
		}

		//チュートリアル２
		public bool IsSecondGameTutorial()
		{
			// True for 80 through 100, so OpenBox_End (80) is counted here as well as in
			// IsOpenBoxTutorial.
			if( (int)this.MainTutorial >= (int)eMainTutorial.OpenBox_End && (int)this.MainTutorial < (int)eMainTutorial.InsertName )
			{
				return true;
			}
			return false;
		}

		// チュートリアルの途中か
		public bool IsInGameTutorial() {
			// True below 40, which includes -1 and 0, and for 80 through 99. It is false for 40 to
			// 79 and from 100 up.
			if((int)this.MainTutorial < (int)GameMgr.eMainTutorial.FirstPlayTutorial_End) {
				return true;
			}else if((int)this.MainTutorial >= (int)GameMgr.eMainTutorial.OpenBox_End && (int)this.MainTutorial < (int)GameMgr.eMainTutorial.SecondPlayTutorial_End){
				return true;
			}
			return false;
		}

		//!< Channelからの返しデータのキャッシュをクリアする
		public void ClearCacheUserInfo(){
			mUserInfo = null;
			mChannelID = 0;
			mChannelUID = "";
		}

		//!< 受取ったUserInfoからChannel用のロール情報を作る
		public GameRoleInfo GetRoleInfo(UserInfo info){
			// UserInfo has no source for the other fields, so they are filled with empty strings
			// or "0".
			GameRoleInfo roleInfo = new GameRoleInfo();
			roleInfo.gameRoleName = info.Name;
			roleInfo.gameRoleID = info.PID;
			roleInfo.roleCreateTime = "";
			roleInfo.gameRoleBalance = "";
			roleInfo.vipLevel = "0";
			roleInfo.serverID= "0";
			roleInfo.serverName = "";
			roleInfo.partyName = "";
			roleInfo.gameRoleLevel = info.Level.ToString();
			return roleInfo;
		}
			
		//!< Channelからの返しデータをキャッシュすることで暴落を防ぐ
		public void CacheUserInfo( quicksdk.UserInfo userInfo ) {
			mUserInfo = userInfo;
			// The channel type and user id are read from the QuickSDK instance when the cache is
			// filled, not when it is read.
			mChannelID = quicksdk.QuickSDK.getInstance().channelType();
			mChannelUID = quicksdk.QuickSDK.getInstance().userId();
		}

		//!< キャッシュをリードする
		public bool ReadCacheUserInfo( ref quicksdk.UserInfo userInfo, ref int channelID, ref string channeUlID ) {
			// When the cache is empty this returns false and leaves the ref arguments unchanged.
			if( mUserInfo == null ) return false;
			userInfo = mUserInfo;
			channelID = mChannelID;
			channeUlID = mChannelUID;
			// Only mUserInfo is cleared, so a second read returns false. The channel id and uid
			// stay stored until ClearCacheUserInfo runs or the next cache overwrites them.
			mUserInfo = null;
			return true;
		}

	}
}
