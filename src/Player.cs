using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// A player of a match: the four pawns, the dice, the panel, and the turn as the battle server
	/// (or the tutorial) plays it. The local player picks a pawn (its card or the pawn on the
	/// board), then a marked node; a tap that could mean either asks with the move button.
	/// </summary>
	public class Player : MonoBehaviour
	{
		public enum eState
		{
			SelectPawn,
			StartRoll,
			EndRoll,
			None,
		}

		public enum eSelectPawnState
		{
			All,
			Opponent,
		}

		/// <summary>The ways the tutorial shows: the ring, and three shortcuts over the centre.</summary>
		private static readonly int[][] effectPaths =
		{
			new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 0 },
			new int[] { 5, 21, 22, 20, 27, 28, 15 },
			new int[] { 10, 23, 24, 20, 25, 26, 0 },
			new int[] { 5, 21, 22, 20, 25, 26, 0 },
		};

		private const int LayerDisabled = 13;

		private Color color;
		private CharacterTable.Base.Param[] pawnParams = new CharacterTable.Base.Param[Constants.MAX_PAWN_COUNT];
		private readonly Dice[] dices = new Dice[2];
		private readonly List<int> diceValues = new List<int>();
		private readonly List<MovableNode> movables = new List<MovableNode>();
		private readonly List<Pawn> stealthPawns = new List<Pawn>();
		private readonly bool[] keepCards = new bool[3];
		private eState state = eState.None;
		private Pawn targetPawn;
		private List<Pawn> selectTargets;
		private Pawn usingSkillPawn;
		private Carriage attackTarget;
		private int diceCurseTurn;
		private int askChanceCard = -1;
		private bool askBefore;
		/// <summary>The OK to the kept card's ask that the user has not given yet.</summary>
		private CallBack keepAnswer;

		public RoomPlayer Info { get; set; }
		public int Index { get; set; }
		public int Slot { get; set; }
		public int TeamIndex { get; set; }
		public int Score { get; set; }
		public int Ranking { get; private set; }
		public float Mana { get; set; }
		public int RemainNoUseSkill { get; set; }
		public int OneMoreRollCount { get; set; }
		public bool IsMine { get; set; }
		public bool IsAuto { get; set; }
		public bool IsMyTurn { get; set; }
		public bool DiceCurse { get; set; }
		public bool DoubleDice { get; set; }
		public bool LockSelect { get; set; }
		public float EffShortCutDuration { get; set; }
		public Pawn CurrentPawn { get; set; }
		public List<Pawn> ListPawn { get; set; }
		public Pawn AutoSkillTargetPawn { get; set; }
		public int AutoSkillTargetPlayerSlot { get; set; }

		/// <summary>The only pawn that the next target pick takes (the tutorial).</summary>
		public Pawn SetTargetPawn { set { targetPawn = value; } }

		/// <summary>A skill waits for a player to be picked (their panel).</summary>
		public bool IsSelectingPlayer { get; private set; }

		private static bool IsTutorial
		{
			get { return MonoSingleton<GameMgr>.Instance.IsTutorial(); }
		}

		private UIPlay UI
		{
			get { return BasePlayScene.Instance.GetUIPlay(); }
		}

		/// <summary>
		/// Makes the pawns and dice; they are set on the board by Setup, once the map is there.
		/// </summary>
		public void Init(RoomPlayer info, Color color, Transform parent, int index)
		{
			Info = info;
			Index = index;
			Slot = info.slot;
			TeamIndex = info.slot;
			IsMine = info.slot == MonoSingleton<GameMgr>.Instance.MySlot;
			this.color = color;
			name = "Player" + (Slot + 1);
			transform.SetParent(parent, false);
			EffShortCutDuration = 1.5f;
			GameData data = MonoSingleton<GameMgr>.Instance.GameTableData;
			ListPawn = new List<Pawn>();
			for (int i = 0; i < Constants.MAX_PAWN_COUNT; i++)
			{
				pawnParams[i] = data.CharData.FindBase(info.pawnInfos[i].id);
				Pawn pawn = MonoSingleton<ResourceMgr>.Instance.Instantiate<Pawn>(pawnParams[i].Model, true);
				pawn.name = "Pawn" + i;
				pawn.transform.SetParent(transform, false);
				ListPawn.Add(pawn);
			}
			DiceTable.Base.Param dice = data.DiceData.FindBase(info.diceInfo.id) ?? data.DiceData.Bases[0];
			for (int i = 0; i < dices.Length; i++)
			{
				dices[i] = MonoSingleton<ResourceMgr>.Instance.Instantiate<Dice>(dice.Model, true);
				dices[i].transform.SetParent(transform, false);
				dices[i].Active(false);
			}
		}

		public void Setup(GameObject[] dicePos)
		{
			CharacterTable data = MonoSingleton<GameMgr>.Instance.GameTableData.CharData;
			for (int i = 0; i < ListPawn.Count; i++)
			{
				Pawn pawn = ListPawn[i];
				pawn.Setup(this, i, color, pawnParams[i], data.FindStatus(pawnParams[i].Index));
				pawn.SetFoothold(MonoSingleton<ResourceMgr>.Instance.Instantiate<Foothold>("Prefab/Play/Foothold.prefab", true));
				pawn.Active(false);
			}
			for (int i = 0; i < dices.Length; i++)
			{
				dices[i].InitialPos = dicePos[i].transform.position;
				dices[i].Dir = Vector3.forward * 2f;
			}
			GetUIPlayerInfo().SetOwner(this);
			for (int i = 0; i < ListPawn.Count; i++)
				GetUIPlayerInfo().SetEnablePawnBtn(i, IsMine && !IsTutorial);
		}

		/// <summary>
		/// After a step that the battle server waits on: the tutorial goes to its next state,
		/// a match reads the next message.
		/// </summary>
		private void Next()
		{
			if (IsTutorial)
				BasePlayScene.Instance.NextState();
			else
				ServerProxyMgr.Instance.GameServerUnlock();
		}

		private IEnumerator NextLater(float delay)
		{
			yield return new WaitForSeconds(delay);
			Next();
		}

		private IEnumerator UnlockLater(float delay)
		{
			yield return new WaitForSeconds(delay);
			ServerProxyMgr.Instance.GameServerUnlock();
		}

		private void Update()
		{
			if (IsAuto && IsMine && (IsMyTurn || keepAnswer != null))
				AutoPlay();
			if (!IsMine || !Input.GetMouseButtonDown(0) || UICamera.isOverUI)
				return;
			RaycastHit hit;
			if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, ~(1 << LayerDisabled))
				|| hit.transform.gameObject.layer == LayerDisabled)
				return;
			Pawn pawn = hit.transform.GetComponent<Pawn>();
			Node node = hit.transform.GetComponent<Node>();
			if (pawn != null)
				OnTapPawn(pawn);
			else if (node != null && movables.Exists(x => x.Dest == node))
				SelectNode(node);
		}

		/// <summary>
		/// On auto, the step that the turn waits for is played through the taps' calls: OK on a
		/// kept card's ask (in any turn) or a chance card; before the throw, once a skill asked for has played, the skill of the first
		/// card whose advisor gives one, on the target it left (a pick that takes none is let go),
		/// else the roll; the first pawn card with an arrow that has a way, to its first marked node.
		/// </summary>
		private void AutoPlay()
		{
			UIRollTheDicePanel roll = UI.uiRollTheDicePanel;
			if (keepAnswer != null)
			{
				MonoSingleton<UIMgr>.Instance.ClosePopupImmediate();
				keepAnswer();
			}
			else if (UI.uiChanceCardPanel.btnOk.gameObject.activeInHierarchy)
				UI.uiChanceCardPanel.OnBtnOk();
			else if (roll.btnRoll.gameObject.activeInHierarchy && roll.btnRoll.isEnabled && usingSkillPawn == null)
			{
				UIPlayerInfo.UIPawnCard card = Array.Find(GetUIPlayerInfo().lUIPawn, x => x.uiSkill.btnSkillOn.isEnabled && x.Pawn.CheckAutoSkill());
				if (card == null)
				{
					roll.OnBtnRoll();
					return;
				}
				card.uiSkill.OnBtnSkill();
				UI.uiSkillInfo.OnBtnUse();
				Player target = BasePlayScene.Instance.GetPlayerBySlot(AutoSkillTargetPlayerSlot);
				if (state == eState.SelectPawn)
					OnTapPawn(AutoSkillTargetPawn);
				else if (IsSelectingPlayer && target != null)
					target.GetUIPlayerInfo().OnBtnPlayer();
				if (state == eState.SelectPawn || IsSelectingPlayer)
				{
					EndSelect();
					usingSkillPawn = null;
				}
			}
			else
			{
				foreach (UIPlayerInfo.UIPawnCard card in Array.FindAll(GetUIPlayerInfo().lUIPawn, x => x.spArrow.gameObject.activeSelf))
				{
					card.OnBtnPawn();
					if (movables.Count > 0)
					{
						SelectNode(movables[0].Dest);
						return;
					}
				}
			}
		}

		private void OnTapPawn(Pawn pawn)
		{
			if (state == eState.SelectPawn)
			{
				SelectTarget(pawn);
				return;
			}
			Node node = pawn.GetCurNode();
			bool movable = movables.Exists(x => x.Dest == node);
			if (movable && pawn.Owner == this && pawn != CurrentPawn)
				UI.ShowBtnMoveSelect(true, node, pawn);
			else if (movable)
				SelectNode(node);
			else
				SelectPawnInUpdateManual(pawn);
		}

		public IEnumerator StartMove(Carriage carriage)
		{
			carriage.ChangeMainPawn(carriage.OriginMainPawn);
			Pawn pawn = carriage.OriginMainPawn;
			Node dest = Board.Instance.GetNodeById(carriage.NodeId);
			MovableNode way = Board.Instance.GetMovableNodes(pawn, carriage.DiceNumber).Find(x => x.Dest == dest)
				?? new MovableNode(carriage.DiceNumber, pawn.GetCurNode(), dest);
			if (!pawn.IsActive())
			{
				pawn.Active(true);
				ShowUIPawn(pawn.Index, false);
			}
			CameraController.Instance.Follow(pawn.gameObject, pawn);
			pawn.StartMove(way, carriage.NodeId);
			while (pawn.State == Pawn.eState.Moving)
				yield return null;
			CameraController.Instance.ZoomOut();
			Next();
		}

		/// <summary>
		/// The stack reaches the goal: its pawns cheer, leave the board and their cards come back
		/// finished. Returns how long the cheer lasts.
		/// </summary>
		public float CompletePawn(Carriage carriage, bool skipAni)
		{
			Pawn main = carriage.OriginMainPawn;
			main.GetCurNode().DeletePawn(main);
			float length = skipAni ? 0f : main.Win(false);
			foreach (Pawn pawn in carriage.GetPawnIterator())
			{
				pawn.SetState(Pawn.eState.Complete);
				StartCoroutine(pawn.CompletePawnCard(length));
			}
			if (!IsTutorial)
				StartCoroutine(UnlockLater(length + Constants.MOVE_PAWN_CARD_DURATION));
			return length;
		}

		/// <summary>
		/// The attacker strikes; its blow (OnAttack) hits the target, which goes home.
		/// </summary>
		public void StartAttack(Carriage attacker, Carriage target, bool leap)
		{
			attackTarget = target;
			attacker.MainPawn.Attack();
		}

		public void OnAttack(Pawn pawn)
		{
			if (attackTarget == null)
				return;
			Carriage target = attackTarget;
			attackTarget = null;
			target.OriginMainPawn.Hit(() => StartCoroutine(NextLater(0.5f)));
		}

		public void OnUnderAttack(int pawnIndex)
		{
			GetPawn(pawnIndex).OnHit();
		}

		public void StepOnMine(int pawnIndex)
		{
			Pawn pawn = GetPawn(pawnIndex);
			pawn.StepOnMine(false);
			pawn.Hit(null);
			StartCoroutine(UnlockLater(1f));
		}

		public void EndInvincible()
		{
			foreach (Pawn pawn in ListPawn)
				pawn.SetDefenceACS(0);
		}

		/// <summary>
		/// The match as the server had it, on coming back into it.
		/// </summary>
		public void SetInfo(sBattleInfo battleInfo, sBattlePlayer battlePlayer, byte[] completePawn, sbyte[] skillCoolTime)
		{
			Score = battlePlayer.score;
			Mana = battlePlayer.mana;
			SetDiceCurse(battlePlayer.diceCurseRemainTurn);
			RemainNoUseSkill = battlePlayer.noUseSkillRemainTurn;
			for (int i = 0; i < keepCards.Length && battlePlayer.keepCard != null; i++)
				keepCards[i] = battlePlayer.keepCard[i];
			IsMyTurn = battleInfo.currentPlayerSlot == Slot;
			SetUIPawn(completePawn, skillCoolTime);
			GetUIPlayerInfo().UpdatePlayerInfo(true, true);
		}

		public void ResetPlayer()
		{
			ResetAllPawn();
			ResetTurn();
			Score = 0;
			Mana = 0f;
			HideDices();
			GetUIPlayerInfo().SetOwner(this);
		}

		public void ResetTurn()
		{
			IsMyTurn = false;
			state = eState.None;
			diceValues.Clear();
			HideMovableNode();
			HideStatus();
		}

		public void ResetAllPawn()
		{
			foreach (Pawn pawn in ListPawn)
				pawn.ResetPawn();
		}

		public void ResetSkillCoolTime()
		{
			foreach (Pawn pawn in ListPawn)
				pawn.SetSkillCoolTime(0);
			UpdateSkillInfo();
		}

		public void BeginTurn(bool isMyTurn)
		{
			IsMyTurn = isMyTurn;
			foreach (Pawn pawn in ListPawn)
				pawn.CheckSkillCoolTime();
			UpdateSkillInfo();
		}

		public void EndTurn()
		{
			IsMyTurn = false;
			state = eState.None;
			diceValues.Clear();
			HideMovableNode();
			UI.HideDice();
			UI.ShowOneMoreRoll(this, false, false);
			OneMoreRollCount = 0;
			if (RemainNoUseSkill > 0)
				RemainNoUseSkill--;
			SetDiceCurse((sbyte)Mathf.Max(0, diceCurseTurn - 1));
			UpdateSkillInfo();
			ServerProxyMgr.Instance.GameServerUnlock();
		}

		/// <summary>
		/// No pawn can move with the roll.
		/// </summary>
		public void SkipTurn()
		{
			diceValues.Clear();
			HideMovableNode();
			UI.HideDice();
			ServerProxyMgr.Instance.GameServerUnlock();
		}

		public void SetMyTurn(bool isMyTurn)
		{
			IsMyTurn = isMyTurn;
		}

		public void SetState(Player.eState state)
		{
			this.state = state;
		}

		public void SetAuto(bool auto)
		{
			IsAuto = auto;
			if (IsMine)
				UI.ShowAutoMsg(auto);
		}

		public void AutoOff()
		{
			SetAuto(false);
		}

		public void SetRanking(int ranking)
		{
			Ranking = ranking;
			GetUIPlayerInfo().UpdatePlayerInfo(true, false);
		}

		public Pawn GetPawn(int index)
		{
			return index >= 0 && index < ListPawn.Count ? ListPawn[index] : null;
		}

		public sPawnInfo GetPawnInfo(int index)
		{
			return Info.pawnInfos[index];
		}

		public UIPlayerInfo GetUIPlayerInfo()
		{
			return UI.uiPlayersInfo[Index];
		}

		public bool HasKeepCard(int slot)
		{
			return slot < keepCards.Length && keepCards[slot];
		}

		public int GetCompletePawnCount()
		{
			return ListPawn.FindAll(x => x.IsComplete()).Count;
		}

		public List<Pawn> GetWaitingPawn()
		{
			return ListPawn.FindAll(x => !x.IsComplete() && x.CombineState != Pawn.eCombineState.Child && x.IsPrevNodeNull());
		}

		private static bool IsStanding(Pawn pawn)
		{
			return pawn.State != Pawn.eState.Complete && pawn.CombineState != Pawn.eCombineState.Child && !pawn.IsPrevNodeNull() && pawn.IsActive();
		}

		private List<Pawn> PawnsInLine(Pawn pawn, bool mine)
		{
			List<Node> line = Board.Instance.GetLine(pawn.GetCurNodeId());
			List<Pawn> list = new List<Pawn>();
			foreach (Player player in BasePlayScene.Instance.GetAllPlayers())
			{
				if ((player.TeamIndex == TeamIndex) == mine)
					list.AddRange(player.ListPawn.FindAll(x => x != pawn && (x.MyCarriage == null || x.MyCarriage != pawn.MyCarriage) && IsStanding(x) && line.Contains(x.GetCurNode())));
			}
			return list;
		}

		public List<Pawn> GetMyPawnInSameLine(Pawn pawn)
		{
			return PawnsInLine(pawn, true);
		}

		public List<Pawn> GetOpponentPawnInSameLine(Pawn pawn)
		{
			return PawnsInLine(pawn, false);
		}

		/// <summary>
		/// The pawns on the board of every player (All) or of the other teams; hidden ones of the
		/// other teams are not found.
		/// </summary>
		public List<Pawn> FindActivePawns(Player.eSelectPawnState state, Pawn except)
		{
			List<Pawn> list = new List<Pawn>();
			foreach (Player player in BasePlayScene.Instance.GetAllPlayers())
			{
				bool opponent = player.TeamIndex != TeamIndex;
				if (state == eSelectPawnState.All || opponent)
					list.AddRange(player.ListPawn.FindAll(x => x != except && IsStanding(x) && !(opponent && x.Stealth)));
			}
			return list;
		}

		public List<Pawn> FindCombinePawns(Player.eSelectPawnState state)
		{
			return FindActivePawns(state, null).FindAll(x => x.CombineState == Pawn.eCombineState.Parent);
		}

		public List<Pawn> FindStealthPawn(Player.eSelectPawnState state)
		{
			return stealthPawns.FindAll(x => state == eSelectPawnState.All || x.Owner.TeamIndex != TeamIndex);
		}

		/// <summary>
		/// All the pawns (of the team, with team) have finished.
		/// </summary>
		public bool IsArriveLastPawn(bool team)
		{
			List<Player> players = team ? BasePlayScene.Instance.GetMyTeamPlayers(TeamIndex) : new List<Player> { this };
			return players.TrueForAll(x => x.GetCompletePawnCount() == x.ListPawn.Count);
		}

		/// <summary>
		/// The last pawn is home: a moment for it before the match goes on.
		/// </summary>
		public IEnumerator PlayArriveLastPawn()
		{
			yield return new WaitForSeconds(1.5f);
			ServerProxyMgr.Instance.GameServerUnlock();
		}

		public void AddMana(float mana, bool changeEffectPos = false)
		{
			float from = Mana;
			Mana = Mathf.Max(0f, Mana + mana);
			GetUIPlayerInfo().uiPlayerMana.PlayModify(Constants.EFF_Mana_DURATION, from, Mana);
			UpdateSkillInfo();
		}

		public void KeepAddScore(int score)
		{
			Score += score;
			if (CurrentPawn != null)
				CurrentPawn.ShowUIScore(score);
			GetUIPlayerInfo().UpdatePlayerInfo(false, false);
			BasePlayScene.Instance.UpdateRanking();
		}

		public void SetPawnPosition(int pawnIndex, int nodeId)
		{
			GetPawn(pawnIndex).SetPosition(nodeId);
			ShowUIPawn(pawnIndex, false);
		}

		public void SetAllPawnTransparent(bool transparent, Pawn exceptPawn)
		{
			foreach (Pawn pawn in ListPawn)
			{
				if (pawn != exceptPawn)
					pawn.SetTransparent(transparent);
			}
		}

		/// <summary>
		/// The cards as the match stands: the finished pawns (1 each) and the skills' cool times.
		/// </summary>
		public void SetUIPawn(byte[] completePawn, sbyte[] skillCoolTime)
		{
			for (int i = 0; i < completePawn.Length && i < ListPawn.Count; i++)
			{
				GetUIPlayerInfo().lUIPawn[i].gameObject.SetActive(true);
				GetUIPlayerInfo().lUIPawn[i].uiSkill.Active(true);
				if (completePawn[i] != 0)
				{
					ListPawn[i].SetState(Pawn.eState.Complete);
					ListPawn[i].Active(false);
					GetUIPlayerInfo().lUIPawn[i].spComplete.gameObject.SetActive(true);
				}
				ListPawn[i].SetSkillCoolTime(skillCoolTime[i]);
			}
			UpdateSkillInfo();
		}

		/// <summary>
		/// The pawn's card flies back to its place from the pawn's place on the board.
		/// </summary>
		public void SetUIPawnCardPosition(Pawn pawn, Vector3 pos, bool complete, bool intro = false)
		{
			UIPlayerInfo.UIPawnCard card = GetUIPlayerInfo().lUIPawn[pawn.Index];
			card.gameObject.SetActive(true);
			card.ShowPawn(true);
			card.spComplete.gameObject.SetActive(complete || pawn.IsComplete());
			card.FlyFrom(Helper.GetUIPosFrom3DPos(pos));
		}

		public void ShowUIPawn(int index, bool show)
		{
			GetUIPlayerInfo().lUIPawn[index].ShowPawn(show);
		}

		/// <summary>
		/// The dice are thrown and land on the values; a double gives one more roll.
		/// </summary>
		public void ShowDices(int[] diceNumber, int[] chanceCardIds)
		{
			diceValues.Clear();
			diceValues.AddRange(diceNumber);
			state = eState.StartRoll;
			StartCoroutine(RollDices(diceNumber, chanceCardIds));
		}

		private IEnumerator RollDices(int[] values, int[] chanceCardIds)
		{
			for (int i = 0; i < dices.Length; i++)
			{
				dices[i].InitPos(this, i, values[i]);
				dices[i].StartRoll();
			}
			while (!Array.TrueForAll(dices, x => x.End))
				yield return null;
			state = eState.EndRoll;
			ShowDiceValues();
			if (chanceCardIds != null && chanceCardIds[(int)eChanceCard.DicePlus] != -1)
				UI.ShowPreviewChanceCard(chanceCardIds[(int)eChanceCard.DicePlus]);
			if (DoubleDice)
			{
				OneMoreRollCount++;
				yield return new WaitForSeconds(UI.ShowOneMoreRoll(this, true, false));
			}
			Next();
		}

		private void ShowDiceValues()
		{
			if (diceValues.Count == 0)
			{
				UI.HideDice();
				return;
			}
			UI.ShowDice(this, diceValues.ConvertAll(x => (Dice.eDiceValue)x).ToArray());
		}

		public void HideDices()
		{
			foreach (Dice dice in dices)
				dice.Active(false);
		}

		public void ShowChanceCard(int chanceCardID)
		{
			ChanceCardTable.Base.Param data = MonoSingleton<GameMgr>.Instance.GameTableData.ChanceCardData.FindBase(chanceCardID);
			UI.ShowChanceCard(this, new ChanceCardTable.Base.Param[] { data }, IsMine);
			ServerProxyMgr.Instance.GameServerUnlock();
		}

		public void HideChanceCard()
		{
			UI.HideChanceCard();
		}

		public void ActionBeforeChanceCard(int chanceCardID)
		{
			AskChanceCard(true, chanceCardID);
		}

		public void ActionAfterMoveChanceCard(int chanceCardID)
		{
			AskChanceCard(false, chanceCardID);
		}

		/// <summary>
		/// The local player is shown the card to use (UseChanceCard); the others only see that a
		/// card is being used.
		/// </summary>
		private void AskChanceCard(bool before, int chanceCardID)
		{
			if (!IsMine)
			{
				ShowStatus(NJGLocalization.Get("ui_player_status_chance_card"));
				ServerProxyMgr.Instance.GameServerUnlock();
				return;
			}
			askBefore = before;
			askChanceCard = chanceCardID;
			ChanceCardTable.Base.Param data = MonoSingleton<GameMgr>.Instance.GameTableData.ChanceCardData.FindBase(chanceCardID);
			UI.ShowChanceCard(this, new ChanceCardTable.Base.Param[] { data }, true);
		}

		/// <summary>
		/// The chance card panel's OK: the card asked for is used, on the current pawn.
		/// </summary>
		public void UseChanceCard()
		{
			UI.HideChanceCard();
			if (askChanceCard == -1)
				return;
			int id = askChanceCard;
			askChanceCard = -1;
			sbyte carriage = (sbyte)(CurrentPawn != null && CurrentPawn.MyCarriage != null ? CurrentPawn.MyCarriage.Index : -1);
			ServerProxyMgr.Instance.GameServerProxy.ReqUseChanceCard(askBefore, id, -1, -1, -1, carriage, true);
		}

		public void AskUseKeepBuf(int keepBufSlot, int askUseKeepBufIndex)
		{
			keepAnswer = () =>
			{
				keepAnswer = null;
				ServerProxyMgr.Instance.GameServerProxy.ReqUseKeepCard((sbyte)keepBufSlot, askUseKeepBufIndex);
			};
			MonoSingleton<UIMgr>.Instance.ShowPopup(UIPopup.eType.OnlyOk, UIPopup.eMsgType.Default, NJGLocalization.Get("ui_ask_use_keep_card"), keepAnswer);
		}

		public void UIShowKeepCard(sbyte keepBufSlot, bool keepBuf)
		{
			keepCards[keepBufSlot] = keepBuf;
			GetUIPlayerInfo().UpdatePlayerInfo(false, false);
		}

		public void UIShowBigWin()
		{
			ShowStatus(NJGLocalization.Get("ui_player_status_bigwin"));
		}

		public void ShowStatus(string msg)
		{
			GetUIPlayerInfo().ShowStatus(msg);
		}

		public void HideStatus()
		{
			GetUIPlayerInfo().HideStatus();
		}

		public void ShowSpeech(string msg)
		{
			GetUIPlayerInfo().ShowSpeech(NJGLocalization.Get(msg));
		}

		/// <summary>
		/// The beginner's hint of what to do now.
		/// </summary>
		public void ShowGuideMsg()
		{
			UI.SetGuideMsg(NJGLocalization.Get(UI.IsActiveUIRollTheDice() ? "ui_guide_roll" : "ui_guide_move"));
		}

		public void ShowFingerGuide()
		{
			Pawn pawn = ListPawn.Find(x => !x.IsNoMovement(false));
			if (UI.IsActiveUIRollTheDice())
				UI.ShowFinger(UI.GetRollTheDicePos());
			else if (pawn != null)
				UI.ShowFinger(UI.GetPawnCardPos(Index, pawn.Index));
		}

		public void ShowUIRollTheDice(bool show)
		{
			if (!show)
			{
				UI.HideUIRollTheDice();
				return;
			}
			state = eState.None;
			Pawn curser = DiceCurse ? ListPawn.Find(x => x.ParamSkill != null && x.ParamSkill.SkillType == (int)eSkillType.DiceCurse) : null;
			UI.ShowUIRollTheDice(this, diceCurseTurn, curser != null ? curser.skillIconName : string.Empty);
		}

		/// <summary>
		/// The roll button: the throw goes to the battle server (or on in the tutorial).
		/// </summary>
		public void RollTheDice(int luckyNumber)
		{
			if (!IsMyTurn || state == eState.StartRoll)
				return;
			state = eState.StartRoll;
			UI.EnableRollTheDice(false);
			if (IsTutorial)
				BasePlayScene.Instance.NextState();
			else
				ServerProxyMgr.Instance.GameServerProxy.ReqDiceNumber(luckyNumber);
		}

		/// <summary>
		/// Another player chooses a move.
		/// </summary>
		public void ShowMovableNode(bool show)
		{
			if (show)
				GetUIPlayerInfo().ShowArrow();
			else
				GetUIPlayerInfo().ShowAllArrow(false);
		}

		public void HideMovableNode()
		{
			foreach (MovableNode way in movables)
				way.Dest.ShowMark(false, color, false, 0);
			movables.Clear();
			GetUIPlayerInfo().ShowAllArrow(false);
			if (IsMine)
				UI.ShowBtnMoveSelect(false, null, null);
		}

		public void ShowEffectPath(int index, Navigator navi)
		{
			HideEffShortcut();
			int[] path = effectPaths[index];
			for (int i = 0; i < path.Length; i++)
			{
				Node node = Board.Instance.GetNodeById(path[i]);
				node.ShowMark(true, color, false, 0);
				Transform marker = navi.transform.Find("marker" + i);
				if (marker != null)
				{
					marker.position = node.transform.position;
					marker.gameObject.SetActive(true);
				}
			}
		}

		public void HideEffShortcut()
		{
			foreach (int[] path in effectPaths)
			{
				foreach (int id in path)
					Board.Instance.GetNodeById(id).ShowMark(false, color, false, 0);
			}
		}

		public void StopEffSelect()
		{
			foreach (Pawn pawn in ListPawn)
			{
				pawn.HideEffTarget();
				pawn.StopEffWaitingOnBoard();
			}
		}

		public void ShowSkillInfo(int pawnIndex)
		{
			UI.ShowSkillInfo(this, GetPawn(pawnIndex), true);
		}

		public void UpdateSkillInfo()
		{
			UIPlayerInfo info = GetUIPlayerInfo();
			if (info.Owner == this)
				info.UpdatePlayerInfo(false, false);
		}

		/// <summary>
		/// A skill was asked for: its panels close while the server plays it.
		/// </summary>
		public void UseSkill(int skillType, int costMana)
		{
			UI.HideSkillInfo();
			GetUIPlayerInfo().HideSkill();
		}

		/// <param name="unlock">Whether the message that played the skill is done with.</param>
		public void EndUseSkill(bool unlock = true)
		{
			usingSkillPawn = null;
			if (BasePlayScene.Instance.UsingSkillPlayer == this)
				BasePlayScene.Instance.UsingSkillPlayer = null;
			UI.HideSkillInfo();
			CameraController.Instance.ZoomOut();
			BasePlayScene.Instance.SetAllPawnTransparent(false, null);
			UpdateSkillInfo();
			if (unlock)
				ServerProxyMgr.Instance.GameServerUnlock();
		}

		public void SetUsingSkillPawn(Pawn pawn)
		{
			usingSkillPawn = pawn;
		}

		public void PlayLockSkill(int pawnIndex, bool locked)
		{
			GetUIPlayerInfo().lUIPawn[pawnIndex].uiSkill.SetLock(locked);
		}

		public void PlayUnLockSkill(int pawnIndex)
		{
			GetUIPlayerInfo().lUIPawn[pawnIndex].PlayEffSummon();
			UnlockSkillImmediate(pawnIndex);
		}

		public void UnlockSkillImmediate(int pawnIndex)
		{
			PlayLockSkill(pawnIndex, false);
			UpdateSkillInfo();
		}

		/// <summary>The pawns on the board take the mark once; a pawn at its start (as Pawn.StartMove
		/// finds it) takes it when it sets out.</summary>
		public void SetNoUseSkill(sbyte remainTurn)
		{
			bool marked = RemainNoUseSkill > 0;
			RemainNoUseSkill = remainTurn;
			foreach (Pawn pawn in ListPawn)
			{
				if (remainTurn <= 0)
					pawn.EndNoUseSkill();
				else if (!marked && pawn.IsOnBoard() && !pawn.IsPrevNodeNull() && pawn.GetCurNodeId() != 0)
					pawn.SetNoUseSkill();
			}
		}

		public void SetDiceCurse(sbyte remainTurn)
		{
			diceCurseTurn = remainTurn;
			DiceCurse = remainTurn > 0;
		}

		public void SetStealthPawn(int pawnIndex, sbyte remainTurn)
		{
			GetPawn(pawnIndex).SetStealth(remainTurn);
		}

		public void AddStealthPawn(Pawn pawn)
		{
			if (!stealthPawns.Contains(pawn))
				stealthPawns.Add(pawn);
		}

		public void DeleteStealthPawn(Pawn pawn)
		{
			stealthPawns.Remove(pawn);
		}

		/// <summary>
		/// The other teams' hidden pawns are seen again.
		/// </summary>
		public void Vision()
		{
			foreach (Pawn pawn in FindStealthPawn(eSelectPawnState.Opponent))
			{
				pawn.EndStealth();
				BasePlayScene.Instance.DeleteStealthPawnToAllPlayer(pawn);
			}
			ServerProxyMgr.Instance.GameServerUnlock();
		}

		/// <summary>
		/// A marked node is picked: the current pawn goes there with the die that reaches it.
		/// </summary>
		public void SelectNode(Node node)
		{
			MovableNode way = movables.Find(x => x.Dest == node);
			if (way == null || CurrentPawn == null)
				return;
			HideMovableNode();
			diceValues.Remove(way.DiceValue);
			if (IsTutorial)
			{
				BasePlayScene.Instance.NextState();
				return;
			}
			ShowDiceValues();
			ServerProxyMgr.Instance.GameServerProxy.ReqMovePawn(CurrentPawn.Index, way.DiceValue, node.id);
		}

		/// <summary>
		/// A pawn is picked to move: the nodes that each die takes it to are marked.
		/// </summary>
		public void SelectPawnInUpdateManual(Pawn pawn)
		{
			UI.ShowBtnMoveSelect(false, null, null);
			if (LockSelect || !IsMyTurn || diceValues.Count == 0 || pawn.Owner != this || pawn.IsNoMovement(false))
				return;
			HideMovableNode();
			CurrentPawn = pawn;
			foreach (int value in diceValues)
			{
				foreach (MovableNode way in Board.Instance.GetMovableNodes(pawn, value))
				{
					movables.Add(way);
					way.Dest.ShowMark(true, color, false, value);
				}
			}
			if (IsTutorial)
			{
				LockSelect = true;
				BasePlayScene.Instance.NextState();
			}
		}

		/// <summary>
		/// A skill's target is picked, among those offered (or the one the tutorial wants).
		/// </summary>
		private void SelectTarget(Pawn pawn)
		{
			if (targetPawn != null ? pawn != targetPawn : selectTargets == null || !selectTargets.Contains(pawn))
				return;
			EndSelect();
			if (IsTutorial)
				BasePlayScene.Instance.NextState();
			else
				ServerProxyMgr.Instance.GameServerProxy.ReqUseSkill(usingSkillPawn.ParamSkill.Index, (sbyte)usingSkillPawn.Index, (sbyte)pawn.Owner.Slot, (sbyte)pawn.Index);
		}

		public void SelectPlayer(Player player)
		{
			if (player.TeamIndex == TeamIndex)
				return;
			EndSelect();
			ServerProxyMgr.Instance.GameServerProxy.ReqUseSkill(usingSkillPawn.ParamSkill.Index, (sbyte)usingSkillPawn.Index, (sbyte)player.Slot, -1);
		}

		private void BeginSelect(Pawn pawn, List<Pawn> targets, string msgKey)
		{
			usingSkillPawn = pawn;
			selectTargets = targets;
			state = eState.SelectPawn;
			foreach (Pawn target in targets)
				target.ShowEffTarget();
			UI.ShowUISelectTarget(this);
			UI.SetMsg(NJGLocalization.Get(msgKey), 0f);
		}

		private void EndSelect()
		{
			if (selectTargets != null)
			{
				foreach (Pawn target in selectTargets)
					target.HideEffTarget();
			}
			selectTargets = null;
			targetPawn = null;
			IsSelectingPlayer = false;
			state = eState.None;
			UI.SetMsg(string.Empty, 0f);
			if (IsMyTurn && diceValues.Count == 0 && !IsTutorial)
				ShowUIRollTheDice(true);
		}

		public void PrepareSkillSeparate(Pawn pawn)
		{
			BeginSelect(pawn, FindCombinePawns(eSelectPawnState.Opponent), "play_select_ranged_attack_target_pawn");
		}

		public void PrepareLineCombine(Pawn pawn)
		{
			BeginSelect(pawn, GetMyPawnInSameLine(pawn), "play_select_ranged_attack_target_pawn");
		}

		/// <summary>
		/// A waiting pawn is called onto the stack: the first one that waits.
		/// </summary>
		public void PrepareSkillCombine(Pawn pawn)
		{
			List<Pawn> waiting = GetWaitingPawn();
			ServerProxyMgr.Instance.GameServerProxy.ReqUseSkill(pawn.ParamSkill.Index, (sbyte)pawn.Index, (sbyte)Slot, (sbyte)waiting[0].Index);
		}

		public void PrepareSkillCoercionMove(Pawn pawn)
		{
			BeginSelect(pawn, FindActivePawns(eSelectPawnState.All, pawn), "play_select_ranged_attack_target_pawn");
		}

		public void PrepareSelectPlayer(Pawn pawn, string msgKey)
		{
			usingSkillPawn = pawn;
			IsSelectingPlayer = true;
			UI.SetMsg(NJGLocalization.Get(msgKey), 0f);
		}

		public void PrepareSkillSelectOpponent(Pawn pawn, string msgKey)
		{
			BeginSelect(pawn, FindActivePawns(eSelectPawnState.Opponent, null), msgKey);
		}

		public void PrepareNoMovement(Player.eSelectPawnState state, Pawn pawn)
		{
			BeginSelect(pawn, FindActivePawns(state, pawn), "play_select_ranged_attack_target_pawn");
		}

		public void PreparePositionChange(Player.eSelectPawnState state, Pawn pawn)
		{
			BeginSelect(pawn, FindActivePawns(state, pawn), "play_select_ranged_attack_target_pawn");
		}
	}
}
