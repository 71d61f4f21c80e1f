/*
 * Runs the lobby screen. OnInit is the central refresh, and shop-purchase handlers, the end-game
 * reward coroutine and the tutorial helpers all call it again. It sets currency labels and user
 * info, recomputes badge dots, builds reusable reward display objects under the front UI root, and
 * starts a once-per-second box-badge coroutine. It also checks whether a pending end-game reward
 * or an arena channel change must be shown. Button handlers push sub-dialogs through UIMgr and
 * keep the returned references. OnDisableUI undoes the scene state that OnInit set: fog,
 * background type, pawn and map visibility, and the coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

namespace DiceClient
{
	/// <summary>
	/// A UIDialog whose public fields are wired in the inspector; Awake dereferences goGold, goDia,
	/// goTeamMgr and goBoxMgr, so those must be assigned.
	/// </summary>
	public class UILobby : UIDialog
	{
		public UIUserInfo uiUserInfo = null;
		public UILabel lbMoney = null;
		/// <summary>
		/// lbGold and lbDia must each carry a NumberRollEffect, because UpdateMoneyInfo and
		/// SetUserInfo fetch it with GetComponent and use it without a null check.
		/// </summary>
		public UILabel lbGold = null;
		public UILabel lbDia = null;

		/// <summary>
		/// Hidden on every OnInit and shown only when the end-game reward dialog is pushed.
		/// </summary>
		public GameObject goBlackPanel = null;

		public GameObject goRewardEffectPos = null;

		[Header("Anchors")]
		public Transform transLeftTop = null;
		public Transform transLeftCenter = null;
		public Transform transLeftBottom = null;
		public Transform transCentertTop = null;
		public Transform transCentertBottom = null;
		public Transform transRightTop = null;
		/// <summary>
		/// Home parent for uiRepeatMission: OnInit moves that widget onto the front panel and
		/// ResetWidget_MissionGoal returns it here.
		/// </summary>
		public Transform transRightCenter = null;
		public Transform transRightBottom = null;

		[Header("Mission Goal")]
		public UIRepeatMission uiRepeatMission = null;

		/// <summary>
		/// goGold, goDia, goTeamMgr and goBoxMgr can be moved to other panels; Awake stores their
		/// original parents so the ResetWidget_* methods can bring them back.
		/// </summary>
		[Header("Anim Object")]
		public GameObject goGold = null;
		public GameObject goDia = null;
		public GameObject goTeamMgr = null;
		public GameObject goBoxMgr = null;
		public GameObject goMissionGoal = null;
		/// <summary>
		/// Returned by GetMoneyWidget, while goMoneyIcon below is returned by GetMoneyPosition.
		/// </summary>
		public GameObject goArena = null;
		public GameObject goMoneyIcon = null;
		public ParticleSystem psExpIcon = null;
		public ParticleSystem psGoldIcon = null;
		public ParticleSystem psDiaIcon = null;
		public ParticleSystem psMoneyIcon = null;
		public GameObject goMoneyIconHighlight = null;
		public ParticleSystem psMissionGoal = null;

		/// <summary>
		/// Badge dots, toggled by the CheckGuideDot_* methods: SetNew marks new content and Set(n)
		/// shows a count.
		/// </summary>
		[Header("User Alram")]
		public UIGuideDot gdShop = null;
		public UIGuideDot gdBox = null;
		public UIGuideDot gdTeam = null;
		public UIGuideDot gdAchieve = null;
		public UIGuideDot gdPost = null;

		/// <summary>
		/// Its length drives the UpdatePawn loop, which indexes LobbyScene.lPawn and the map's
		/// lFootholdPos with the same index, so both need at least this many entries.
		/// </summary>
		[Header("Character Foothold")]
		public UISprite[] lCharaFoothold;

		/// <summary>
		/// These QQHall and blue VIP objects are shown only when GameMgr.Platform is
		/// EChannel.QQHALL, which SetUserInfo decides.
		/// </summary>
		[Header("QQHall")]
		public GameObject qqhallRoot;
		public UISprite qqhallIcon;
		public GameObject bluevipRoot;
		public GameObject bluevipButton;
		public GameObject bluevipTips;
		public UISprite bluevipIcon;
		public GameObject qqcommunicationButton;
		public GameObject communicationContent;

		/// <summary>
		/// References to the most recently pushed sub-dialog of each kind; every button press
		/// overwrites the matching field with the dialog PushUI returns.
		/// </summary>
		private UIBoxMgr uiBoxMgr = null;
		private UITeamMgr uiTeamMgr = null;
		/// <summary>
		/// True while an end-game reward sequence is in progress, and CheckChangeArena does nothing
		/// while it is set. IEPlayRewardEndGame clears it only when it had nothing to show;
		/// otherwise it stays true until the IsPlayRewardGame setter clears it.
		/// </summary>
		private bool mIsPlayRewardGame = false;
		private UILobbyEvent uiLobbyEvent = null;
		private UIPostMgr uiPostMgr = null;
		private UIShopMgr uiShopMgr = null;
		private UIRankMgr uiRankMgr = null;
		private UIOptionMgr uiOptionMgr = null;
		private UIAchievement uiAchievement = null;
		private UIGameStartMgr uiGameStartMgr = null;
		private UIArenaInfo uiArenaInfo = null;
		private int tutorialStep = 0;
		public UIBoxMgr UIBoxMgr {
			get 
			{ 
				return uiBoxMgr;
			}
			set 
			{ 
				uiBoxMgr = value;
			}
	        }
		public UITeamMgr UITeamMgr {
			get 
			{ 
				return uiTeamMgr;
			}
			set 
			{ 
				uiTeamMgr = value;
			}
	        }

		public bool IsPlayRewardGame{
			get
			{
				return mIsPlayRewardGame;
			}
			set
			{
				mIsPlayRewardGame = value;
			}
		}
		
		/// <summary>
		/// Original parents of the four movable widgets, captured in Awake and used as home
		/// positions by the ResetWidget_* methods.
		/// </summary>
		private Transform transGold = null;
		private Transform transDia = null;
		private Transform transTeamMgr = null;
		private Transform transBoxMgr = null;
		/// <summary>
		/// Five display cards plus the objects below, created once by CreateRewardObjects and
		/// reused on every later OnInit.
		/// </summary>
		private UICardItem[] lUICard = null;
		private GameObject goEndGameRewardBox = null;
		private GameObject[] lGoMissionGoalIcon = null;
		private bool[] lTutorialShowCardIndex = new bool[4]{ false, false, false, false };
		private string BottomCardImg = "BottomCardImg";
		private UIWaitingGame uiWaitingGame = null;
		/// <summary>
		/// Built by CheckChangeArena, then shown and cleared by OnUserChannelNotice.
		/// </summary>
		private string arenaModMsg = string.Empty;
		/// <summary>
		/// Applied to every card each time CreateRewardObjects runs, so a change here takes effect
		/// on the next OnInit.
		/// </summary>
		private float cardScale = 1.28F;
		
		//blue vip
		private UIBlueVipMgr uiBlueVipMgr = null;
		private UIQQHallMgr uiQQHallMgr = null;
		/// <summary>
		/// Runs before any reparenting, so the stored parents are the layout positions from the
		/// prefab.
		/// </summary>
		public void Awake()
		{
			transGold = goGold.transform.parent;
			transDia = goDia.transform.parent;
			transTeamMgr = goTeamMgr.transform.parent;
			transBoxMgr = goBoxMgr.transform.parent;
		}
		
		/// <summary>
		/// Calls the base first, then adds the channel-notice and the two shop-purchase handlers.
		/// </summary>
		public override void OnConnectEvents()
		{
			base.OnConnectEvents();
			Events.Subscribe(EventEnum.OnUserChannelNotice, OnUserChannelNotice);
			Events.Subscribe<ResShopDiaBuy>(EventEnum.OnShopDiaBuy, OnShopDiaBuy);
			Events.Subscribe<ResShopGoldBuy>(EventEnum.OnShopGoldBuy, OnShopGoldBuy);
		}

		/// <summary>
		/// OnInit runs before the diamonds are added, so its InitValue fixes the label at the old
		/// amount and the UpdateMoneyInfo(true) at the end rolls it up to the new total.
		/// </summary>
		public void OnShopDiaBuy(ResShopDiaBuy resShopDiaBuy)
		{
			MonoSingleton<SoundManager>.Instance.PlayOnce(SoundManager.UiTableKey.ui_get_dia, 1f);
			OnInit();
			var diaParam = MonoSingleton<GameMgr>.Instance.GameTableData.GetDiaGoodsByShopIndex(resShopDiaBuy.shopIndex);
			
			// Adds the table entry's Amount for the purchased shop index, cast to ulong.
			MonoSingleton<GameMgr>.Instance.MyInfo.AddCashDia((ulong) diaParam.Amount);
			
			ParticleSystem ps = MonoSingleton<EffectMgr>.Instance.Play(EffectMgr.TableKey.FX_Result_Diamond, lbDia.transform.position, false, false);
			// Moves the spawned effect onto the vfx_ui layer so it renders with the UI.
			Helper.SetLayer(ps.gameObject, (int) eLayer.vfx_ui, true);
			
			UpdateMoneyInfo(true);
		}
		
		/// <summary>
		/// Same order as OnShopDiaBuy: OnInit fixes the labels at their current values, then the
		/// price is paid and gold added, then the labels roll. For example, an entry with Price 10
		/// and Gold 1000 removes 10 of its PriceType currency, adds 1000 gold and animates the
		/// change.
		/// </summary>
		public void OnShopGoldBuy(ResShopGoldBuy resShopGoldBuy)
		{
			MonoSingleton<SoundManager>.Instance.PlayOnce(SoundManager.UiTableKey.ui_get_gold, 1f);
			OnInit();
			// Finds the gold entry whose Index matches the shop index sent in the request.
			var goldParam = MonoSingleton<GameMgr>.Instance.GameTableData.ShopData.GoldLists.Find(x => x.Index == resShopGoldBuy.req.shopIndex);
			
			UserInfo myInfo = MonoSingleton<GameMgr>.Instance.MyInfo;
			myInfo.SubPrice(goldParam.PriceType, goldParam.Price);
			myInfo.AddGold(goldParam.Gold);
			
			ParticleSystem particleSystem = MonoSingleton<EffectMgr>.Instance.Play(EffectMgr.TableKey.FX_Result_Gold, lbGold.transform.position, false, false);
			Helper.SetLayer(particleSystem.gameObject, (int) eLayer.vfx_ui, true);
			UpdateMoneyInfo(true);
		}
		
		/// <summary>
		/// With rollEffect, MoveToTime animates from the value on display to the MyInfo value;
		/// without it, InitValue sets the value at once. Only gold and diamonds are updated;
		/// lbMoney is set in SetUserInfo.
		/// </summary>
		public void UpdateMoneyInfo(bool rollEffect = false)
		{
			if (rollEffect) {
				lbGold.GetComponent<NumberRollEffect>().MoveToTime(MonoSingleton<GameMgr>.Instance.MyInfo.Gold);
				lbDia.GetComponent<NumberRollEffect>().MoveToTime(MonoSingleton<GameMgr>.Instance.MyInfo.Dia);
			} else {
				lbGold.GetComponent<NumberRollEffect>().InitValue(MonoSingleton<GameMgr>.Instance.MyInfo.Gold);
				lbDia.GetComponent<NumberRollEffect>().InitValue(MonoSingleton<GameMgr>.Instance.MyInfo.Dia);		
			}
		}

		/// <summary>
		/// Can run many times over the dialog's life. Lazily created objects are reused, the labels
		/// are reset without animation, and the badges are recomputed each time.
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();
			
			RenderSettings.fog = true; 

			goBlackPanel.SetActive(false);
			CreateRewardObjects();

			MonoSingleton<UIMgr>.Instance.SetBGType(UIMgr.eBGType.Ground);
			SetUserInfo();
			CheckGuideDot();
			
			// Started by name so that StopCoroutine("CheckUpdateTime") in PlayGame and OnDisableUI
			// can stop it.
			StartCoroutine("CheckUpdateTime");
			
			// IEPlayRewardEndGame has no yield before its yield break, so it runs to completion
			// inside this StartCoroutine call and sets mIsPlayRewardGame before CheckChangeArena
			// runs. That is why the arena notice is skipped when rewards are shown.
			CheckEndGameReward();
			CheckChangeArena();
			
			uiRepeatMission.OnInit();		
			
			ActivePawn(true);
			MonoSingleton<LobbyScene>.Instance.RefreshPawn(UpdatePawn);
			// Moves the repeat-mission widget onto the front UI panel; ResetWidget_MissionGoal
			// reverses this when the lobby is disabled.
			Helper.ChangePanel(MonoSingleton<UIMgr>.Instance.UIFrontPanel, uiRepeatMission.gameObject);
			
			// While a box-open or reward-open dialog is current, the movable widgets stay where
			// that dialog put them.
			if(MonoSingleton<UIMgr>.Instance.GetCurrentUI<UIBoxOpen>() == null && MonoSingleton<UIMgr>.Instance.GetCurrentUI<UIRewardOpen>() == null){
				ResetWidget();
			}
		}
		
		/// <summary>
		/// Lets the player tap a lobby pawn to play its selection animation, unless the pointer is
		/// over NGUI.
		/// </summary>
		private void Update()
		{
			bool isOverUI = false;
			// In the Windows and macOS editor or player, NGUI's hover state is used. On other
			// platforms the first touch is raycast against the UI instead, and with no touch
			// isOverUI stays false.
			if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer
				|| Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
				isOverUI = UICamera.isOverUI;
			else if (Input.touchCount > 0)
				isOverUI = UICamera.Raycast(Input.GetTouch(0).position);
			
			if(isOverUI)
				return;

			if( Input.GetMouseButtonDown(0) )
			{
				Ray ray = MonoSingleton<LobbyScene>.Instance.MapData.lobbyMapCamera.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				// The layer mask 1 << obj_pawn makes the ray hit only pawn colliders, across
				// unlimited distance from the lobby map camera.
				if(Physics.Raycast(ray, out hit, float.PositiveInfinity, 1<<(int)eLayer.obj_pawn))
				{
					Pawn pawn = hit.transform.GetComponent<Pawn>();
					if(pawn != null)
						pawn.PlayLobbySelectAnim();
				}
			}
		}

		/// <summary>
		/// Creates three kinds of display objects the first time it runs: five cards, one end-game
		/// reward box and three mission-goal icons. Each is parented under UIFrontRoot with an
		/// identity local transform and that root's layer. Every call rescales and hides the cards.
		/// </summary>
		private void CreateRewardObjects()
		{
			if(lUICard == null)
			{
				lUICard = new UICardItem[5];
				for(int i=0; i<lUICard.Length; ++i)
				{
					GameObject go = MonoSingleton<ResourceMgr>.Instance.Instantiate(PrefabTable.PrefabKey.UI_Scene_Lobby_UIItems_UICardItem);
					lUICard[i] = go.GetComponent<UICardItem>();
					lUICard[i].ResetOffset();
					lUICard[i].EnableCollider(false);

					// Removes each UIPlayAnimation from the card copy so it only displays and does
					// not animate on interaction.
					UIPlayAnimation[] lAni = go.GetComponentsInChildren<UIPlayAnimation>();
					for(int j=0; j<lAni.Length; j++){
						UnityEngine.Object.Destroy(lAni[j]);
					}
					
					Transform t = go.transform;
					t.parent = MonoSingleton<UIMgr>.Instance.UIFrontRoot.transform;
					t.localPosition = Vector3.zero;
					t.localRotation = Quaternion.identity;
					t.localScale = Vector3.one;
					go.layer = MonoSingleton<UIMgr>.Instance.UIFrontRoot.layer;
					// Gives earlier cards the higher draw depth: with five cards, index 0 adds 50
					// to every widget's depth and index 4 adds 10, so card 0 draws above card 4.
					int depth = (lUICard.Length - i) * 10;
					foreach(UIWidget widget in lUICard[i].GetComponentsInChildren<UIWidget>())
					{
						widget.depth += depth;
					}
				}
			}
			
			for(int i=0; i<lUICard.Length; ++i)
			{
				lUICard[i].SetScale(cardScale);
				lUICard[i].gameObject.SetActive(false);
			}
			
			// The reward box and mission icons are only created and hidden here; other code
			// positions and shows them.
			if(goEndGameRewardBox == null)
			{
				goEndGameRewardBox = MonoSingleton<ResourceMgr>.Instance.Instantiate(PrefabTable.PrefabKey.UI_Scene_Lobby_UIItems_EndGameRewardBox);
				
				Transform t = goEndGameRewardBox.transform;
				t.parent = MonoSingleton<UIMgr>.Instance.UIFrontRoot.transform;
				t.localPosition = Vector3.zero;
				t.localRotation = Quaternion.identity;
				t.localScale = Vector3.one;
				goEndGameRewardBox.layer = MonoSingleton<UIMgr>.Instance.UIFrontRoot.layer;
				goEndGameRewardBox.SetActive(false);
			}
			
			if(lGoMissionGoalIcon == null)
			{
				lGoMissionGoalIcon = new GameObject[3];
				for(int i=0; i<lGoMissionGoalIcon.Length; ++i)
				{
					lGoMissionGoalIcon[i] = MonoSingleton<ResourceMgr>.Instance.Instantiate(PrefabTable.PrefabKey.UI_Scene_Lobby_UIItems_MissionGoalIcon);
					
					Transform t = lGoMissionGoalIcon[i].transform;
					t.parent = MonoSingleton<UIMgr>.Instance.UIFrontRoot.transform;
					t.localPosition = Vector3.zero;
					t.localRotation = Quaternion.identity;
					t.localScale = Vector3.one;
					lGoMissionGoalIcon[i].layer = MonoSingleton<UIMgr>.Instance.UIFrontRoot.layer;
					lGoMissionGoalIcon[i].SetActive(false);
				}
			}
		}
		
		/// <summary>
		/// Returns all four movable widgets to the parents recorded in Awake.
		/// </summary>
		public void ResetWidget()
		{
			ResetWidget_Gold();
			ResetWidget_Dia();
			ResetWidget_TeamMgr();
			ResetWidget_BoxMgr();
		}
		
		public void ResetWidget_Gold()
		{
			// ChangePanel runs only when the widget has been moved away from its recorded parent.
			if(goGold.transform.parent != transGold)
			{
				Helper.ChangePanel(gameObject.GetComponent<UIPanel>(), transGold, goGold);
			}
		}
		
		public void ResetWidget_Dia()
		{
			if(goDia.transform.parent != transDia)
			{
				Helper.ChangePanel(gameObject.GetComponent<UIPanel>(), transDia, goDia);
			}
		}

		public void ResetWidget_TeamMgr()
		{
			if(goTeamMgr.transform.parent != transTeamMgr)
			{
				Helper.ChangePanel(gameObject.GetComponent<UIPanel>(), transTeamMgr, goTeamMgr);
			}
		}
		
		public void ResetWidget_BoxMgr()
		{
			if(goBoxMgr.transform.parent != transBoxMgr)
			{
				Helper.ChangePanel(gameObject.GetComponent<UIPanel>(), transBoxMgr, goBoxMgr);
			}
		}
		
		/// <summary>
		/// Callback passed to LobbyScene.RefreshPawn in OnInit. It sets the card camera's
		/// orthographic size to 1.7, places each existing pawn on its map foothold and turns it 180
		/// degrees about Y.
		/// </summary>
		private void UpdatePawn()
		{
			MonoSingleton<LobbyScene>.Instance.CardInfoCamera.orthographicSize = 1.7f;
			LobbyMapData mapData = MonoSingleton<LobbyScene>.Instance.Map.GetComponent<LobbyMapData>();

			for(int i=0; i<lCharaFoothold.Length; ++i)
			{
				// A slot that the pawn load left empty (no table entry) has no pawn to place.
				if(MonoSingleton<LobbyScene>.Instance.lPawn[i] == null)
					continue;
				MonoSingleton<LobbyScene>.Instance.lPawn[i].transform.position = mapData.lFootholdPos[i].transform.position;
				MonoSingleton<LobbyScene>.Instance.lPawn[i].transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
				// Uses the lobby's own active state, so a refresh that finishes while the lobby is
				// inactive leaves the pawns hidden.
				MonoSingleton<LobbyScene>.Instance.lPawn[i].Active(gameObject.activeSelf, true);
			}
		}
		
		/// <summary>
		/// The GameMgr flag is cleared before the coroutine starts, so the nested OnInit inside
		/// IEPlayRewardEndGame does not start it again.
		/// </summary>
		private void CheckEndGameReward()
		{
			if(MonoSingleton<GameMgr>.Instance.isEndGameReward == true)
			{
				MonoSingleton<GameMgr>.Instance.isEndGameReward = false;
				StartCoroutine(IEPlayRewardEndGame());
			}
		}
		
		/// <summary>
		/// Compares the stored ChannelNotice with the current Channel and, if they differ, prepares
		/// a message and asks the lobby server to record the new channel. For example,
		/// ChannelNotice 3 and Channel 5 give 5 - 3 = 2 &gt; 0, so the up suffix is added; any drop
		/// or negative difference gives the down suffix.
		/// </summary>
		private void CheckChangeArena()
		{
			if(MonoSingleton<GameMgr>.Instance.isEndGameReward == true || mIsPlayRewardGame == true)
				return;
			
			bool modifyAreaName = false;
			int pastChannel = MonoSingleton<GameMgr>.Instance.MyInfo.ChannelNotice;
            if (pastChannel != MonoSingleton<GameMgr>.Instance.MyInfo.Channel)
                modifyAreaName = true;
			
			if(modifyAreaName == false)
				return;
			
			arenaModMsg = string.Format(NJGLocalization.Get("ui_arena"), MonoSingleton<GameMgr>.Instance.MyInfo.Channel);
			if((MonoSingleton<GameMgr>.Instance.MyInfo.Channel-pastChannel) > 0)
				arenaModMsg = arenaModMsg + " " + NJGLocalization.Get("ui_arena_up") + "!";
			else
				arenaModMsg = arenaModMsg + " " + NJGLocalization.Get("ui_arena_down") + "!";
			
			// The channel is sent as an sbyte, so it must lie in -128..127.
			MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserChannelNotice( (sbyte)MonoSingleton<GameMgr>.Instance.MyInfo.Channel );
		}
		
		/// <summary>
		/// Subscribed to EventEnum.OnUserChannelNotice. It opens the arena dialog, shows the
		/// message CheckChangeArena built, then clears it.
		/// </summary>
		public void OnUserChannelNotice()
		{
			OnBtnArena();
			MonoSingleton<UIMgr>.Instance.ShowPopupMessage(arenaModMsg);
			arenaModMsg = string.Empty;
		}
		
		/// <summary>
		/// Does nothing while GameMgr has no MyInfo. Otherwise it sets the gold and diamond labels
		/// (rolled or instant), refreshes uiUserInfo, formats the money label and configures the
		/// QQHall widgets for the current platform.
		/// </summary>
		public void SetUserInfo(bool rollEffect = false)
		{
			UserInfo user = MonoSingleton<GameMgr>.Instance.MyInfo;
			if(user == null)
				return;
			
			if (rollEffect) {
				lbGold.GetComponent<NumberRollEffect>().MoveToTime(MonoSingleton<GameMgr>.Instance.MyInfo.Gold);
				lbDia.GetComponent<NumberRollEffect>().MoveToTime(MonoSingleton<GameMgr>.Instance.MyInfo.Dia);
			} else {
				lbGold.GetComponent<NumberRollEffect>().InitValue(MonoSingleton<GameMgr>.Instance.MyInfo.Gold);
				lbDia.GetComponent<NumberRollEffect>().InitValue(MonoSingleton<GameMgr>.Instance.MyInfo.Dia);		
			}
				
				
			uiUserInfo.UpdateInfo();

			int count = Constants.MAX_PAWN_COUNT;
			UserInfo.sCharacterInfo characterInfo = null;
			CharacterTable.Base.Param characterParam = null;
			UICardItemData cardData = null;
			for(int i=0; i<count; ++i){
				characterInfo = MonoSingleton<GameMgr>.Instance.MyInfo.GetPawnInfoBySlot(i);
				if(characterInfo != null){
					characterParam = MonoSingleton<GameMgr>.Instance.GameTableData.GetCharacter(characterInfo.ID);
					cardData = new UICardItemData(characterParam, GoodsType.Character, UICardItemData.eState.Use);
				}
			}
			// The n0 format gives thousands grouping with no decimals; 1234567 shows as 1,234,567
			// in an English culture.
			lbMoney.text = Helper.Bold(user.Money.ToString("n0"));

			bluevipIcon.spriteName = MonoSingleton<GameMgr>.Instance.MyInfo.QQHallNewRedeemed ? "bluevip_entrance_2" : "bluevip_entrance_1";
			// Hover handlers are assigned rather than added, so repeated OnInit calls leave
			// exactly one handler on each button.
			UIEventListener.Get(bluevipButton).onHover = OnBtnBlueVipHover;
			bluevipRoot.gameObject.SetActive(MonoSingleton<GameMgr>.Instance.Platform == EChannel.QQHALL);
			qqhallRoot.gameObject.SetActive(MonoSingleton<GameMgr>.Instance.Platform == EChannel.QQHALL);
			qqcommunicationButton.gameObject.SetActive(MonoSingleton<GameMgr>.Instance.Platform == EChannel.QQHALL);
			UIEventListener.Get(qqcommunicationButton).onHover = OnBtnQQCommunicationHover;
		}
		
		/// <summary>
		/// Covers the shop, team, achievement and post badges; the box badge is refreshed by the
		/// CheckUpdateTime coroutine instead.
		/// </summary>
		public void CheckGuideDot()
		{
			CheckGuideDot_Shop();
			CheckGuideDot_Team();
			CheckGuideDot_Achievement();
			CheckGuideDot_Post();
		}
		

		
		/// <summary>
		/// Updates the box badge at once, then waits out the rest of the current clock second so
		/// later checks fall near whole-second boundaries. At 250 ms past the second it waits 750 /
		/// 1000 = 0.75 s. WaitForSeconds uses scaled time, so the interval stretches if
		/// Time.timeScale changes.
		/// </summary>
		private IEnumerator CheckUpdateTime()
		{
			CheckGuideDot_Box();
				
			int millisec = DateTime.Now.Millisecond;
			if(millisec != 0)
			{
				int waitMillisec = (1000-millisec);
				yield return new WaitForSeconds(waitMillisec/1000F);
			}
				
			// One WaitForSeconds instance is reused for every iteration; the loop ends only when
			// the coroutine is stopped by name.
			WaitForSeconds wfs = new WaitForSeconds(1F);
			while(true)
			{
				yield return wfs;
				CheckGuideDot_Box();
			}
		}

		/// <summary>
		/// Checks box slots 0 through 3 the same way, counting openable boxes and boxes marked new.
		/// Any new box shows the new mark in place of a count. For example, slots 0 and 2 openable
		/// with none new shows 2; no box in either state hides the dot.
		/// </summary>
		private void CheckGuideDot_Box()
		{
			int boxOpenableCount = 0;
			int boxIsNewCount = 0;
			int slot = 0;
			UserInfo.sTimeBoxInfo info;
			info = MonoSingleton<GameMgr>.Instance.MyInfo.GetBoxBySlotNum(slot);
			if(info != null)
			{
				if(info.GetState() == UserInfo.sTimeBoxInfo.State.Openable)
					boxOpenableCount++;
				
				if(Helper.IsNewCard(GoodsType.Box, info.boxID, slot))
					boxIsNewCount++;
			}


			slot++;
			info = MonoSingleton<GameMgr>.Instance.MyInfo.GetBoxBySlotNum(slot);
			if(info != null)
			{
				if(info.GetState() == UserInfo.sTimeBoxInfo.State.Openable)
					boxOpenableCount++;
				
				if(Helper.IsNewCard(GoodsType.Box, info.boxID, slot))
					boxIsNewCount++;
			}	


			slot++;
			info = MonoSingleton<GameMgr>.Instance.MyInfo.GetBoxBySlotNum(slot);
			if(info != null)
			{
				if(info.GetState() == UserInfo.sTimeBoxInfo.State.Openable)
					boxOpenableCount++;
				
				if(Helper.IsNewCard(GoodsType.Box, info.boxID, slot))
					boxIsNewCount++;
			}

			slot++;
			info = MonoSingleton<GameMgr>.Instance.MyInfo.GetBoxBySlotNum(slot);
			if(info != null)
			{
				if(info.GetState() == UserInfo.sTimeBoxInfo.State.Openable)
					boxOpenableCount++;
				
				if(Helper.IsNewCard(GoodsType.Box, info.boxID, slot))
					boxIsNewCount++;
			}
			
			if(boxIsNewCount > 0)
			{
				NGUITools.SetActive(gdBox.gameObject, true);
				gdBox.SetNew();
			}
			else if(boxOpenableCount > 0)
			{
				NGUITools.SetActive(gdBox.gameObject, true);
				gdBox.Set(boxOpenableCount);
			}
			else
			{
				NGUITools.SetActive(gdBox.gameObject, false);
			}
		}
		
		/// <summary>
		/// Computes whether the mission-goal box counts as openable: at least 12 hours after
		/// MissionBoxDate and a MissionGoalCount of 20 or more.
		/// </summary>
		private void CheckGuideDot_Score()
		{
			bool bMissionGoalBoxOpenable = false;
			DateTime latestOpenTime = Helper.GetDateTime(MonoSingleton<GameMgr>.Instance.MyInfo.MissionBoxDate);
			if(MonoSingleton<GameMgr>.Instance.MyInfo.Now >= latestOpenTime.AddHours(12))
			{
				int score = MonoSingleton<GameMgr>.Instance.MyInfo.MissionGoalCount;
				if(score >= 20)
					bMissionGoalBoxOpenable = true;
				else
					bMissionGoalBoxOpenable = false;
			}
			else
				bMissionGoalBoxOpenable = false;
			
		}
		
		/// <summary>
		/// Adds up new and actionable items across owned characters, owned dice and stand table
		/// entries. An item counted as new is not checked for upgrades, and any new item shows the
		/// new mark, which overrides the upgrade count.
		/// </summary>
		private void CheckGuideDot_Team()
		{
			int eqCharaNew = 0;
			int upCharaUp = 0;
			//캐릭터
			for(int i=0; i<MonoSingleton<GameMgr>.Instance.MyInfo.listPawnInfo.Count; i++)
			{
				UserInfo.sCharacterInfo charInfo = MonoSingleton<GameMgr>.Instance.MyInfo.listPawnInfo[i];
				
				bool bNew = Helper.IsNewCard(GoodsType.Character, charInfo.ID);
				if(bNew)
				{
					eqCharaNew++;
					continue;
				}
				
				// LackGold counts as well as Upgradable, so the badge also appears when the next
				// level is blocked only by gold.
				UICardItemData.eUpgradeState state = MonoSingleton<GameMgr>.Instance.MyInfo.IsUpgradableChara(charInfo.ID, charInfo.level+1);
				if(state == UICardItemData.eUpgradeState.LackGold || state == UICardItemData.eUpgradeState.Upgradable)
				{
					upCharaUp++;
					continue;
				}
			}
			
			int eqDiceNew = 0;
			int upDiceUp = 0;
			//주사위
			for(int i=0; i<MonoSingleton<GameMgr>.Instance.MyInfo.listDiceInfo.Count; i++)
			{
				UserInfo.sDiceInfo diceInfo = MonoSingleton<GameMgr>.Instance.MyInfo.listDiceInfo[i];
				bool bNew = Helper.IsNewCard(GoodsType.Dice, diceInfo.ID);
				if(bNew)
				{
					eqDiceNew++;
					continue;
				}
				UICardItemData.eUpgradeState state = MonoSingleton<GameMgr>.Instance.MyInfo.IsUpgradableDice(diceInfo.ID, diceInfo.level+1);
				if(state == UICardItemData.eUpgradeState.LackGold || state == UICardItemData.eUpgradeState.Upgradable)
				{
					upDiceUp++;
					continue;
				}
			}

			//말판
			int eqFHNew = 0;
			int upFHUp = 0;
			for(int i=0; i<MonoSingleton<GameMgr>.Instance.GameTableData.StandData.Bases.Count; i++)
			{
				StandTable.Base.Param param = MonoSingleton<GameMgr>.Instance.GameTableData.StandData.Bases[i];
				
				// Stands the user already owns are skipped; only unowned table entries can be new
				// or producible.
				if(MonoSingleton<GameMgr>.Instance.MyInfo.ContainStand(param.Index))
					continue;

				bool bNew = Helper.IsNewCard(GoodsType.Foothold, param.Index);
				if(bNew)
				{
					eqFHNew++;
					continue;
				}

				UICardItemData.eUpgradeState state = MonoSingleton<GameMgr>.Instance.MyInfo.IsProducableFoothold(param);
				if(state == UICardItemData.eUpgradeState.LackGold || state == UICardItemData.eUpgradeState.Upgradable)
				{
					upFHUp++;
					continue;
				}
			}

			int newCount = eqCharaNew + eqDiceNew + eqFHNew;
			int upCount  = upCharaUp + upDiceUp + upFHUp;			
			
			if(newCount > 0)
			{
				NGUITools.SetActive(gdTeam.gameObject, true);
				gdTeam.SetNew();
			}
			else if(upCount > 0)
			{
				NGUITools.SetActive(gdTeam.gameObject, true);
				gdTeam.Set(upCount);
			}
			else
			{
				NGUITools.SetActive(gdTeam.gameObject, false);
			}
		}
		
		/// <summary>
		/// Derives the free box count from hours since FreeBoxDate: 8 or more gives 2, 4 or more
		/// gives 1, otherwise 0. For example, 5.5 hours after the last open gives 1.
		/// </summary>
		private void CheckGuideDot_Shop()
		{
			int freeBoxCount;
			DateTime latestOpenTime = Helper.GetDateTime(MonoSingleton<GameMgr>.Instance.MyInfo.FreeBoxDate);
			if(MonoSingleton<GameMgr>.Instance.MyInfo.Now >= latestOpenTime.AddHours(8))
				freeBoxCount = 2;
			else if(MonoSingleton<GameMgr>.Instance.MyInfo.Now >= latestOpenTime.AddHours(4))
				freeBoxCount = 1;
			else
				freeBoxCount = 0;
			
			if(freeBoxCount > 0)
			{
				NGUITools.SetActive(gdShop.gameObject, true);
				gdShop.Set(freeBoxCount);
			}
			else
			{
				NGUITools.SetActive(gdShop.gameObject, false);
			}
		}

		/// <summary>
		/// Each group's Update runs before IsAchieve is read, so the badge reflects refreshed
		/// state.
		/// </summary>
		private void CheckGuideDot_Achievement()
		{			
			int achieveCount = 0;
			List<GameData.AchievementGroup> achievements = MonoSingleton<GameMgr>.Instance.MyInfo.listAchiveGroup;
			for(int i=0;i<achievements.Count;++i){
				achievements[i].Update();
				bool canSub = achievements[i].IsAchieve();
				if(canSub)
					++achieveCount;
			}
			
			if(achieveCount > 0)
			{
				NGUITools.SetActive(gdAchieve.gameObject, true);
				gdAchieve.Set(achieveCount);
			}
			else
				NGUITools.SetActive(gdAchieve.gameObject, false);
		}
		
		private void CheckGuideDot_Post()
		{
			int unreadCount = 0;
			for(int i=0; i<MonoSingleton<GameMgr>.Instance.MyInfo.listMailInfo.Count; i++)
			{
				sMailInfo mailInfo = MonoSingleton<GameMgr>.Instance.MyInfo.listMailInfo[i];
				// A mail counts once whether it is readable, has a takable item, or both.
				if(mailInfo.IsReadable() || mailInfo.isTakableItem())
					unreadCount++;
			}
			
			if(unreadCount > 0)
			{
				NGUITools.SetActive(gdPost.gameObject, true);
				gdPost.Set(unreadCount);
			}
			else
			{
				NGUITools.SetActive(gdPost.gameObject, false);
			}
		}
		
		#region Button Event
		/// <summary>
		/// Each handler below pushes its dialog through UIMgr under a fixed name and prefab key,
		/// then calls SetShow with the tab or mode to open.
		/// </summary>
		public void OnBtnNext(){
			uiGameStartMgr = MonoSingleton<UIMgr>.Instance.PushUI<UIGameStartMgr>("uiGameStartMgr", 
				PrefabTable.PrefabKey.UI_Scene_WaitRoom_UIGameStartMgr);
			uiGameStartMgr.SetShow();
		}
		
		/// <summary>
		/// Leaves the lobby by switching to the Login scene.
		/// </summary>
		public void OnBtnPrev(){
			MonoSingleton<UIMgr>.Instance.ChangeScene("Login", "Login", "Prefab/UI/Scene/Login/UILogin.prefab");
		}
		
		public void OnBtnEventDlgOpen(){
			uiLobbyEvent = MonoSingleton<UIMgr>.Instance.PushUI<UILobbyEvent>("UILobbyEvent", 
				PrefabTable.PrefabKey.UI_Scene_Lobby_UILobbyEvent);
			uiLobbyEvent.SetShow(UILobbyEvent.EventState.Login);
		}
		
		/// <summary>
		/// Opens the team manager on its character tab, the same as OnBtnuiCharMgrDlgOpen; the two
		/// handlers that follow open it on the dice and foothold tabs.
		/// </summary>
		public void OnBtnuiTeamMgrDlgOpen(){
			uiTeamMgr = MonoSingleton<UIMgr>.Instance.PushUI<UITeamMgr>("UITeamMgr", 
				PrefabTable.PrefabKey.UI_Scene_Lobby_UITeamMgr);
			uiTeamMgr.SetShow(GoodsType.Character);
		}

		public void OnBtnuiCharMgrDlgOpen(){
			uiTeamMgr = MonoSingleton<UIMgr>.Instance.PushUI<UITeamMgr>("UITeamMgr", 
				PrefabTable.PrefabKey.UI_Scene_Lobby_UITeamMgr);
			uiTeamMgr.SetShow(GoodsType.Character);
		}
		
		public void OnBtnuiDiceMgrDlgOpen(){
			uiTeamMgr = MonoSingleton<UIMgr>.Instance.PushUI<UITeamMgr>("UITeamMgr", 
				PrefabTable.PrefabKey.UI_Scene_Lobby_UITeamMgr);
			uiTeamMgr.SetShow(GoodsType.Dice);
		}
		
		public void OnBtnuiFootholdMgrDlgOpen(){
			uiTeamMgr = MonoSingleton<UIMgr>.Instance.PushUI<UITeamMgr>("UITeamMgr", 
				PrefabTable.PrefabKey.UI_Scene_Lobby_UITeamMgr);
			uiTeamMgr.SetShow(GoodsType.Foothold);
		}
		
		public void OnBtnPost()
		{
			uiPostMgr = MonoSingleton<UIMgr>.Instance.PushUI<UIPostMgr>("UIPostMgr", 
				PrefabTable.PrefabKey.UI_Scene_Lobby_UIPostMgr);
			uiPostMgr.SetShow();
		}

		public void OnBtnUIShopMgrDlgOpen()
		{
			uiShopMgr = MonoSingleton<UIMgr>.Instance.PushUI<UIShopMgr>("UIShopMgr", 
				PrefabTable.PrefabKey.UI_Scene_Lobby_UIShopMgr);
			uiShopMgr.SetShow(ShopType.Box);
		}

		public void OnBtnUIRankMgrDlgOpen()
		{
			uiRankMgr = MonoSingleton<UIMgr>.Instance.PushUI<UIRankMgr>("UIRankeMgr", 
				PrefabTable.PrefabKey.UI_Scene_Lobby_UIRankMgr);
			uiRankMgr.SetShow();			
		}

		public void OnBtnUIOptionMgrDlgOpen()
		{
			uiOptionMgr = MonoSingleton<UIMgr>.Instance.PushUI<UIOptionMgr>("UIOptionMgr",
				PrefabTable.PrefabKey.UI_Scene_Lobby_UIOptionMgr);
			uiOptionMgr.SetShow();
		}

		public void OnBtnUIDiaShopMgrDlgOpen()
		{
			uiShopMgr = MonoSingleton<UIMgr>.Instance.PushUI<UIShopMgr>("UIShopMgr", 
				PrefabTable.PrefabKey.UI_Scene_Lobby_UIShopMgr);
			uiShopMgr.SetShow(ShopType.Dia);
		}
		
		/// <summary>
		/// Shows a localized popup instead of opening a dialog; OnBtnEvent, OnBtnFriend and
		/// OnBtnGuild do the same.
		/// </summary>
		public void OnBtnUIMissionMgrDlgOpen()
		{
			MonoSingleton<UIMgr>.Instance.ShowPopupMessage(NJGLocalization.GetBold("ui_message_ontheanvil"));
		}

		public void OnBtnPurchaseGold()
		{
			uiShopMgr = MonoSingleton<UIMgr>.Instance.PushUI<UIShopMgr>("UIShopMgr", 
				PrefabTable.PrefabKey.UI_Scene_Lobby_UIShopMgr);
			uiShopMgr.SetShow(ShopType.Gold);
		}
		
		public void OnBtnUserinfo(){
			UILobbyUserInfo ui = MonoSingleton<UIMgr>.Instance.PushUI<UILobbyUserInfo>("UILobbyUserInfo", 
				PrefabTable.PrefabKey.UI_Scene_Lobby_UILobbyUserInfo);
			ui.SetShow(null);
		}

		public void OnBtnEvent()
		{
			MonoSingleton<UIMgr>.Instance.ShowPopupMessage(NJGLocalization.GetBold("ui_message_ontheanvil"));
		}


		
		public void OnBtnReplay()
		{
			MonoSingleton<LocalRePlay>.Instance.Replay();
		}

		/// <summary>
		/// Also hides the blue VIP hover tips that OnBtnBlueVipHover may have left visible.
		/// </summary>
		public void OnBtnBlueVip()
		{
			uiBlueVipMgr = MonoSingleton<UIMgr>.Instance.PushUI<UIBlueVipMgr>("UIBlueVipMgr",
			                                                                  PrefabTable.PrefabKey.UI_Scene_Lobby_UIBlueVipMgr);
			uiBlueVipMgr.SetShow();
			bluevipTips.gameObject.SetActive(false);
		}

		public void OnBtnQQHall()
		{
			uiQQHallMgr = MonoSingleton<UIMgr>.Instance.PushUI<UIQQHallMgr>("UIQQHallMgr",
			                                                                  PrefabTable.PrefabKey.UI_Scene_Lobby_UIQQHallMgr);
			uiQQHallMgr.SetShow();		
		}

		public void OnBtnFriend()
		{
			MonoSingleton<UIMgr>.Instance.ShowPopupMessage(NJGLocalization.GetBold("ui_message_ontheanvil"));
		}
		
		public void OnBtnGuild()
		{
			MonoSingleton<UIMgr>.Instance.ShowPopupMessage(NJGLocalization.GetBold("ui_message_ontheanvil"));
		}
		
		public void OnBtnChest()
		{
			uiBoxMgr = MonoSingleton<UIMgr>.Instance.PushUI<UIBoxMgr>("UIBoxMgr", 
				PrefabTable.PrefabKey.UI_Scene_Lobby_UIBoxMgr);
			uiBoxMgr.SetShow();
		}

		public void OnBtnScore()
		{
			UIScoreBox ui = MonoSingleton<UIMgr>.Instance.PushUI<UIScoreBox>("UIScoreBox", 
				PrefabTable.PrefabKey.UI_Scene_Lobby_UIScoreBox);
			ui.SetShow();
		}
		
		public void OnBtnArena()
		{
			uiArenaInfo = MonoSingleton<UIMgr>.Instance.PushUI<UIArenaInfo>("UIArenaInfo", 
				PrefabTable.PrefabKey.UI_Scene_Lobby_UIArenaInfo);
			uiArenaInfo.SetShow();
		}
		
		/// <summary>
		/// In a standAlone configuration only a notice popup is shown. Otherwise the single-play
		/// flag is set before the battle-enter request carries PlayerNum as an sbyte.
		/// </summary>
		public void OnBtnSinglePlay()
		{
			if(MonoSingleton<AppMgr>.Instance.ConfigData.standAlone == true)
			{
				MonoSingleton<UIMgr>.Instance.ShowPopup(UIPopup.eType.OnlyOk, UIPopup.eMsgType.Notice, "로컬 버전으로는 게임 플레이를 하실 수 없습니다.");
				return;
			}
			MonoSingleton<GameMgr>.Instance.IsSinglePlay = true;
			MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqWSBattleEnter(0, (sbyte)MonoSingleton<GameMgr>.Instance.PlayerNum);
		}
		
		/// <summary>
		/// The play path always ends in PlayGame, which applies the standAlone check itself.
		/// </summary>
		public void OnBtnPlay()
		{
			// check
			int addItemCount = 0;
			for(int i=0; i<MonoSingleton<GameMgr>.Instance.MyInfo.listBoxInfo.Count; i++) {
				if(MonoSingleton<GameMgr>.Instance.MyInfo.listBoxInfo[i].boxID > 0)
					addItemCount++;
			}
			
			PlayGame();
		}
		
		/// <summary>
		/// Clears the single-play flag, hides the map and pawns, stops the badge coroutine and
		/// pushes the waiting dialog.
		/// </summary>
		private void PlayGame()
		{
			if(MonoSingleton<AppMgr>.Instance.ConfigData.standAlone == true)
			{
				MonoSingleton<UIMgr>.Instance.ShowPopup(UIPopup.eType.OnlyOk, UIPopup.eMsgType.Notice, "로컬 버전으로는 게임 플레이를 하실 수 없습니다.");
				return;
			}
			
			MonoSingleton<GameMgr>.Instance.IsSinglePlay = false;
			ActivePawn(false);
			StopCoroutine("CheckUpdateTime");
			
			uiWaitingGame = MonoSingleton<UIMgr>.Instance.PushUI<UIWaitingGame>("UIWaitingGame", 
				PrefabTable.PrefabKey.UI_Scene_Lobby_UIWaitingGame);
			uiWaitingGame.SetShow();
		}

		#endregion

		/// <summary>
		/// Builds the reward list from GameMgr's end-game data while taking the listed gold, money
		/// and mission-goal amounts back out of MyInfo. The later OnInit therefore shows the totals
		/// without them. The amounts are cast to int, so each must fit in int.
		/// </summary>
		private IEnumerator IEPlayRewardEndGame()
		{
			mIsPlayRewardGame = true;
			
			sOnEndGame onEndGameRewardData = MonoSingleton<GameMgr>.Instance.endGameRewardData;
			List<UserInfo.sInvenInfo> rewardList = new List<UserInfo.sInvenInfo>();
			
			long goldValue = onEndGameRewardData.battleReward.gold;
			long moneyValue = MonoSingleton<GameMgr>.Instance.endGameChangeMoney;
			int missionGoalValue = MonoSingleton<GameMgr>.Instance.endGameChangeGoal;
			
			if(goldValue > 0) {
				MonoSingleton<GameMgr>.Instance.MyInfo.SubGold(goldValue);
				rewardList.Add(new UserInfo.sInvenInfo((int)eRewardTableIndex.Gold, (int)goldValue));
			}

			if(moneyValue > 0) {
				MonoSingleton<GameMgr>.Instance.MyInfo.SubMoney(moneyValue);
				rewardList.Add(new UserInfo.sInvenInfo((int)eRewardTableIndex.Money, (int)moneyValue));
			}
			
			// Inside the 12-hour window after MissionBoxDate, the mission-goal change is dropped
			// and nothing is subtracted.
			DateTime latestOpenTime = Helper.GetDateTime(MonoSingleton<GameMgr>.Instance.MyInfo.MissionBoxDate);
			if(MonoSingleton<GameMgr>.Instance.MyInfo.Now < latestOpenTime.AddHours(12))
			{
				missionGoalValue = 0;
			}
			
			if(missionGoalValue > 0){
				MonoSingleton<GameMgr>.Instance.MyInfo.MissionGoalCount -= missionGoalValue;
				rewardList.Add(new UserInfo.sInvenInfo((int)eRewardTableIndex.Score, missionGoalValue));
			}
			
			// Reward item slots whose index is 0 are empty and are skipped; the index and quantity
			// arrays are read in parallel up to LimitCount.
			for(int i=0; i<(int)EBattleLimit.LimitCount; ++i){
				if(onEndGameRewardData.battleReward.rewardItemIndexs[i] == 0)
					continue;
				rewardList.Add(new UserInfo.sInvenInfo(onEndGameRewardData.battleReward.rewardItemIndexs[i], onEndGameRewardData.battleReward.rewardItemQtys[i]));
			}
			
			UserInfo.sTimeBoxInfo timeBoxData = null;
			// A time box needs a positive box index and a slot of -1 or higher. Slot -1 gets a new
			// info object carrying that box ID. Any other slot takes the box already in that slot
			// from MyInfo and removes it there.
			if(onEndGameRewardData.battleReward.winTimeBoxIndex > 0
				&& onEndGameRewardData.battleReward.timeBoxSlot >= -1)
			{
				if(onEndGameRewardData.battleReward.timeBoxSlot == -1){
					timeBoxData = new UserInfo.sTimeBoxInfo();
					timeBoxData.boxID = onEndGameRewardData.battleReward.winTimeBoxIndex;
					timeBoxData.slot = onEndGameRewardData.battleReward.timeBoxSlot;
				}
				else{
					timeBoxData = MonoSingleton<GameMgr>.Instance.MyInfo.GetBoxBySlotNum(onEndGameRewardData.battleReward.timeBoxSlot);
					MonoSingleton<GameMgr>.Instance.MyInfo.RemoveBoxBySlotNum(onEndGameRewardData.battleReward.timeBoxSlot);
				}
				rewardList.Add(new UserInfo.sInvenInfo((int)eRewardTableIndex.TimeBox, 1));
			}
			
			// Refreshes the lobby through LobbyScene's UILobby, then covers it with the black
			// panel before pushing UIRewardOpen with the box and the list.
			if(rewardList.Count > 0)
			{
				MonoSingleton<LobbyScene>.Instance.UILobby.OnInit();
				goBlackPanel.SetActive(true);
				
				UIRewardOpen uiRewardEndGameOpen = MonoSingleton<UIMgr>.Instance.PushUI<UIRewardOpen>("UIRewardOpen", PrefabTable.PrefabKey.UI_Scene_Lobby_UIRewardOpen);
				uiRewardEndGameOpen.SetShow(timeBoxData, rewardList);
			}
			else {
				mIsPlayRewardGame = false;
			}
			yield break;
		}
	
		/// <summary>
		/// Reverses the scene state from OnInit: fog off, mission widget back home, flat
		/// background, pawns and map hidden, badge coroutine stopped.
		/// </summary>
		public override void OnDisableUI()
		{
			base.OnDisableUI();
			
			RenderSettings.fog = false; 
			ResetWidget_MissionGoal();
			
			MonoSingleton<UIMgr>.Instance.SetBGType(UIMgr.eBGType.Flat);
			
			ActivePawn(false);
			StopCoroutine("CheckUpdateTime");
		}

		public void ResetWidget_MissionGoal()
		{
			Helper.ChangePanel(gameObject.GetComponent<UIPanel>(), transRightCenter, uiRepeatMission.gameObject);
		}
		
		/// <summary>
		/// Does nothing until LobbyScene has both a map and a pawn array; null pawn slots are
		/// skipped.
		/// </summary>
		public void ActivePawn(bool flag)
		{
			if(MonoSingleton<LobbyScene>.Instance.Map == null)
				return;
			if(MonoSingleton<LobbyScene>.Instance.lPawn == null)
				return;
			
			MonoSingleton<LobbyScene>.Instance.Map.SetActive(flag);
			for(int i=0; i<MonoSingleton<LobbyScene>.Instance.lPawn.Length; ++i)
			{
				if(MonoSingleton<LobbyScene>.Instance.lPawn[i] == null)
					continue;
				
				MonoSingleton<LobbyScene>.Instance.lPawn[i].Active(flag, true);
			}
		}
		
		/// <summary>
		/// Accessors for the widgets and effect anchors held in the inspector fields;
		/// GetMissionGoalPosition returns the mission-goal particle's object.
		/// </summary>
		public GameObject GetGoldWidget()
		{
			return goGold;
		}

		public GameObject GetDiaWidget()
		{
			return goDia;
		}
		
		public GameObject GetTeamWidget()
		{
			return goTeamMgr;
		}
		
		public GameObject GetBoxWidget()
		{
			return goBoxMgr;
		}

		public GameObject GetMissionGoalWidget()
		{
			return goMissionGoal;
		}
		
		public GameObject GetMissionGoalPosition()
		{
			return psMissionGoal.gameObject;
		}

		public GameObject GetMoneyWidget()
		{
			return goArena;
		}
		
		public GameObject GetMoneyPosition()
		{
			return goMoneyIcon;
		}

		
		public void PlayExpParticle()
		{
			psExpIcon.Play();
		}

		public void PlayGoldParticle()
		{
			psGoldIcon.Play();
		}
		
		public void PlayDiaParticle()
		{
			psDiaIcon.Play();
		}
		
		public void PlayMoneyParticle()
		{
			psMoneyIcon.Play();
		}

		public void ShowMoneyHighlight(bool bShow)
		{
			goMoneyIconHighlight.SetActive(bShow);
		}

		public void PlayMissionGoalParticle()
		{
			psMissionGoal.Play();
		}

		#region QQHallMethod
		/// <summary>
		/// Shows or hides the tips to match the hover state, changing the active state only when it
		/// differs.
		/// </summary>
		public void OnBtnBlueVipHover(GameObject go, bool hover)
		{
			if (bluevipTips.gameObject.activeSelf != hover)
			{
				bluevipTips.gameObject.SetActive(hover);
			}
		}

		public void OnBtnQQCommunicationHover(GameObject go, bool hover)
		{
			if (communicationContent.activeSelf != hover)
			{
				communicationContent.SetActive(hover);
			}
		}
		#endregion


		
		#region Tutorial
		/// <summary>
		/// Switches to the Play scene.
		/// </summary>
		public void OnTutorialPlay(int gameIndex)
		{
			MonoSingleton<UIMgr>.Instance.ChangeScene("Play", "Play", "Prefab/UI/Scene/Play/UIPlay.prefab");
		}	
		
		public void SetBoxNew(){
			NGUITools.SetActive(gdBox.gameObject, true);
			gdBox.SetNew();
		}

		/// <summary>
		/// Tutorial decks written to slot 0, then OnInit refreshes pawns and badges. Here -1 marks
		/// an empty character position, and dice and stand are both 1. Each later set fills one
		/// more position: set 1 only position 1 (ID 3), set 2 adds position 2 (9), set 3 adds
		/// position 0 (4), set 4 adds position 3 (7).
		/// </summary>
		public void SetTeamMgrCardSet_1()
		{
			var set = new UserInfo.sDeckInfo();
			set.slot = 0;
			set.characterIDs = new int[4];
			
			set.characterIDs[0] = -1;
			set.characterIDs[1] = 3;
			set.characterIDs[2] = -1;
			set.characterIDs[3] = -1;
			set.diceID = 1;
			set.standID = 1;

			MonoSingleton<GameMgr>.Instance.MyInfo.SetDeckInfo(0, set);
			OnInit();
		}

		public void SetTeamMgrCardSet_2(bool bEffect = false)
		{
			var set = new UserInfo.sDeckInfo();
			set.slot = 0;
			set.characterIDs = new int[4];
			
			set.characterIDs[0] = -1;
			set.characterIDs[1] = 3;
			set.characterIDs[2] = 9;
			set.characterIDs[3] = -1;
			set.diceID = 1;
			set.standID = 1;

			MonoSingleton<GameMgr>.Instance.MyInfo.SetDeckInfo(0, set);
			OnInit();
		}

		public void SetTeamMgrCardSet_3(bool bEffect = false)
		{
			var set = new UserInfo.sDeckInfo();
			set.slot = 0;
			set.characterIDs = new int[4];
			
			set.characterIDs[0] = 4;
			set.characterIDs[1] = 3;
			set.characterIDs[2] = 9;
			set.characterIDs[3] = -1;
			set.diceID = 1;
			set.standID = 1;

			MonoSingleton<GameMgr>.Instance.MyInfo.SetDeckInfo(0, set);
			OnInit();
		}

		public void SetTeamMgrCardSet_4(bool bEffect = false)
		{	
			var set = new UserInfo.sDeckInfo();
			set.slot = 0;
			set.characterIDs = new int[4];
			
			set.characterIDs[0] = 4;
			set.characterIDs[1] = 3;
			set.characterIDs[2] = 9;
			set.characterIDs[3] = 7;
			set.diceID = 1;
			set.standID = 1;

			MonoSingleton<GameMgr>.Instance.MyInfo.SetDeckInfo(0, set);
			OnInit();
		}

		
		#endregion
	}
}
