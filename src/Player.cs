using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	public class Player : MonoBehaviour
	{
		public RoomPlayer Info { get; set; }
		public int Index { get; set; }
		public int Slot { get; set; }
		public int TeamIndex { get; set; }
		public int Score { get; set; }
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
		public Pawn SetTargetPawn { set { throw new System.NotImplementedException(); } }
		public void Init(RoomPlayer info, Color color, Transform parent, int index) { throw new System.NotImplementedException(); }
		public IEnumerator StartMove(Carriage carriage) { throw new System.NotImplementedException(); }
		public float CompletePawn(Carriage carriage, bool skipAni) { throw new System.NotImplementedException(); }
		public void StartAttack(Carriage attacker, Carriage target, bool b) { throw new System.NotImplementedException(); }
		public void StepOnMine(int pawnIndex) { throw new System.NotImplementedException(); }
		public void EndInvincible() { throw new System.NotImplementedException(); }
		public void Setup(GameObject[] dicePos) { throw new System.NotImplementedException(); }
		public void SetInfo(sBattleInfo battleInfo, sBattlePlayer battlePlayer, byte[] completePawn, sbyte[] skillCoolTime) { throw new System.NotImplementedException(); }
		public void ResetPlayer() { throw new System.NotImplementedException(); }
		public void ResetTurn() { throw new System.NotImplementedException(); }
		public void ResetAllPawn() { throw new System.NotImplementedException(); }
		public void ResetSkillCoolTime() { throw new System.NotImplementedException(); }
		public void BeginTurn(bool isMyTurn) { throw new System.NotImplementedException(); }
		public void EndTurn() { throw new System.NotImplementedException(); }
		public void SkipTurn() { throw new System.NotImplementedException(); }
		public void SetMyTurn(bool b) { throw new System.NotImplementedException(); }
		public void SetState(Player.eState state) { throw new System.NotImplementedException(); }
		public void SetAuto(bool b) { throw new System.NotImplementedException(); }
		public void AutoOff() { throw new System.NotImplementedException(); }
		public void SetRanking(int ranking) { throw new System.NotImplementedException(); }
		public Pawn GetPawn(int index) { throw new System.NotImplementedException(); }
		public sPawnInfo GetPawnInfo(int index) { throw new System.NotImplementedException(); }
		public UIPlayerInfo GetUIPlayerInfo() { throw new System.NotImplementedException(); }
		public int GetCompletePawnCount() { throw new System.NotImplementedException(); }
		public List<Pawn> GetWaitingPawn() { throw new System.NotImplementedException(); }
		public List<Pawn> GetMyPawnInSameLine(Pawn pawn) { throw new System.NotImplementedException(); }
		public List<Pawn> GetOpponentPawnInSameLine(Pawn pawn) { throw new System.NotImplementedException(); }
		public List<Pawn> FindActivePawns(Player.eSelectPawnState state, Pawn except) { throw new System.NotImplementedException(); }
		public List<Pawn> FindCombinePawns(Player.eSelectPawnState state) { throw new System.NotImplementedException(); }
		public List<Pawn> FindStealthPawn(Player.eSelectPawnState state) { throw new System.NotImplementedException(); }
		public bool IsArriveLastPawn(bool b) { throw new System.NotImplementedException(); }
		public IEnumerator PlayArriveLastPawn() { throw new System.NotImplementedException(); }
		public void AddMana(float mana, bool changeEffectPos = false) { throw new System.NotImplementedException(); }
		public void KeepAddScore(int score) { throw new System.NotImplementedException(); }
		public void SetPawnPosition(int pawnIndex, int nodeId) { throw new System.NotImplementedException(); }
		public void SetAllPawnTransparent(bool transparent, Pawn exceptPawn) { throw new System.NotImplementedException(); }
		public void SetUIPawn(byte[] completePawn, sbyte[] skillCoolTime) { throw new System.NotImplementedException(); }
		public void SetUIPawnCardPosition(Pawn pawn, Vector3 pos, bool complete, bool b = false) { throw new System.NotImplementedException(); }
		public void ShowUIPawn(int index, bool show) { throw new System.NotImplementedException(); }
		public void ShowDices(int[] diceNumber, int[] chanceCardIds) { throw new System.NotImplementedException(); }
		public void HideDices() { throw new System.NotImplementedException(); }
		public void ShowChanceCard(int chanceCardID) { throw new System.NotImplementedException(); }
		public void HideChanceCard() { throw new System.NotImplementedException(); }
		public void ActionBeforeChanceCard(int chanceCardID) { throw new System.NotImplementedException(); }
		public void ActionAfterMoveChanceCard(int chanceCardID) { throw new System.NotImplementedException(); }
		public void AskUseKeepBuf(int keepBufSlot, int askUseKeepBufIndex) { throw new System.NotImplementedException(); }
		public void UIShowKeepCard(sbyte keepBufSlot, bool keepBuf) { throw new System.NotImplementedException(); }
		public void UIShowBigWin() { throw new System.NotImplementedException(); }
		public void ShowStatus(string msg) { throw new System.NotImplementedException(); }
		public void HideStatus() { throw new System.NotImplementedException(); }
		public void ShowSpeech(string msg) { throw new System.NotImplementedException(); }
		public void ShowGuideMsg() { throw new System.NotImplementedException(); }
		public void ShowFingerGuide() { throw new System.NotImplementedException(); }
		public void ShowUIRollTheDice(bool show) { throw new System.NotImplementedException(); }
		public void ShowMovableNode(bool show) { throw new System.NotImplementedException(); }
		public void HideMovableNode() { throw new System.NotImplementedException(); }
		public void ShowEffectPath(int index, Navigator navi) { throw new System.NotImplementedException(); }
		public void HideEffShortcut() { throw new System.NotImplementedException(); }
		public void StopEffSelect() { throw new System.NotImplementedException(); }
		public void ShowSkillInfo(int pawnIndex) { throw new System.NotImplementedException(); }
		public void UpdateSkillInfo() { throw new System.NotImplementedException(); }
		public void UseSkill(int skillType, int costMana) { throw new System.NotImplementedException(); }
		public void EndUseSkill(bool b = false) { throw new System.NotImplementedException(); }
		public void SetUsingSkillPawn(Pawn pawn) { throw new System.NotImplementedException(); }
		public void PlayLockSkill(int pawnIndex, bool b) { throw new System.NotImplementedException(); }
		public void PlayUnLockSkill(int pawnIndex) { throw new System.NotImplementedException(); }
		public void UnlockSkillImmediate(int pawnIndex) { throw new System.NotImplementedException(); }
		public void SetNoUseSkill(sbyte remainTurn) { throw new System.NotImplementedException(); }
		public void SetDiceCurse(sbyte remainTurn) { throw new System.NotImplementedException(); }
		public void SetStealthPawn(int pawnIndex, sbyte remainTurn) { throw new System.NotImplementedException(); }
		public void AddStealthPawn(Pawn pawn) { throw new System.NotImplementedException(); }
		public void DeleteStealthPawn(Pawn pawn) { throw new System.NotImplementedException(); }
		public void Vision() { throw new System.NotImplementedException(); }
		public void OnAttack(Pawn pawn) { throw new System.NotImplementedException(); }
		public void OnUnderAttack(int pawnIndex) { throw new System.NotImplementedException(); }
		public void SelectNode(Node node) { throw new System.NotImplementedException(); }
		public void SelectPawnInUpdateManual(Pawn pawn) { throw new System.NotImplementedException(); }
		public void PrepareSkillSeparate(Pawn pawn) { throw new System.NotImplementedException(); }
		public void PrepareLineCombine(Pawn pawn) { throw new System.NotImplementedException(); }
		public void PrepareSkillCombine(Pawn pawn) { throw new System.NotImplementedException(); }
		public void PrepareSkillCoercionMove(Pawn pawn) { throw new System.NotImplementedException(); }
		public void PrepareSelectPlayer(Pawn pawn, string msgKey) { throw new System.NotImplementedException(); }
		public void PrepareSkillSelectOpponent(Pawn pawn, string msgKey) { throw new System.NotImplementedException(); }
		public void PrepareNoMovement(Player.eSelectPawnState state, Pawn pawn) { throw new System.NotImplementedException(); }
		public void PreparePositionChange(Player.eSelectPawnState state, Pawn pawn) { throw new System.NotImplementedException(); }
		public enum eState
		{
			SelectPawn,
			StartRoll,
			EndRoll,
		}
		public enum eSelectPawnState
		{
			All,
			Opponent,
		}
	}
}
