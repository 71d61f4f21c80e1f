/*
 * Runs the lobby scene: Start hides the two extra cameras, subscribes to the tutorial, box-open
 * and game-start events, prepares the user info (built locally in stand-alone mode, otherwise
 * after dropping the game-server link), and calls OnUserInfo. OnUserInfo caches the current
 * UILobby and calls PreLoad, which registers loader coroutines with LoadingScene and hands it
 * EndPreLoad as the finishing callback. EndPreLoad initialises the lobby UI, creates or removes
 * the tutorial overlay and enters the tutorial through InitialProcess and SetTutorial, which
 * OnClickNextTutorialBtn then advances one tutorialStep at a time. Box-open events pop the UI
 * stack back to the lobby and record which popup was showing, so OnFinishBoxOpen can reopen it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace DiceClient
{
	/// <summary>
	/// Reached elsewhere, and from inside itself, through MonoSingleton&lt;LobbyScene&gt;.Instance.
	/// </summary>
	public class LobbyScene : MonoSingleton<LobbyScene> {

		public GameObject	dicePos;
		/// <summary>
		/// Both cameras are switched off in Start; DiceCamera is also handed out by GetDiceCamera.
		/// </summary>
		public Camera 		DiceCamera;
		public Camera		CardInfoCamera;

		/// <summary>
		/// Added and set up in PreLoad, so PlayExpParticle and StopExpParticle need PreLoad to have
		/// run first.
		/// </summary>
		private EffBlackHole blackHole = null;
		private UILobby uiLobby = null;
		/// <summary>
		/// Created only by EndPreLoad while a tutorial is active; every SetTutorial branch that
		/// shows a panel reads it.
		/// </summary>
		private UILobbyTutorial		uiLobbyTuto;
		/// <summary>
		/// Selects the case in SetTutorial; InitialProcess sets it to 0, OnClickNextTutorialBtn
		/// adds one, and some SetTutorial branches jump it straight to 6, 9 or 12.
		/// </summary>
		private int					tutorialStep = 0;

		public bool bOpenableTutorialBox;

		#region member
		/// <summary>
		/// After LoadPawn this holds Constants.MAX_PAWN_COUNT slots; a slot can stay null when a
		/// deck character has no table entry.
		/// </summary>
		private Pawn[]			mlPawn				= null;
		private GameObject		map;
		private LobbyMapData	mapData;

		/// <summary>
		/// These three flags are set by OnTimeBoxOpen, at most one per call, and each is cleared by
		/// OnFinishBoxOpen once its popup has been reopened.
		/// </summary>
		private bool			mIsReturnShopMgr	= false;
		private bool			mIsReturnBoxMgr		= false;
		private bool			mIsReturnMailMgr	= false;
		#endregion member

		#region property
		public UILobby UILobby
		{
			get { return uiLobby; }
		}

		/// <summary>
		/// Gives out the live array itself, which is null until LoadPawn has run once.
		/// </summary>
		public Pawn[] lPawn
		{
			get { return mlPawn; }
		}

		public GameObject Map
		{
			get { return map; }
		}

		public LobbyMapData MapData
		{
			get { return mapData; }
		}
		#endregion property

		/// <summary>
		/// Cameras are turned off before anything else, so the lobby does not start with them
		/// rendering.
		/// </summary>
		private void Start()
		{
			CardInfoCamera.gameObject.SetActive(false);
			DiceCamera.gameObject.SetActive(false);

			Events.Subscribe<sbyte>(EventEnum.OnUserTutorialStep, OnUserTutorialStep);
			Events.Subscribe<int, UserInfo.sInvenInfo[]>(EventEnum.OnTimeBoxOpen, OnTimeBoxOpen);

			Events.Subscribe(EventEnum.OnFinishBoxOpen, OnFinishBoxOpen);

			Events.Subscribe(EventEnum.OnWSBattleStart, OnWSBattleStart);
			Events.Subscribe(EventEnum.OnStartGame, OnStartGame);

			// The new UserInfo keeps the UID, PID, server date and standard time of the current
			// MyInfo, takes the stand-alone data and then replaces MyInfo.
			if( MonoSingleton<AppMgr>.Instance.ConfigData.standAlone )
			{
				UserInfo userInfo = new UserInfo();
				userInfo.SetLoginServerInfo(MonoSingleton<GameMgr>.Instance.MyInfo.UID, MonoSingleton<GameMgr>.Instance.MyInfo.PID, MonoSingleton<GameMgr>.Instance.MyInfo.ServerDate, MonoSingleton<GameMgr>.Instance.MyInfo.standardTime);
				userInfo.SetStandardAloneVersionData();
				
				MonoSingleton<GameMgr>.Instance.SetMyInfo(userInfo);

				OnUserInfo();
			} 
			else 
			{
				// The game-server link is closed on lobby entry; OnWSBattleStart opens it again
				// when a battle starts.
				MonoSingleton<ServerProxyMgr>.Instance.DisconnectServer( ServerProxyMgr.eType.Game );
				OnUserInfo();
			}			
		}

		/// <summary>
		/// Looks up UILobby only while no reference is cached; when the current UI is not the lobby
		/// it returns without preloading. Any call that gets past that check runs PreLoad again.
		/// </summary>
		public void OnUserInfo()
		{
			if( uiLobby == null )
			{
				uiLobby = MonoSingleton<UIMgr>.Instance.GetCurrentUI<UILobby>();

				if (uiLobby == null)
				{
					return;
				}

				// Reset only on the first lookup; SetTutorial reads this flag to decide whether to
				// start the tutorial steps.
				uiLobby.IsPlayRewardGame = false;
			}

			PreLoad();
		}

		/// <summary>
		/// Unlike OnUserInfo, this re-reads the current UILobby on every call and overwrites the
		/// cached reference, even with null.
		/// </summary>
		private void SetUserInfo(object obj)
		{
			uiLobby = MonoSingleton<UIMgr>.Instance.GetCurrentUI<UILobby>();
			if (uiLobby == null)
			{
				return;
			}
			
			uiLobby.SetUserInfo(false);
		}

		#region load

		/// <summary>
		/// Registers eleven loader coroutines and passes EndPreLoad to StartLoading as its
		/// completion callback. IsUIPreLoading is set by LoadUIArenaInfo, the first one registered,
		/// read by LoadPawn, and cleared by LoadUIShopPopup, the last one, so that pairing depends
		/// on the loaders running in this order.
		/// </summary>
		private void PreLoad()
		{
			blackHole = gameObject.AddComponent<EffBlackHole>();
			blackHole.Create("Prefab/UI/Scene/Lobby/UIItems/Exp.prefab", 100, Vector3.zero, Vector3.zero);

			MonoSingleton<LoadingScene>.Instance.Register(LoadUIArenaInfo, -1, -1);
			MonoSingleton<LoadingScene>.Instance.Register(LoadOutGameEffect, -1, -1);
			MonoSingleton<LoadingScene>.Instance.Register(LoadUIGameResult, -1, -1);
			MonoSingleton<LoadingScene>.Instance.Register(LoadUIPlayerDetailInfo, -1, -1);
			MonoSingleton<LoadingScene>.Instance.Register(LoadUITeamMgr, -1, -1);
			MonoSingleton<LoadingScene>.Instance.Register(LoadUIBoxMgr, -1, -1);
			MonoSingleton<LoadingScene>.Instance.Register(LoadUILobbyUserInfo, -1, -1);
			MonoSingleton<LoadingScene>.Instance.Register(LoadUIBoxOpen, -1, -1);
			MonoSingleton<LoadingScene>.Instance.Register(LoadPawn, -1, -1);
			MonoSingleton<LoadingScene>.Instance.Register(LoadLobbyMap, -1, -1);
			MonoSingleton<LoadingScene>.Instance.Register(LoadUIShopPopup, -1, -1);
			
			MonoSingleton<LoadingScene>.Instance.StartLoading( EndPreLoad );
		}

		/// <summary>
		/// Starts the coroutine on this component, so it stops if this object is disabled or
		/// destroyed.
		/// </summary>
		public void RefreshPawn( CallBack callback )
		{
			StartCoroutine( IERefreshPawn( callback ) );
		}
		
		/// <summary>
		/// Reloads pawns only when they no longer match the deck, with the progress indicator shown
		/// around the reload. The callback runs in both cases, after any reload has finished, and
		/// may be null.
		/// </summary>
		public IEnumerator IERefreshPawn( CallBack callback )
		{
			if( !IsSameLoadedPawnNDeck() )
			{
				MonoSingleton<UIMgr>.Instance.ShowProgess(true);

				yield return StartCoroutine( LoadPawn( -1, -1) );
				
				MonoSingleton<UIMgr>.Instance.ShowProgess(false);
			}

			if( callback != null )
				callback();
		}

		/// <summary>
		/// Returns true only when every loaded slot matches the deck; it expects LoadPawn to have
		/// run already, because it reads lPawn.Length.
		/// </summary>
		private bool IsSameLoadedPawnNDeck()
		{
			UserInfo.sDeckInfo old = MonoSingleton<GameMgr>.Instance.MyInfo.GetDeck();

			bool ret = true;
			// Walks the loaded pawns, not the deck, so a deck shorter than the pawn array would
			// index past its end. The first differing character ID, or a slot an earlier load left
			// empty, is enough to force a reload.
			for( int i=0; i<lPawn.Length; ++i )
			{
				if( lPawn[i] == null || lPawn[i].CharacterID != old.characterIDs[i] )
				{
					ret = false;
					break;
				}
			}
			
			return ret;
		}

		/// <summary>
		/// Destroys any pawns from an earlier load, then builds one pawn per deck slot, one slot
		/// per frame. The two int arguments are the loader parameters passed at registration and
		/// are not read.
		/// </summary>
		private IEnumerator LoadPawn(int arg1, int arg2)
		{
			if( lPawn != null )
			{
				for( int j = 0; j < lPawn.Length; ++j )
				{
					// ResetPawn runs before DestroyImmediate because the object, and the pawn
					// component on it, is gone at once after the destroy. A slot an earlier load
					// left empty has nothing to destroy.
					if( lPawn[j] != null ) { lPawn[j].ResetPawn(); DestroyImmediate( lPawn[j].gameObject ); }
					// The slot is cleared even when it already held null, so no stale reference
					// survives the destroy.
					lPawn[j] = null;
				}

				mlPawn = null;
			}

			// A fresh array replaces the old one, so code still holding the old array through
			// lPawn sees only nulls.
			mlPawn = new Pawn[Constants.MAX_PAWN_COUNT];
			UserInfo.sDeckInfo deckInfo = MonoSingleton<GameMgr>.Instance.MyInfo.GetDeck();
        	for (int i = 0; i < Constants.MAX_PAWN_COUNT; i++)
            {
				int characterID = deckInfo.characterIDs[i];
				CharacterTable.Base.Param data = MonoSingleton<GameMgr>.Instance.GameTableData.CharData.FindBase(characterID);

				if (data == null)
				{
					// Stops the whole load here: this slot and every later one stay null, and the
					// activation step below is skipped.
					yield break;
				}

				// Each pawn gets a reset transform, is parented under this object, gets its
				// animation events from the table row and starts hidden.
				lPawn[i] = MonoSingleton<ResourceMgr>.Instance.Instantiate<Pawn>(data.Model, true);
				Helper.InitialTransform(lPawn[i].gameObject);
				lPawn[i].transform.parent = transform;
				lPawn[i].SetupAniEvent(data);
				lPawn[i].Active(false, true);

				yield return null;
			}

			// Reaching this point means no slot was skipped, so every entry is non-null when all
			// of them are shown.
			if (MonoSingleton<UIMgr>.Instance.IsUIPreLoading)
			{
				for (int i = 0; i < Constants.MAX_PAWN_COUNT; i++)
				{
					lPawn[i].Active(true, true);
				}
			}
		}

		/// <summary>
		/// The map is cached on ResourceMgr.goLobbyMap, so it is instantiated once, kept under
		/// ResourceMgr (outside this scene object) and reused on later lobby entries.
		/// </summary>
		private IEnumerator LoadLobbyMap(int arg1, int arg2)
		{
			if (MonoSingleton<ResourceMgr>.Instance.goLobbyMap == null)
			{
				string path = "UI/Scene/Lobby/Map/LobbyMap01.prefab";
				map = MonoSingleton<ResourceMgr>.Instance.Instantiate(string.Format("Prefab/{0}", path), false);
				map.transform.parent = MonoSingleton<ResourceMgr>.Instance.transform;
				// Turned 180 degrees about Y on first creation only; a cached map keeps whatever
				// rotation it has.
				map.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
				MonoSingleton<ResourceMgr>.Instance.goLobbyMap = map;
			}
			else
			{
				map = MonoSingleton<ResourceMgr>.Instance.goLobbyMap;
			}
			// The map prefab must carry LobbyMapData; its camera is given depth 3 each time the
			// map is loaded.
			mapData = map.GetComponent<LobbyMapData>();
			mapData.lobbyMapCamera.depth = 3;

			yield return null;
		}

		/// <summary>
		/// Same pattern as the UI loaders below: if the UI is not loaded yet, it is pushed so it
		/// gets created and then popped at once, leaving it ready for later without staying on the
		/// stack.
		/// </summary>
		private IEnumerator LoadUITeamMgr(int arg1, int arg2)
		{
			if (MonoSingleton<UIMgr>.Instance.IsLoadedUI("UITeamMgr", "Prefab/UI/Scene/Lobby/UITeamMgr.prefab"))
			{
				yield break;
			}

			// uiLobby must already be cached. When the UI was already loaded this assignment is
			// skipped and uiLobby.UITeamMgr keeps its earlier value.
			uiLobby.UITeamMgr = MonoSingleton<UIMgr>.Instance.PushUI<UITeamMgr>("UITeamMgr", "Prefab/UI/Scene/Lobby/UITeamMgr.prefab");
			MonoSingleton<UIMgr>.Instance.PopUI();

			yield return null;
		}

		private IEnumerator LoadUIBoxMgr(int arg1, int arg2)
		{
			if (MonoSingleton<UIMgr>.Instance.IsLoadedUI("UIBoxMgr", "Prefab/UI/Scene/Lobby/UIBoxMgr.prefab"))
			{
				yield break;
			}

			// Same as the team loader: the UIBoxMgr reference on uiLobby is only written on a
			// first load.
			uiLobby.UIBoxMgr = MonoSingleton<UIMgr>.Instance.PushUI<UIBoxMgr>("UIBoxMgr", "Prefab/UI/Scene/Lobby/UIBoxMgr.prefab");
			MonoSingleton<UIMgr>.Instance.PopUI();

			yield return null;
		}

		private IEnumerator LoadUILobbyUserInfo(int arg1, int arg2)
		{
			if (MonoSingleton<UIMgr>.Instance.IsLoadedUI("UILobbyUserInfo", "Prefab/UI/Scene/Lobby/UILobbyUserInfo.prefab"))
			{
				yield break;
			}

			MonoSingleton<UIMgr>.Instance.PushUI<UILobbyUserInfo>("UILobbyUserInfo", "Prefab/UI/Scene/Lobby/UILobbyUserInfo.prefab");
			MonoSingleton<UIMgr>.Instance.PopUI();

			yield return null;
		}

		/// <summary>
		/// Checks the two popups separately, so a missing one is created even if the other already
		/// exists.
		/// </summary>
		private IEnumerator LoadUIBoxOpen(int arg1, int arg2)
		{
			if (!MonoSingleton<UIMgr>.Instance.IsLoadedUI("UIBoxOpen", "Prefab/UI/Scene/Lobby/UIBoxOpen.prefab"))
			{
				MonoSingleton<UIMgr>.Instance.PushUI<UIBoxOpen>("UIBoxOpen", "Prefab/UI/Scene/Lobby/UIBoxOpen.prefab");
				MonoSingleton<UIMgr>.Instance.PopUI();
			}

			if (!MonoSingleton<UIMgr>.Instance.IsLoadedUI("UIRewardOpen", "Prefab/UI/Scene/Lobby/UIRewardOpen.prefab"))
			{
				MonoSingleton<UIMgr>.Instance.PushUI<UIRewardOpen>("UIRewardOpen", "Prefab/UI/Scene/Lobby/UIRewardOpen.prefab");
				MonoSingleton<UIMgr>.Instance.PopUI();
			}

			yield return null;
		}

		/// <summary>
		/// The only loader that sets IsUIPreLoading; when UIArenaInfo is already loaded the flag is
		/// left as it was.
		/// </summary>
		private IEnumerator LoadUIArenaInfo(int arg1, int arg2)
		{
			if (MonoSingleton<UIMgr>.Instance.IsLoadedUI("UIArenaInfo", "Prefab/UI/Scene/Lobby/UIArenaInfo.prefab"))
			{
				yield break;
			}

			MonoSingleton<UIMgr>.Instance.IsUIPreLoading = true;

			MonoSingleton<UIMgr>.Instance.PushUI<UIArenaInfo>("UIArenaInfo", "Prefab/UI/Scene/Lobby/UIArenaInfo.prefab");
			MonoSingleton<UIMgr>.Instance.PopUI();

			yield return null;
		}

		private IEnumerator LoadUIGameResult(int arg1, int arg2)
		{
			// Registered under the key "Result" rather than its class name; the check and the push
			// must use the same key.
			if (MonoSingleton<UIMgr>.Instance.IsLoadedUI("Result", "Prefab/UI/Scene/Play/UIPlayResult_2.prefab"))
			{
				yield break;
			}

			MonoSingleton<UIMgr>.Instance.PushUI<UIPlayResult_2>("Result", "Prefab/UI/Scene/Play/UIPlayResult_2.prefab");
			MonoSingleton<UIMgr>.Instance.PopUI();

			yield return null;
		}

		private IEnumerator LoadUIPlayerDetailInfo(int arg1, int arg2)
		{
			if (MonoSingleton<UIMgr>.Instance.IsLoadedUI("UIPlayerDetailInfo", "Prefab/UI/Scene/Play/UIPlayerDetailInfo.prefab"))
			{
				yield break;
			}

			MonoSingleton<UIMgr>.Instance.PushUI<UIPlayerDetailInfo>("UIPlayerDetailInfo", "Prefab/UI/Scene/Play/UIPlayerDetailInfo.prefab");
			MonoSingleton<UIMgr>.Instance.PopUI();

			yield return null;
		}

		/// <summary>
		/// Creates the effect pools on every run, without a loaded check; the last number is the
		/// count passed for each pool.
		/// </summary>
		private IEnumerator LoadOutGameEffect(int arg1, int arg2)
		{
			MonoSingleton<EffectMgr>.Instance.Create("FX_Result_Button", "Prefab/Effect/UI/OutGame/FX_Result_Button.prefab", 5);
			MonoSingleton<EffectMgr>.Instance.Create("FX_Result_Diamond", "Prefab/Effect/UI/OutGame/FX_Result_Diamond.prefab", 2);
			MonoSingleton<EffectMgr>.Instance.Create("FX_Result_Gold", "Prefab/Effect/UI/OutGame/FX_Result_Gold.prefab", 2);
			MonoSingleton<EffectMgr>.Instance.Create("FX_Card_Glow", "Prefab/Effect/UI/OutGame/FX_Card_Glow.prefab", 2);
			MonoSingleton<EffectMgr>.Instance.Create("FX_Level_No", "Prefab/Effect/UI/OutGame/FX_Level_No.prefab", 2);
			MonoSingleton<EffectMgr>.Instance.Create("FX_Card_Level_UP_Circle", "Prefab/Effect/UI/OutGame/FX_Card_Level_UP_Circle.prefab", 2);
			MonoSingleton<EffectMgr>.Instance.Create("LevelUp_CardDice", "Prefab/Effect/UI/OutGame/FX_LevelUp_CardDice.prefab", 2);
			MonoSingleton<EffectMgr>.Instance.Create("FX_Toon_Circle_01", "Prefab/Effect/UI/OutGame/FX_Toon_Circle_01.prefab", 8);
			MonoSingleton<EffectMgr>.Instance.Create("FX_BoderLine_Legend_Open", "Prefab/Effect/UI/OutGame/FX_BoderLine_Legend_Open.prefab", 2);
			MonoSingleton<EffectMgr>.Instance.Create("FX_BoderLine_Legend_Result", "Prefab/Effect/UI/OutGame/FX_BoderLine_Legend_Result.prefab", 8);
			MonoSingleton<EffectMgr>.Instance.Create("FX_BoderLine_Rare_Open", "Prefab/Effect/UI/OutGame/FX_BoderLine_Rare_Open.prefab", 2);
			MonoSingleton<EffectMgr>.Instance.Create("FX_BoderLine_Rare_Result", "Prefab/Effect/UI/OutGame/FX_BoderLine_Rare_Result.prefab", 8);

			yield return null;
		}

		/// <summary>
		/// Clears IsUIPreLoading on both paths, ending the window opened by LoadUIArenaInfo.
		/// </summary>
		private IEnumerator LoadUIShopPopup(int arg1, int arg2)
		{
			if (MonoSingleton<UIMgr>.Instance.IsLoadedUI("UIShopMgr", "Prefab/UI/Scene/Lobby/UIShopMgr.prefab"))
			{
				MonoSingleton<UIMgr>.Instance.IsUIPreLoading = false;
				yield break;
			}

			MonoSingleton<UIMgr>.Instance.PushUI<UIShopMgr>("UIShopMgr", "Prefab/UI/Scene/Lobby/UIShopMgr.prefab");
			MonoSingleton<UIMgr>.Instance.PopUI();

			MonoSingleton<UIMgr>.Instance.IsUIPreLoading = false;

			yield return null;
		}

		#endregion

		/// <summary>
		/// Runs once the loaders have finished. uiLobby must be set here, because OnInit and the
		/// tutorial code call it directly.
		/// </summary>
		private void EndPreLoad()
		{
			MonoSingleton<UIMgr>.Instance.IsUIPreLoad = true;

			MonoSingleton<LoadingScene>.Instance.ClearCallBack();
			uiLobby.OnInit();

			if (MonoSingleton<GameMgr>.Instance.IsTutorial())
			{
				if (uiLobbyTuto == null)
				{
					// The overlay is made only once per scene object and kept in uiLobbyTuto while
					// the tutorial goes on.
					GameObject tutorialObj = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/UI/Scene/Lobby/UILobbyTutorial.prefab", true);
					
					tutorialObj.SetActive(true);
					tutorialObj.transform.parent = MonoSingleton<UIMgr>.Instance.UIRoot.transform;
					tutorialObj.transform.position = Vector3.zero;
					tutorialObj.transform.localScale = Vector3.one;
					
					uiLobbyTuto = tutorialObj.GetComponent<UILobbyTutorial>();
					// The overlay calls back into this object by the method name
					// "OnClickNextTutorialBtn", so renaming that method breaks the tutorial
					// buttons.
					uiLobbyTuto.OnInit(this.gameObject, "OnClickNextTutorialBtn");

					Helper.ChangePanel(MonoSingleton<UIMgr>.Instance.UIFrontPanel, tutorialObj);
				}
			}
			else
			{
				// Outside the tutorial, any overlay left from an earlier pass is destroyed so its
				// panels cannot reappear.
				if (uiLobbyTuto != null)
				{
					Destroy(uiLobbyTuto.gameObject);
					uiLobbyTuto = null;
				}
			}

			MonoSingleton<LocalRePlay>.Instance.UploadLog(true);

			// Tutorial handling starts before the lobby music begins.
			InitialProcess();

			MonoSingleton<SoundManager>.Instance.PlayLoop("BGM_lobby", 0.5f);
		}

		/// <summary>
		/// Shows the box-opening popup for a timed box. If a sub-popup covers the lobby, it first
		/// records which one and pops the UI stack until UILobby is on top.
		/// </summary>
		public void OnTimeBoxOpen(int boxID, UserInfo.sInvenInfo[] items)
		{
			RewardBoxTable.Base.Param boxData = MonoSingleton<GameMgr>.Instance.GameTableData.GetBoxInfo(boxID);

			if (MonoSingleton<UIMgr>.Instance.GetCurrentUI<UILobby>() == null)
			{
				// sub popup에 있다면, 로비로 이동해서 보여준다.
				if (MonoSingleton<UIMgr>.Instance.GetCurrentUI<UIShopMgr>() != null)
				{
					mIsReturnShopMgr = true;
				}
				else if (MonoSingleton<UIMgr>.Instance.GetCurrentUI<UIBoxMgr>() != null)
				{
					mIsReturnBoxMgr = true;
				}
				else if (MonoSingleton<UIMgr>.Instance.GetCurrentUI<UIPostMgr>() != null)
				{
					mIsReturnMailMgr = true;
				}

				// Pops one UI at a time and only stops once UILobby is the current UI again.
				while (MonoSingleton<UIMgr>.Instance.GetCurrentUI<UILobby>() == null) 
				{

					MonoSingleton<UIMgr>.Instance.PopUI();
				}
			}

			if (MonoSingleton<GameMgr>.Instance.IsOpenBoxTutorial())
			{
				// Reports the OpenBox tutorial step as done while that tutorial is running, before
				// the popup is shown.
				MonoSingleton<LobbyScene>.Instance.ReqCompleteOutGameTutorial(GameMgr.eMainTutorial.OpenBox);
			}

			UIBoxOpen boxOpen = MonoSingleton<UIMgr>.Instance.PushUI<UIBoxOpen>("UIBoxOpen", "Prefab/UI/Scene/Lobby/UIBoxOpen.prefab");
			// Copies the items into a new list; items must not be null, because the List
			// constructor throws on null.
			boxOpen.SetShow(boxID, new List<UserInfo.sInvenInfo>(items));
		}

		/// <summary>
		/// Reopens the popup OnTimeBoxOpen closed, checked in the order shop, chest, mail, and
		/// clears each flag it uses.
		/// </summary>
		public void OnFinishBoxOpen()
		{
			if (mIsReturnShopMgr)
			{
				uiLobby.OnBtnUIShopMgrDlgOpen();
				mIsReturnShopMgr = false;
			}

			if (mIsReturnBoxMgr)
			{
				uiLobby.OnBtnChest();
				mIsReturnBoxMgr = false;
			}

			if (mIsReturnMailMgr)
			{
				uiLobby.OnBtnPost();
				mIsReturnMailMgr = false;
			}
		}

		/// <summary>
		/// Passes the target and start positions with fixed settings to the black-hole effect;
		/// blackHole is null until PreLoad has run.
		/// </summary>
		public void PlayExpParticle(Vector3 blackHolePos, Vector3 startCenterPos, CallBack arrivalPaticle, CallBack endParticle)
		{
			blackHole.Play(0, 10, true, blackHolePos, startCenterPos, 300, 500, arrivalPaticle, endParticle, -1f, 1f, -1f, 1f, 0f);
		}
		
		/// <summary>
		/// Scatters a batch of star effects over the screen. Random.Range(0,2) gives 0 or 1, so
		/// each axis flips sign half the time. With Screen.width 1080, xPos lies between -10 and
		/// 530 and x between -530 and 530. The pool is scheduled to take every instance back after
		/// 1.5.
		/// </summary>
		public void PlayRandomStarEff()
		{
			const float PADDING = 10f;

			for (int i=0; i < Constants.EFF_FX_Toon_Circle_COUNT; i++)
			{
				float xDir	= (Random.Range(0,2) == 0) ? 1 : -1;
				float yDir 	= (Random.Range(0,2) == 0) ? 1 : -1;
				
				float xPos	= Random.Range(0f, Screen.width /2f) - PADDING;
				float yPos	= Random.Range(0f, Screen.height /2f) - PADDING;
				
				Vector3 effPos = new Vector3(xPos * xDir, yPos * yDir, 0);
				
				MonoSingleton<EffectMgr>.Instance.Play("FX_Toon_Circle_01", effPos, false, true);
			}
			
			MonoSingleton<EffectMgr>.Instance.ReturnAllObjsToPool("FX_Toon_Circle_01", 1.5f);
		}
		
		/// <summary>
		/// Stops the playing star effects and asks EffectMgr to stop a coroutine started under the
		/// same name.
		/// </summary>
		public void StopRandomStarEff()
		{
			MonoSingleton<EffectMgr>.Instance.Stop("FX_Toon_Circle_01");
			MonoSingleton<EffectMgr>.Instance.StopCoroutine("FX_Toon_Circle_01");
		}

		public void StopExpParticle()
		{
			blackHole.Stop();
		}

		public Camera GetDiceCamera()
		{
			return DiceCamera;
		}

		/// <summary>
		/// Does nothing while the waiting-game UI is on top; otherwise it connects to the game
		/// server and sends the battle auth request from the connect callback.
		/// </summary>
		public void OnWSBattleStart()
		{
			if (MonoSingleton<UIMgr>.Instance.GetCurrentUI<UIWaitingGame>() != null)
			{
				return;
			}

			MonoSingleton<ServerProxyMgr>.Instance.ConnectServer( ServerProxyMgr.eType.Game, delegate() { 
				MonoSingleton<ServerProxyMgr>.Instance.GameServerProxy.ReqBSAuth();
			}, null);
		}
		
		/// <summary>
		/// Leaves the lobby for the Play scene. The map lives outside this scene object and is
		/// reused, so it and every loaded pawn are hidden first.
		/// </summary>
		private void OnStartGame()
		{
			if (MonoSingleton<UIMgr>.Instance.GetCurrentUI<UIWaitingGame>() != null)
			{
				return;
			}

			if(Map == null)
			{
				return;
			}
			
			if(lPawn == null)
			{
				return;
			}

			Map.SetActive(false);
			
			for(int i=0; i<lPawn.Length; ++i)
			{
				if(lPawn[i] == null)
				{
					continue;
				}
				
				lPawn[i].Active(false, true);
			}
			
			MonoSingleton<UIMgr>.Instance.ChangeScene("Play",  "Play", "Prefab/UI/Scene/Play/UIPlay.prefab");
		}

		public void InitialProcess()
		{
			// Together the two conditions are the same as MainTutorial >= FirstPlayTutorial_End. Each time
			// this runs it resets the step counter and then resumes the tutorial from the saved
			// progress.
			if( (GameMgr.eMainTutorial.FirstPlayTutorial_End <= MonoSingleton<GameMgr>.Instance.MainTutorial && MonoSingleton<GameMgr>.Instance.MainTutorial < GameMgr.eMainTutorial.InsertName)
			   || GameMgr.eMainTutorial.InsertName <= MonoSingleton<GameMgr>.Instance.MainTutorial )
			{
                bOpenableTutorialBox = false;
                tutorialStep = 0;
                
				SetTutorial();
			}
		}

		/// <summary>
		/// Runs one step of one of two tutorials: box opening while IsOpenBoxTutorial is true, or
		/// nickname entry when MainTutorial equals SecondPlayTutorial_End. Other tutorial states do
		/// nothing here.
		/// </summary>
		private void SetTutorial()
		{
			if (MonoSingleton<GameMgr>.Instance.IsOpenBoxTutorial())
			{
				var bIsReturn = false;

				// On step 0 the team dialog is opened and popped at once. Unless a reward game is
				// playing, the slot-0 box state chooses the entry point: no box or state None
				// jumps to 12, Openable or Wait jumps to 6, and any other state starts at 1.
				if (tutorialStep == 0)
				{
					uiLobby.OnBtnuiTeamMgrDlgOpen();
					MonoSingleton<UIMgr>.Instance.PopUI();

					// While a reward game is playing the step stays at 0, the switch below does
					// nothing, and the next button click moves on to step 1.
					if (!uiLobby.IsPlayRewardGame)
					{
						UserInfo.sTimeBoxInfo checkBoxInfo = MonoSingleton<GameMgr>.Instance.MyInfo.GetBoxBySlotNum(0);
						if (checkBoxInfo == null)
						{
							tutorialStep = 12;

							MonoSingleton<LobbyScene>.Instance.ReqCompleteOutGameTutorial(GameMgr.eMainTutorial.OpenBox);

							uiLobbyTuto.tutorialPanel_boxopen_12.gameObject.SetActive(true);
							bIsReturn = true;
						}
						else
						{
							UserInfo.sTimeBoxInfo.State boxState = checkBoxInfo.GetState();
							if (boxState == UserInfo.sTimeBoxInfo.State.Openable || boxState == UserInfo.sTimeBoxInfo.State.Wait)
							{
								tutorialStep = 6;

								uiLobby.OnBtnChest();

								uiLobbyTuto.tutorialPanel_comment.gameObject.SetActive(true);
								UILabel comment = uiLobbyTuto.tutorialPanel_comment.transform.FindChild("Comment").GetComponent<UILabel>();
								comment.text = NJGLocalization.Get("tutorial_openbox_003");
								bIsReturn = true;
							}
							else if (boxState == UserInfo.sTimeBoxInfo.State.None)
							{
								tutorialStep = 12;

								MonoSingleton<LobbyScene>.Instance.ReqCompleteOutGameTutorial(GameMgr.eMainTutorial.OpenBox);

								uiLobbyTuto.tutorialPanel_boxopen_12.gameObject.SetActive(true);
								bIsReturn = true;
							}
							else
							{
								tutorialStep = 1;
							}
						}
					}
				}

				// A jumped step has already shown its panel, so the switch must not run a second
				// time in the same call.
				if (bIsReturn)
				{
					return;
				}

				switch (tutorialStep)
				{
				case 0:
	                {
						break;
					}
				case 1:
					{
						// Each ReqUserTutorialStep call in this switch reports the server-side
						// tutorial stage this step has reached.
						MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserTutorialStep((sbyte)GameMgr.eMainTutorial.OpenBox);

						uiLobbyTuto.tutorialPanel_comment.gameObject.SetActive(true);
						UILabel comment = uiLobbyTuto.tutorialPanel_comment.transform.FindChild("Comment").GetComponent<UILabel>();
						comment.text = NJGLocalization.Get("tutorial_openbox_001");
						
						uiLobby.SetBoxNew();
						break;
					}
				case 2:
					{
						uiLobbyTuto.tutorialPanel_comment.gameObject.SetActive(false);
						uiLobbyTuto.tutorialPanel_boxopen_1.gameObject.SetActive(true);
						break;
					}
				case 3:
					{
						uiLobbyTuto.tutorialPanel_boxopen_1.gameObject.SetActive(false);
						
						uiLobby.OnBtnChest();
						
						MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserTutorialStep((sbyte)GameMgr.eMainTutorial.OpenBox_Open);

						uiLobbyTuto.tutorialPanel_boxopen_2.gameObject.SetActive(true);
						break;
					}
				case 4:
					{
						uiLobbyTuto.tutorialPanel_boxopen_2.gameObject.SetActive(false);
						
						uiLobby.UIBoxMgr.TutorialSelectSlot1Box();

						uiLobbyTuto.tutorialPanel_comment.gameObject.SetActive(true);
						UILabel comment = uiLobbyTuto.tutorialPanel_comment.transform.FindChild("Comment").GetComponent<UILabel>();
						comment.text = NJGLocalization.Get("tutorial_openbox_002");
						break;
					}
				case 5:
					{
						uiLobbyTuto.tutorialPanel_comment.gameObject.SetActive(false);

						MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserTutorialStep((sbyte)GameMgr.eMainTutorial.OpenBox_OpenForFree);

						uiLobbyTuto.tutorialPanel_boxopen_3.gameObject.SetActive(true);
						break;
					}
				case 6:
					{
						uiLobbyTuto.tutorialPanel_boxopen_3.gameObject.SetActive(false);
						
						// Needs UIBoxOpenInfomation to be the current UI, since the result of
						// GetCurrentUI is used without a null check.
						MonoSingleton<UIMgr>.Instance.GetCurrentUI<UIBoxOpenInfomation>().OnOpenBox();

						uiLobbyTuto.tutorialPanel_comment.gameObject.SetActive(true);
						UILabel comment = uiLobbyTuto.tutorialPanel_comment.transform.FindChild("Comment").GetComponent<UILabel>();
						comment.text = NJGLocalization.Get("tutorial_openbox_003");
						break;
					}
				case 7:
					{
						uiLobbyTuto.tutorialPanel_comment.gameObject.SetActive(false);

						MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserTutorialStep((sbyte)GameMgr.eMainTutorial.OpenBox_BackToMain);

						uiLobbyTuto.tutorialPanel_boxopen_4.gameObject.SetActive(true);
						break;
					}
				case 8:
					{
						uiLobbyTuto.tutorialPanel_boxopen_4.gameObject.SetActive(false);
						if (MonoSingleton<UIMgr>.Instance.GetCurrentUI<UIBoxMgr>())
						{
							uiLobby.UIBoxMgr.TutorialSelectSlot1Box();
						}
						if (MonoSingleton<UIMgr>.Instance.GetCurrentUI<UIBoxOpenInfomation>() != null)
						{
							uiLobbyTuto.tutorialPanel_boxopen_5.gameObject.SetActive(true);
						}
						else
						{
							// The step is changed without running case 9 now. Worked example: at
							// step 8 with no box info popup, the step becomes 9; the next click
							// makes it 10, which shows comment 004.
							tutorialStep = 9;
						}
						break;
					}
				case 9:
					{
						uiLobbyTuto.tutorialPanel_boxopen_5.gameObject.SetActive(false);

						if (MonoSingleton<UIMgr>.Instance.GetCurrentUI<UIBoxOpenInfomation>() != null)
						{
							// Panel 6 is hidden, the popup popped and comment 004 shown only when
							// OnOpenBoxTutorial returns false.
							var bIsNext = MonoSingleton<UIMgr>.Instance.GetCurrentUI<UIBoxOpenInfomation>().OnOpenBoxTutorial();
							if (bIsNext == false)
							{
								uiLobbyTuto.tutorialPanel_boxopen_6.gameObject.SetActive(false);
								MonoSingleton<UIMgr>.Instance.PopUI();
								
								uiLobbyTuto.tutorialPanel_comment.gameObject.SetActive(true);
								UILabel comment = uiLobbyTuto.tutorialPanel_comment.transform.FindChild("Comment").GetComponent<UILabel>();
								comment.text = NJGLocalization.Get("tutorial_openbox_004");
							}
						}
						break;
					}
				case 10:
					{
						// Switches the comment panel off and on again so it shows text 004.
						uiLobbyTuto.tutorialPanel_comment.gameObject.SetActive(false);
						
						uiLobbyTuto.tutorialPanel_comment.gameObject.SetActive(true);
						UILabel comment = uiLobbyTuto.tutorialPanel_comment.transform.FindChild("Comment").GetComponent<UILabel>();
						comment.text = NJGLocalization.Get("tutorial_openbox_004");
						break;
					}
				case 11:
					{
						uiLobbyTuto.tutorialPanel_comment.gameObject.SetActive(false);
						uiLobbyTuto.tutorialPanel_boxopen_6.gameObject.SetActive(true);
						
						break;
					}
				case 12:
					{
						uiLobbyTuto.tutorialPanel_boxopen_6.gameObject.SetActive(false);

						// Pops the box popup before reporting OpenBox_End. OnUserTutorialStep also
						// changes to the Play scene when it receives OpenBox_End.
						MonoSingleton<UIMgr>.Instance.PopUI();

						MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserTutorialStep((sbyte)GameMgr.eMainTutorial.OpenBox_End);

						uiLobbyTuto.tutorialPanel_boxopen_12.gameObject.SetActive(true);
						break;
					}
				case 13:
					{
						uiLobbyTuto.tutorialPanel_boxopen_12.gameObject.SetActive(false);
						// Reports the end of the second play tutorial, then disables the lobby UI
						// and loads the Play scene.
						MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserTutorialStep((sbyte)GameMgr.eMainTutorial.SecondPlayTutorial_End);

						MonoSingleton<LobbyScene>.Instance.UILobby.OnDisableUI();
	                    MonoSingleton<UIMgr>.Instance.ChangeScene("Play", "Play", "Prefab/UI/Scene/Play/UIPlay.prefab");
						break;
					}
				}
			}
			else if (GameMgr.eMainTutorial.SecondPlayTutorial_End == MonoSingleton<GameMgr>.Instance.MainTutorial)
			{
				// The nickname steps start at 1 unless a reward game is playing, in which case
				// step 0 does nothing until the next click.
				if(tutorialStep == 0)
				{
					if(!uiLobby.IsPlayRewardGame)
					{ 
						tutorialStep = 1;
					}
				}
				
				switch (tutorialStep)
				{
				case 1:
				{
					uiLobbyTuto.tutorialPanel_comment.gameObject.SetActive(true);
					UILabel comment = uiLobbyTuto.tutorialPanel_comment.transform.FindChild("Comment").GetComponent<UILabel>();
					comment.text = NJGLocalization.Get("tutorial_insertnickname_001");
					break;
				}
					
				case 2:
					{
						// 닉네임 튜토리얼 창 뜨면, tutorialPanel_comment disable
						uiLobbyTuto.tutorialPanel_comment.gameObject.SetActive(false);
						
						UIInsertNickname insertUi = MonoSingleton<UIMgr>.Instance.PushUI<UIInsertNickname>("UIInsertNickname", "Prefab/UI/Scene/Lobby/UIInsertNickname.prefab");
						insertUi.SetShow(true);
						break;
					}
					
				case 3:
					{
						// 닉네임 완료에 튜토리얼에 대한 서버처리 처리
						ReqCompleteOutGameTutorial(GameMgr.eMainTutorial.InsertName);
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// Called by name from the tutorial overlay, as set up in EndPreLoad; each click moves one
		/// step forward and runs it.
		/// </summary>
		public void OnClickNextTutorialBtn()
		{
			tutorialStep++;
			SetTutorial();
		}
		
		public void ReqCompleteOutGameTutorial(GameMgr.eMainTutorial completeTutorialStep)
		{
			// The tutorial enum is sent as an sbyte, so each stage value has to fit in that range.
			MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserTutorialStep((sbyte)completeTutorialStep);
		}

		/// <summary>
		/// Handles the OnUserTutorialStep event: OpenBox_End leaves for the Play scene, while
		/// InsertName and every other value are ignored.
		/// </summary>
		public void OnUserTutorialStep( sbyte tutorial )
		{
			switch( (GameMgr.eMainTutorial)tutorial )
			{
			case GameMgr.eMainTutorial.OpenBox_End:
				MonoSingleton<LobbyScene>.Instance.UILobby.OnDisableUI();
				MonoSingleton<UIMgr>.Instance.ChangeScene("Play", "Play", "Prefab/UI/Scene/Play/UIPlay.prefab");
				break;
			case GameMgr.eMainTutorial.InsertName:
				break;
			}
		}
	}
}
