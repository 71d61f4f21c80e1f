/*
 * Drives two scripted tutorial matches on the play board, feeding the inherited match handlers
 * with dice, carriage, attack and end-game values built in this class. The state is an
 * ePlayTutorialState, and NextState and SetState start the coroutine whose method name equals the
 * state's name. Each coroutine then advances, jumps back, or ends without advancing and leaves the
 * next NextState call to other code. loopCount, shared by all coroutines, picks the scripted turn,
 * and each end-of-move step preloads the dice for the following turn. Progress is reported through
 * ReqUserTutorialStep on the lobby server proxy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace DiceClient
{
    public class TutorialScene : BasePlayScene
    {
        /// <summary>
        /// Order matters. NextState advances by adding one to the numeric value and passes the name
        /// to StartCoroutine, so a state reached that way runs the coroutine method of the same
        /// name. The _DiceDouble block follows the first tutorial's block.
        /// </summary>
        public enum ePlayTutorialState
        {
            Start = 0,
            Intro,
            PawnCardIntro,
            ShowPath,
            RollTheDice,
            ShowDices,
            ShowMovableNode,
            ShowTip,
            SelectMovableNode,
            StartMove,
            EndMove,
            EndTutorial_Move,
            Start_DiceDouble,
            RollTheDice_DiceDouble,
            UseSkill_DiceDouble,
            SelectingTarget_DiceDouble,
            SelectedTarget_DiceDouble,
            SetNoMovement_DiceDouble,
            ShowDices_DiceDouble,
            ShowMovableNode_DiceDouble,
            SelectMovableNode_DiceDouble,
            StartMove_DiceDouble,
            Attack_DiceDouble,
            EndMove_DiceDouble,
            EndTutorial_DiceDouble,
        }

        ePlayTutorialState state;
        /// <summary>
        /// Set by EndComment and polled every frame by WaitForComment. It is cleared on each state
        /// change and at the start of WaitForComment, so only an EndComment call made during the
        /// wait ends it.
        /// </summary>
        bool endComment = false;
        /// <summary>
        /// Index of the scripted turn within the current tutorial. EndMove and EndMove_DiceDouble
        /// increment it and reset it to 0 after their tutorial's last turn: after 3 turns in the
        /// first tutorial, 5 in the second.
        /// </summary>
        int loopCount = 0;
        /// <summary>
        /// Cached on the first BeginTurn. Vector3.zero means not read yet, so a zero position from
        /// uiPlay would simply be read again on the next turn.
        /// </summary>
        Vector3 rollTheDicePos = Vector3.zero;
        Vector3 selectBtnPos = Vector3.zero;
        Vector3 fingerFix = new Vector3(-0.229049f, -0.1932374f, 0f);
        GameObject finger;
        /// <summary>
        /// Reused argument values. The Set* helpers fill them, and the inherited BeginTurn,
        /// ShowDices, CreateCarriage, StartMove, CompleteCarriage, AttackCarriage and EndGame
        /// receive them.
        /// </summary>
        sOnSimplePlayerSlot onSimplePlayerSlot;
        sOnDiceNumber onDiceNumber;
        sOnGAMoveDiceStart onGAMoveDiceStart;
        sOnGAMoveDice onGAMoveDice;
        sOnEndGame onEndGame;
        sOnGAComplete onGAComplete;
        sOnGADeathMoveAt onGADeathMoveAt;
        sOnGACombine onGACombine;

        /// <summary>
        /// Created only for the first tutorial in InitTutorial and used by ShowPath; it stays null
        /// in the second tutorial.
        /// </summary>
        Navigator navi;

        protected override void Start()
        {
            // AddUser runs before base.Start, so GameMgr's player list is rebuilt before the
            // inherited start-up and before uiPlay.Init reads GetPlayerCount. InitTutorial comes
            // last because it writes to uiPlay after Init.
            AddUser();
            base.Start();
            uiPlay.Init(GameMgr.Instance.GetPlayerCount());
            uiPlay.ShowWaiting(false);
            finger = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/Play/Finger.prefab", true);
            InitTutorial();
        }

        /// <summary>
        /// Rebuilds GameMgr's player list with the local user in slot 0. For the second tutorial
        /// only, it adds two generated players in slots 1 and 2.
        /// </summary>
        void AddUser()
        {
            MonoSingleton<GameMgr>.Instance.ClearPlayerList();
            //나
            RoomPlayer me = new RoomPlayer();
            me.uID = MonoSingleton<GameMgr>.Instance.MyInfo.UID;
            me.name = NJGLocalization.Get("ui_tutorial_player");
            me.level = 1;
            me.coin = MonoSingleton<GameMgr>.Instance.MyInfo.Money;
            me.slot = 0;
            me.pawnInfos = new sPawnInfo[Constants.MAX_PAWN_COUNT];
            UserInfo.sDeckInfo deckInfo = MonoSingleton<GameMgr>.Instance.MyInfo.GetDeck();
            for (int slot = 0; slot < me.pawnInfos.Length; ++slot)
            {
                // A deck slot holding -1 falls back to pawn id 3.
                me.pawnInfos[slot].id = deckInfo.characterIDs[slot] != -1 ? deckInfo.characterIDs[slot] : 3;
                me.pawnInfos[slot].level = 1;
            }
            me.diceInfo.id = MonoSingleton<GameMgr>.Instance.MyInfo.UseDiceInfo.ID;
            me.diceInfo.level = MonoSingleton<GameMgr>.Instance.MyInfo.UseDiceInfo.level;
            me.footholdInfo.id = MonoSingleton<GameMgr>.Instance.MyInfo.UseFootholdInfo.ID;
            MonoSingleton<GameMgr>.Instance.AddPlayer(me);

            if (MonoSingleton<GameMgr>.Instance.IsSecondGameTutorial())
            {
                // Each generated player gets uID -1, a localized name with suffix 1 or 2, and pawn
                // ids (slot + 1) + idx * 4, so the first generated player's pawns start at id 1
                // and the second's at id 5.
                for (int idx = 0; idx < 2; ++idx)
                {
                    RoomPlayer other = new RoomPlayer();
                    other.uID = -1;
                    other.name = NJGLocalization.Get("ui_tutorial_npc") + (idx + 1);
                    other.level = 1;
                    other.coin = 0;
                    other.slot = (sbyte)(idx + 1);
                    other.pawnInfos = new sPawnInfo[Constants.MAX_PAWN_COUNT];
                    for (int slot = 0; slot < other.pawnInfos.Length; ++slot)
                    {
                        other.pawnInfos[slot].id = (slot + 1) + (idx * 4);
                        other.pawnInfos[slot].level = 1;
                    }
                    other.diceInfo.id = 1;
                    other.diceInfo.level = 1;
                    other.footholdInfo.id = 1;
                    MonoSingleton<GameMgr>.Instance.AddPlayer(other);
                }
            }
        }

        void InitTutorial()
        {
            // Picks the tutorial from GameMgr.MainTutorial: below FirstPlayTutorial_End runs the
            // move tutorial, and below SecondPlayTutorial_End runs the dice-double one. Otherwise
            // nothing is set and state keeps its default value.
            if (MonoSingleton<GameMgr>.Instance.MainTutorial < GameMgr.eMainTutorial.FirstPlayTutorial_End)
            {
                //0. navigator
                navi = gameObject.AddComponent<Navigator>();
                navi.Create(50);
                state = ePlayTutorialState.Start;
                uiPlay.SetTutorialIndex(1);
            }
            else if (MonoSingleton<GameMgr>.Instance.MainTutorial < GameMgr.eMainTutorial.SecondPlayTutorial_End)
            {
                // The second tutorial starts mid-game: turn 15, ante 30, and dice 5 and 5
                // preloaded for slot 0.
                state = ePlayTutorialState.Start_DiceDouble;
                uiPlay.SetTutorialIndex(10);
                uiPlay.SetGameTurn(15);
                uiPlay.SetAnte(30);
                SetDicesValue(0, 5, 5, -1);
            }
        }

        /// <summary>
        /// Clears endComment, moves to the following enum member and starts the coroutine named
        /// after it. StartCoroutine does not stop the caller, so a coroutine that calls NextState
        /// keeps running to its own end.
        /// </summary>
        public override void NextState()
        {
            endComment = false;
            state = (ePlayTutorialState)((int)state + 1);
            StartCoroutine(state.ToString());
        }

        /// <summary>
        /// Like NextState, but jumps to the given state; EndMove and EndMove_DiceDouble use it to
        /// loop back to the roll state for the next turn.
        /// </summary>
        void SetState(ePlayTutorialState state)
        {
            endComment = false;
            this.state = state;
            StartCoroutine(state.ToString());
        }

        public override void EndComment()
        {
            endComment = true;
        }

        /// <summary>
        /// Shows the finger only on player 0's turn, unless the hint belongs to a comment or
        /// ignoreCheck is set. When the check fails, it returns and leaves the finger as it was;
        /// otherwise fingerFix is added to the target position.
        /// </summary>
        void ShowFinger(Vector3 pos, bool comment = false, bool ignoreCheck = false)
        {
            if (ignoreCheck == false && comment == false && listPlayer[0].IsMyTurn == false)
            {
                return;
            }
            finger.SetActive(true);
            finger.transform.localPosition = pos + fingerFix;
        }

        void HideFinger()
        {
            finger.SetActive(false);
        }

        /// <summary>
        /// Prepares onDiceNumber for ShowDices. Dice 1 and 2 take the given values, die 3 and the
        /// DiceDouble chance slot are always -1, luckyNumber is -1, and chanceCardId goes to the
        /// DicePlus slot. New arrays are allocated on each call.
        /// </summary>
        void SetDicesValue(sbyte playerSlot, sbyte value1, sbyte value2, int chanceCardId = -1)
        {
            onDiceNumber.playerSlot = playerSlot;
            onDiceNumber.luckyNumber = -1;
            onDiceNumber.diceNumber = new sbyte[(int)eDice.Max];
            onDiceNumber.diceNumber[(int)eDice._1] = value1;
            onDiceNumber.diceNumber[(int)eDice._2] = value2;
            onDiceNumber.diceNumber[(int)eDice._3] = -1;
            onDiceNumber.chanceCardIds = new int[2];
            onDiceNumber.chanceCardIds[(int)eChanceCard.DicePlus] = chanceCardId;
            onDiceNumber.chanceCardIds[(int)eChanceCard.DiceDouble] = -1;
        }

        /// <summary>
        /// Fills onGAMoveDiceStart for CreateCarriage; for example, SetCarriage(0, 0, 0, 5, 5)
        /// describes carriage 0 for player 0's pawn 0 with die value 5 and node 5.
        /// </summary>
        void SetCarriage(sbyte carriageIndex, sbyte playerSlot, sbyte pawnSlot, sbyte diceValue, sbyte nodeId)
        {
            onGAMoveDiceStart.carriageIndex = carriageIndex;
            onGAMoveDiceStart.playerSlot = playerSlot;
            onGAMoveDiceStart.pawnSlot = pawnSlot;
            onGAMoveDiceStart.diceNumber = diceValue;
            onGAMoveDiceStart.nodeId = nodeId;
        }

        void SetCompleteCarriage(sbyte carriageIndex)
        {
            onGAComplete.carriageIndex = carriageIndex;
        }

        void SetMoveDice(sbyte carriageIndex, sbyte diceValue, sbyte nodeId)
        {
            onGAMoveDice.carriageIndex = carriageIndex;
            onGAMoveDice.diceNumber = diceValue;
            onGAMoveDice.nodeId = nodeId;
        }

        /// <summary>
        /// The attacker comes first in the argument list, but the target goes into carriageIndex.
        /// </summary>
        void SetDeathMoveAt(sbyte attackerCarriageIndex, sbyte targetCarriageIndex)
        {
            onGADeathMoveAt.carriageIndex = targetCarriageIndex;
            onGADeathMoveAt.attackerCarriageIndex = attackerCarriageIndex;
        }

        void SetCombine(sbyte srcCarriageIndex, sbyte destCarriageIndex)
        {
            onGACombine.srcCarriageIndex = srcCarriageIndex;
            onGACombine.destCarriageIndex = destCarriageIndex;
        }

        void DisableNode(int nodeId)
        {
            // The node's object is put on layer 13 with the third argument true; nodes stay there
            // until Board.Instance.RestoreAllNodeLayer is called in EndMove.
            Node node = MonoSingleton<Board>.Instance.GetNodeById(nodeId);
            Helper.SetLayer(node.gameObject, 13, true);
        }

        void HideNode(int nodeId)
        {
            Node node = MonoSingleton<Board>.Instance.GetNodeById(nodeId);
            node.ShowMark(false, Color.white, false, 0);
        }

        Vector3 GetNodePos(int nodeId)
        {
            // Projects the node's local position through PlaySceneMgr's orthoCamera into the 2D
            // space ShowFinger takes. An unknown id gives Vector3.zero.
            Node node = MonoSingleton<Board>.Instance.GetNodeById(nodeId);
            if (node == null)
            {
                return Vector3.zero;
            }
            return Helper.Get2DPosFrom3DPos(MonoSingleton<PlaySceneMgr>.Instance.orthoCamera, node.transform.localPosition);
        }

        public override void OnEndTutorialStep(ResUserTutorialStep resUserTutorialStep)
        {
            // Builds a winning result for team 0. Money changes are fixed at +20 for index 0, -20
            // for indexes 1 and 2, and 0 for 3 and 4. Money, gold, box and two reward items come
            // from resUserTutorialStep, and the other three item slots hold None with quantity 0.
            onEndGame.win = true;
            onEndGame.winTeam = 0;
            onEndGame.changeMoneys = new long[5];
            onEndGame.changeMoneys[0] = 20L;
            onEndGame.changeMoneys[1] = -20L;
            onEndGame.changeMoneys[2] = -20L;
            onEndGame.changeMoneys[3] = 0;
            onEndGame.changeMoneys[4] = 0;
            onEndGame.battleReward.money = resUserTutorialStep.RewardMoney;
            onEndGame.battleReward.gold = resUserTutorialStep.RewardGold;
            onEndGame.battleReward.winTimeBoxIndex = resUserTutorialStep.RewardBoxID;
            onEndGame.battleReward.timeBoxSlot = resUserTutorialStep.RewardBoxSlot;
            onEndGame.battleReward.rewardItemIndexs = new int[5];
            onEndGame.battleReward.rewardItemIndexs[0] = resUserTutorialStep.RewardItem1;
            onEndGame.battleReward.rewardItemIndexs[1] = resUserTutorialStep.RewardItem2;
            onEndGame.battleReward.rewardItemIndexs[2] = (int)eGoodsIndex.None;
            onEndGame.battleReward.rewardItemIndexs[3] = (int)eGoodsIndex.None;
            onEndGame.battleReward.rewardItemIndexs[4] = (int)eGoodsIndex.None;
            onEndGame.battleReward.rewardItemQtys = new int[5];
            onEndGame.battleReward.rewardItemQtys[0] = resUserTutorialStep.RewardItemQty1;
            onEndGame.battleReward.rewardItemQtys[1] = resUserTutorialStep.RewardItemQty2;
            onEndGame.battleReward.rewardItemQtys[2] = 0;
            onEndGame.battleReward.rewardItemQtys[3] = 0;
            onEndGame.battleReward.rewardItemQtys[4] = 0;
            EndGame(onEndGame);
        }

        void BeginTurn(sbyte playerSlot, bool isMine)
        {
            // Starts the turn for playerSlot through the inherited BeginTurn; only when isMine is
            // true is the roll UI shown. The roll and select button positions are read after the
            // turn starts and cached.
            onSimplePlayerSlot.playerSlot = playerSlot;
            BeginTurn(onSimplePlayerSlot);
            if (isMine == true)
            {
                ShowUIRollTheDice(onSimplePlayerSlot);
            }
            if (rollTheDicePos == Vector3.zero)
            {
                rollTheDicePos = uiPlay.GetRollTheDicePos();
            }
            if (selectBtnPos == Vector3.zero)
            {
                selectBtnPos = uiPlay.GetSelectBtnPos(0);
            }
        }

        void SetShowMovableNode(sbyte playerSlot)
        {
            onSimplePlayerSlot.playerSlot = playerSlot;
            ShowMovableNode(onSimplePlayerSlot);
        }
        
        IEnumerator WaitForComment()
        {
            // Points the finger 0.7 units right of the tutorial next button and yields once per
            // frame until EndComment is called. Passing comment as true lets the finger show even
            // when it is not player 0's turn.
            endComment = false;
            ShowFinger(uiPlay.GetTutorialNextPos() + new Vector3(0.7f, 0f, 0f), true);
            uiPlay.ShowNextTutorial();
            while (endComment == false)
            {
                yield return null;
            }
            HideFinger();
        }
        
        IEnumerator Intro()
        {
            // Player 0's pawn selection stays locked until ShowMovableNode clears LockSelect.
            listPlayer[0].LockSelect = true;
            MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserTutorialStep((sbyte)GameMgr.eMainTutorial.FirstPlayTutorial);
            yield return StartCoroutine(WaitForComment());
            NextState();
        }

        IEnumerator PawnCardIntro()
        {
            // Plays the intro with Constants.MAX_GAME_TURN and 0, then shows two comments, the
            // second with the pawn cards highlighted.
            yield return StartCoroutine(uiPlay.IEPlayIntro(Constants.MAX_GAME_TURN, 0L));
            yield return new WaitForSeconds(0.5f);
            yield return StartCoroutine(WaitForComment());

            uiPlay.PawnCardHighlight(true);
            yield return StartCoroutine(WaitForComment());
            uiPlay.PawnCardHighlight(false);
            NextState();
        }

        IEnumerator ShowPath()
        {
            // Shows path 0 alone and reports Path_1_End, then shows paths 1, 2 and 3 in turn with
            // messages before reporting Path_2_End. Each wait is EffShortCutDuration times count;
            // count is 1, so it scales every wait together.
            float count = 1;
            listPlayer[0].ShowEffectPath(0, navi);
            yield return new WaitForSeconds(listPlayer[0].EffShortCutDuration * count);
            MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserTutorialStep((sbyte)GameMgr.eMainTutorial.FirstPlayTutorial_Path_1_End);
            listPlayer[0].HideEffShortcut();
            navi.Hide();
            yield return StartCoroutine(WaitForComment());
            listPlayer[0].ShowEffectPath(1, navi);
            uiPlay.SetMsg(NJGLocalization.Get("tutorial_shortcut_1"), 0);
            yield return new WaitForSeconds(listPlayer[0].EffShortCutDuration * count);
            listPlayer[0].ShowEffectPath(2, navi);
            uiPlay.SetMsg(NJGLocalization.Get("tutorial_shortcut_2"), 0);
            yield return new WaitForSeconds(listPlayer[0].EffShortCutDuration * count);
            listPlayer[0].ShowEffectPath(3, navi);
            uiPlay.SetMsg(NJGLocalization.Get("tutorial_shortcut_2"), 0);
            yield return new WaitForSeconds(listPlayer[0].EffShortCutDuration * count);
            uiPlay.SetMsg(NJGLocalization.Get(""), 0);
            MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserTutorialStep((sbyte)GameMgr.eMainTutorial.FirstPlayTutorial_Path_2_End);
            listPlayer[0].HideEffShortcut();
            navi.Hide();
            yield return StartCoroutine(WaitForComment());
            NextState();
        }
        
        IEnumerator RollTheDice()
        {
            // Only the first turn's dice are set here; later turns use the values EndMove
            // preloaded. The coroutine ends with the finger on the roll button and does not call
            // NextState.
            if (loopCount == 0)
            {
                SetDicesValue(0, 3, 5, -1);
            }
            BeginTurn(0, true);
            if (loopCount == 0)
            {
                yield return StartCoroutine(WaitForComment());
            }
            ShowFinger(rollTheDicePos);
        }

        IEnumerator ShowDices()
        {
            HideFinger();
            // The inherited ShowDices coroutine is started without waiting, and this coroutine
            // finishes after one frame.
            StartCoroutine(ShowDices(onDiceNumber));
            yield return null;
        }

        IEnumerator ShowMovableNode()
        {
            // Unlocks selection for player 0 and marks the movable nodes. On the first turn it
            // reports Roll_End, waits for a comment, then points at pawn card 0 with only that
            // button enabled. On turns 1 and 2 it points at pawn 0 on the board.
            listPlayer[0].GetUIPlayerInfo().ShowAllArrow(true);
            listPlayer[0].LockSelect = false;
            SetShowMovableNode(0);
            if (loopCount == 0)
            {
                MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserTutorialStep((sbyte)GameMgr.eMainTutorial.FirstPlayTutorial_Roll_End);
                yield return StartCoroutine(WaitForComment());
                ShowFinger(uiPlay.GetPawnCardPos(0, 0));
                uiPlay.EnableUIPawnBtn(true, 0, 0);
            }
            else if (loopCount == 1 || loopCount == 2)
            {
                ShowFinger(Helper.Get2DPosFrom3DPos(MonoSingleton<PlaySceneMgr>.Instance.orthoCamera, listPlayer[0].GetPawn(0).GetCenterPos()));
            }
            yield return null;
        }

        IEnumerator ShowTip()
        {
            // Only the first turn shows the tip, with the finger on its OK button; other turns go
            // straight on to SelectMovableNode.
            listPlayer[0].GetUIPlayerInfo().ShowAllArrow(false);
            HideFinger();
            if (loopCount == 0)
            {
                uiPlay.ShowTutorialTip(NJGLocalization.Get("tutorial_tip_001"), 0);
                ShowFinger(Helper.Get3DPosFromNGUIObj(MonoSingleton<PlaySceneMgr>.Instance.orthoCamera, uiPlay.panelTip.ok.transform.position));
            }else
            {
                NextState();
            }
            yield return null;
        }

        IEnumerator SelectMovableNode()
        {
            // Each turn disables the nodes the player should not pick and points at the intended
            // one. For example, turn 0 rolls 3 and 5, node 3 is disabled and the finger points at
            // node 5, which StartMove then uses through SetCarriage(0, 0, 0, 5, 5).
            if (loopCount == 0)
            {
                HideFinger();
                uiPlay.EnableUIPawnBtn(false, 0, 0);
                yield return StartCoroutine(WaitForComment());
                DisableNode(3);
                ShowFinger(GetNodePos(5));
            }
            else if (loopCount == 1)
            {
                // Turn 1 rolls 2 and 3, preloaded by EndMove. Nodes 7, 8 and 22 are disabled and
                // the finger points at node 20, matching SetMoveDice(0, 3, 20).
                DisableNode(7);
                DisableNode(8);
                DisableNode(22);
                ShowFinger(GetNodePos(20));
            }
            else if (loopCount == 2)
            {
                // Turn 2 rolls 5 and 3. With 15 and 17 disabled, the finger points at node 0,
                // matching SetMoveDice(0, 3, 0) before EndMove completes carriage 0.
                DisableNode(15);
                DisableNode(17);
                ShowFinger(GetNodePos(0));
            }
            else if (loopCount == 3)
            {
                DisableNode(3);
                ShowFinger(GetNodePos(5));
            }
            else if (loopCount == 4)
            {
                DisableNode(6);
                DisableNode(9);
                DisableNode(21);
                ShowFinger(GetNodePos(27));
            }
            else if (loopCount == 5)
            {
                DisableNode(15);
                ShowFinger(GetNodePos(18));
            }
            else if (loopCount == 6)
            {
                DisableNode(20);
                ShowFinger(GetNodePos(0));
            }
            else if (loopCount == 7)
            {
                DisableNode(4);
                ShowFinger(GetNodePos(1));
            }
            else if (loopCount == 8)
            {
                DisableNode(3);
                ShowFinger(GetNodePos(0));
            }
        }

        IEnumerator StartMove()
        {
            // Applies the move the player was steered to. Turn 0 creates carriage 0 for pawn 0;
            // turns 1 and 2 move carriage 0 with die value 3 to node 20, then to node 0.
            HideFinger();
            if (loopCount == 0)
            {
                SetCarriage(0, 0, 0, 5, 5);
                CreateCarriage(onGAMoveDiceStart);
            }
            else if (loopCount == 1)
            {
                SetMoveDice(0, 3, 20);
                StartMove(onGAMoveDice);
            }
            else if (loopCount == 2)
            {
                SetMoveDice(0, 3, 0);
                StartMove(onGAMoveDice);
            }
            else if (loopCount == 3)
            {
                SetCarriage(0, 0, 1, 5, 5);
                CreateCarriage(onGAMoveDiceStart);
            }
            else if (loopCount == 4)
            {
                SetMoveDice(0, 4, 27);
                StartMove(onGAMoveDice);
            }
            else if (loopCount == 5)
            {
                SetMoveDice(0, 5, 18);
                StartMove(onGAMoveDice);
            }
            else if (loopCount == 6)
            {
                SetMoveDice(0, 4, 0);
                StartMove(onGAMoveDice);
            }
            else if (loopCount == 7)
            {
                SetCarriage(0, 0, 2, 1, 1);
                CreateCarriage(onGAMoveDiceStart);
            }
            else if (loopCount == 8)
            {
                SetMoveDice(0, -1, 0);
                StartMove(onGAMoveDice);
            }
            yield return null;
        }

        IEnumerator EndMove()
        {
            // Finishes a turn and preloads the next turn's dice. It then loops back to
            // RollTheDice, or, once loopCount goes from 2 to 3, resets it, reports ThirdComplete
            // and advances to EndTutorial_Move.
            if (loopCount == 0)
            {
                SetDicesValue(0, 2, 3, -1);
                MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserTutorialStep((sbyte)GameMgr.eMainTutorial.FirstPlayTutorial_FirstMove_End);
            }
            else if (loopCount == 1)
            {
                SetDicesValue(0, 5, 3, -1);
            }
            else if (loopCount == 2)
            {
                // Turn 2 completes carriage 0 and waits the returned time plus
                // MOVE_PAWN_CARD_DURATION plus 0.5 s before the pawn card comment.
                // RestoreAllNodeLayer then undoes the earlier DisableNode calls.
                SetCompleteCarriage(0);
                float wait = CompleteCarriage(onGAComplete);
                yield return new WaitForSeconds(wait + Constants.MOVE_PAWN_CARD_DURATION + 0.5f);
                MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserTutorialStep((sbyte)GameMgr.eMainTutorial.FirstPlayTutorial_FirstComplete);
                uiPlay.PawnCardHighlight(true);
                yield return StartCoroutine(WaitForComment());
                uiPlay.PawnCardHighlight(false);
                Board.Instance.RestoreAllNodeLayer();
                SetDicesValue(0, 5, 3, -1);
            }
            else if (loopCount == 3)
            {
                SetDicesValue(0, 4, 1, -1);
            }
            else if (loopCount == 4)
            {
                SetDicesValue(0, 5, 2, -1);
            }
            else if (loopCount == 5)
            {
                SetDicesValue(0, 3, 5, -1);
            }
            else if (loopCount == 6)
            {
                SetCompleteCarriage(0);
                float wait = CompleteCarriage(onGAComplete);
                yield return new WaitForSeconds(wait);
                Board.Instance.RestoreAllNodeLayer();
                MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserTutorialStep((sbyte)GameMgr.eMainTutorial.FirstPlayTutorial_SecondComplete);
                SetDicesValue(0, 1, 4, -1);
            }
            else if (loopCount == 7)
            {
                SetDicesValue(0, -1, 2, -1);
            }
            ++loopCount;
            if (loopCount > 2)
            {
                loopCount = 0;
                MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserTutorialStep((sbyte)GameMgr.eMainTutorial.FirstPlayTutorial_ThirdComplete);
                NextState();
            }else
            {
                SetState(ePlayTutorialState.RollTheDice);
            }
            yield return null;
        }

        IEnumerator EndTutorial_Move()
        {
            // Reports FirstPlayTutorial_End and does not advance the state.
            MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserTutorialStep((sbyte)GameMgr.eMainTutorial.FirstPlayTutorial_End);
            yield return null;
        }

        IEnumerator RollTheDice_DiceDouble()
        {
            // Turn 0 sets up the skill lesson instead of a roll. Player 0 gets 5 mana and an
            // unlocked active skill on pawn 2, placed on node 5. Player 1's pawn 2 goes to node 20
            // as carriage 10, and player 2's pawn 2 goes to node 7.
            if (loopCount == 0)
            {
                MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserTutorialStep((sbyte)GameMgr.eMainTutorial.SecondPlayTutorial);
                listPlayer[0].AddMana(5f);
                listPlayer[0].SetUIPawn(new byte[] { 1, 1, 0 }, new sbyte[3]);
                listPlayer[0].UnlockSkillImmediate((int)ePawnSkillTiming.Active);
                listPlayer[0].GetUIPlayerInfo().InitManaForReEnter();
                listPlayer[0].GetUIPlayerInfo().lUIPawn[2].uiSkill.Highlight(true);
                listPlayer[0].GetUIPlayerInfo().lUIPawn[2].uiSkill.UpdateSkillInfo(listPlayer[0].GetPawn(2), true);
                listPlayer[0].SetPawnPosition(2, 5);
                listPlayer[0].GetPawn(2).GetPositionData().PrevNode = listPlayer[0].GetPawn(2).GetCurNode();
                listPlayer[0].GetPawn(2).ShowEffActiveSkill();
                listPlayer[0].LockSelect = true;
                listPlayer[1].SetUIPawn(new byte[] { 1, 1, 0 }, new sbyte[3]);
                listPlayer[1].SetPawnPosition(2, 20);
                SetCarriage(10, 1, 2, -1, 20);
                CreateCarriage(onGAMoveDiceStart, true);
                listPlayer[2].SetUIPawn(new byte[] { 1, 1, 0 }, new sbyte[3]);
                listPlayer[2].SetPawnPosition(2, 7);
                listPlayer[2].GetPawn(2).GetPositionData().PrevNode = listPlayer[2].GetPawn(2).GetCurNode();
                uiPlay.ShowTutorialTip(NJGLocalization.Get("tutorial_tip_002"), 1);
                // ignoreCheck is true so the finger shows whatever listPlayer[0].IsMyTurn reports,
                // since no BeginTurn has been called in this branch.
                ShowFinger(Helper.Get3DPosFromNGUIObj(MonoSingleton<PlaySceneMgr>.Instance.orthoCamera, uiPlay.panelTip.ok.transform.position), false, true);
            }
            else if (loopCount == 1)
            {
                // Turns 1 and 2 belong to the generated players: BeginTurn without the roll UI,
                // then straight on through the following states.
                BeginTurn(1, false);
                NextState();
            }
            else if (loopCount == 2)
            {
                BeginTurn(2, false);
                NextState();
            }
            else if (loopCount >= 3)
            {
                // Turns 3 and 4 are player 0's own rolls.
                BeginTurn(0, true);
                ShowFinger(rollTheDicePos);
            }
            yield return null;
        }

        IEnumerator UseSkill_DiceDouble()
        {
            // Only turn 0 teaches the skill; other turns pass straight through. SetMyTurn(true)
            // comes before ShowFinger, which, without comment or ignoreCheck, shows only when
            // listPlayer[0].IsMyTurn is true.
            if (loopCount == 0)
            {
                HideFinger();
                yield return StartCoroutine(WaitForComment());
                listPlayer[0].SetMyTurn(true);
                ShowFinger(Helper.Get3DPosFromNGUIObj(MonoSingleton<PlaySceneMgr>.Instance.orthoCamera, listPlayer[0].GetUIPlayerInfo().lUIPawn[2].uiSkill.btnSkillOn.transform.position));
            }
            else
            {
                NextState();
            }
        }

        IEnumerator SelectingTarget_DiceDouble()
        {
            // On turn 0, reports UseSkill, then unlocks selection in the SelectPawn state with
            // player 1's pawn 2 preset as the target and the finger on it.
            if (loopCount == 0)
            {
                MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserTutorialStep((sbyte)GameMgr.eMainTutorial.SecondPlayTutorial_UseSkill);
                HideFinger();
                yield return StartCoroutine(WaitForComment());
                ShowFinger(Helper.Get2DPosFrom3DPos(MonoSingleton<PlaySceneMgr>.Instance.orthoCamera, listPlayer[1].GetPawn(2).GetCenterPos()));
                listPlayer[0].LockSelect = false;
                listPlayer[0].SetState(Player.eState.SelectPawn);
                listPlayer[0].SetTargetPawn = listPlayer[1].GetPawn(2);
                listPlayer[0].GetPawn(2).HideEffActiveSkill();
            }
            else
            {
                NextState();
            }
        }

        IEnumerator SelectedTarget_DiceDouble()
        {
            NextState();
            yield return null;
        }

        IEnumerator SetNoMovement_DiceDouble()
        {
            // Turn 0 plays the skill: the camera zooms in on pawn 2, the use-skill animation runs
            // for its returned length, then player 1's pawn 2 gets SetNoMovement(3, pawn).
            // PlayModify runs with 5 and 0, and the mana is only reduced by AddMana(-5) 1.5 s
            // later. Every turn ends with NextState.
            if (loopCount == 0)
            {
                HideFinger();
                SetAllPawnTransparent(false, null);
                Pawn pawn = listPlayer[0].GetPawn(2);
                MonoSingleton<CameraController>.Instance.ZoomIn(pawn);
                float wait = pawn.PlayUseSkillAni(listPlayer[1].Slot, 2);
                yield return new WaitForSeconds(wait);
                listPlayer[1].GetPawn(2).SetNoMovement(3, pawn);
                MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserTutorialStep((sbyte)GameMgr.eMainTutorial.SecondPlayTutorial_InvokeSkill);
                listPlayer[0].GetUIPlayerInfo().uiPlayerMana.PlayModify(Constants.EFF_Mana_DURATION * 0.55f, 5f, 0f);
                yield return new WaitForSeconds(1.5f);
                listPlayer[0].AddMana(-5f);
                yield return new WaitForSeconds(0.5f);
            }
            NextState();
        }

        IEnumerator ShowDices_DiceDouble()
        {
            // Turn 0 has no roll, so the dice step is skipped; other turns start the inherited
            // ShowDices without waiting.
            if (loopCount == 0)
            {
                NextState();
            }else
            {
                HideFinger();
                StartCoroutine(ShowDices(onDiceNumber));
            }
            yield return null;
        }

        IEnumerator ShowMovableNode_DiceDouble()
        {
            // Turns 0 and 1 need no node choice. On turn 2 the movable nodes for slot 2 are shown
            // and the script carries on; from turn 3, player 0 picks pawn 2 with the finger on it.
            if (loopCount == 0)
            {
                NextState();
            }
            else if (loopCount == 1)
            {
                NextState();
            }
            else if (loopCount == 2)
            {
                SetShowMovableNode(2);
                NextState();
            }
            else if (loopCount >= 3)
            {
                ShowFinger(Helper.Get2DPosFrom3DPos(MonoSingleton<PlaySceneMgr>.Instance.orthoCamera, listPlayer[0].GetPawn(2).GetCenterPos()));
                listPlayer[0].LockSelect = false;
            }
            yield return null;
        }
        
        IEnumerator SelectMovableNode_DiceDouble()
        {
            // Turn 3 rolls 1 and 3: nodes 6, 8 and 21 are disabled and the finger points at node
            // 20, where player 1's pawn 2 was placed on turn 0. Turn 4 rolls 3 and 5: nodes 15 and
            // 17 are disabled and the finger points at node 0.
            if (loopCount == 3)
            {
                DisableNode(6);
                DisableNode(8);
                DisableNode(21);
                ShowFinger(GetNodePos(20));
            }
            else if (loopCount == 4)
            {
                DisableNode(15);
                DisableNode(17);
                ShowFinger(GetNodePos(0));
            }
            else
            {
                NextState();
            }
            yield return null;
        }

        IEnumerator StartMove_DiceDouble()
        {
            // Turns 0 and 1 create or move nothing. Turn 2 creates carriage 0 for player 2's pawn
            // 2 with die 5 and node 12; turn 3 creates carriage 1 for player 0's pawn 2 with die 3
            // and node 20; turn 4 moves carriage 1 with die 3 to node 0.
            HideFinger();
            if (loopCount <= 1)
            {
                NextState();
            }
            else if (loopCount == 2)
            {
                SetCarriage(0, 2, 2, 5, 12);
                CreateCarriage(onGAMoveDiceStart);
            }
            else if (loopCount == 3)
            {
                SetCarriage(1, 0, 2, 3, 20);
                CreateCarriage(onGAMoveDiceStart);
                SetAllPawnTransparent(false, null);
            }
            else if (loopCount == 4)
            {
                SetMoveDice(1, 3, 0);
                StartMove(onGAMoveDice);
                SetAllPawnTransparent(false, null);
            }
            yield return null;
        }

        IEnumerator Attack_DiceDouble()
        {
            // Only turn 3 attacks: carriage 1, created that turn for player 0, against carriage
            // 10, player 1's.
            if (loopCount == 3)
            {
                SetDeathMoveAt(1, 10);
                AttackCarriage(onGADeathMoveAt);
            }
            else
            {
                NextState();
            }
            yield return null;
        }

        IEnumerator EndMove_DiceDouble()
        {
            // Preloads the next turn's dice with the slot that will roll: slot 1 gets 2 and 4,
            // slot 2 gets 5 and 1, then slot 0 gets 1 and 3, then 3 and 5. Turn 1 also waits an
            // extra 0.5 s.
            if (loopCount == 0)
            {
                SetDicesValue(1, 2, 4, -1);
            }
            else if (loopCount == 1)
            {
                SetDicesValue(2, 5, 1, -1);
                yield return new WaitForSeconds(0.5f);
            }
            else if (loopCount == 2)
            {
                SetDicesValue(0, 1, 3, -1);
            }
            else if (loopCount == 3)
            {
                SetDicesValue(0, 3, 5, -1);
            }
            ++loopCount;
            // After turn 4, loopCount reaches 5 and is reset; carriage 1 is completed and
            // SecondPlayTutorial_Complete is reported before advancing.
            if (loopCount > 4)
            {
                loopCount = 0;
                SetCompleteCarriage(1);
                float wait = CompleteCarriage(onGAComplete);
                yield return new WaitForSeconds(wait);
                MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserTutorialStep((sbyte)GameMgr.eMainTutorial.SecondPlayTutorial_Complete);
                NextState();
            }
            else
            {
                SetState(ePlayTutorialState.RollTheDice_DiceDouble);
            }
            yield return null;
        }

        IEnumerator EndTutorial_DiceDouble()
        {
            // Reports SecondPlayTutorial_End and stays in this state.
            MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserTutorialStep((sbyte)GameMgr.eMainTutorial.SecondPlayTutorial_End);
            yield return null;
        }
    }
}
