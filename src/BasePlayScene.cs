/*
 * Runs one board match on the client: it loads the map, players, effects and chance card boxes,
 * then reacts to server packets for turns, dice, carriage moves, attacks, skills, buffs, coins and
 * the end of the game. Start registers loader coroutines with LoadingScene and hands
 * SetupAllPlayer to StartLoading. SetupAllPlayer then either rebuilds a reconnected match through
 * ReEnterGame or prepares the intro. After setup, each handler finds players in listPlayer by slot
 * and carriages in listCarriage by index, updates them, and then often releases the game server
 * lock through ServerProxyMgr. Some handlers release the lock at once, some after a delay through
 * Invoke or a coroutine, and some leave it held for a later step. Skill state that several
 * handlers share lives in UsingSkillPlayer, UsingSkillPawn and TargetPlayer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

namespace DiceClient
{
    /// <summary>
    /// Abstract base that the rest of the client reaches through
    /// MonoSingleton&lt;BasePlayScene&gt;.Instance; EndGame itself goes through that path.
    /// Subclasses can override Start, LoadMap, LoadAllPlayer and SetupAllPlayer, and they fill the
    /// empty hooks NextState, EndComment and OnEndTutorialStep.
    /// </summary>
    public abstract class BasePlayScene : MonoSingleton<BasePlayScene>
    {
        /// <summary>
        /// LoadPlayer reads color[index] for every room index below GetPlayerCount, so the array
        /// needs at least that many entries.
        /// </summary>
        public Color[] color { get; set; }
        public Color[] teamColor { get; set; }
        /// <summary>
        /// The four dice position arrays go to players by their position in listPlayer, first to
        /// fourth, in SetupAllPlayer.
        /// </summary>
        public GameObject[] player1DicesPos { get; set; }
        public GameObject[] player2DicesPos { get; set; }
        public GameObject[] player3DicesPos { get; set; }
        public GameObject[] player4DicesPos { get; set; }
        public GameObject bgDark { get; set; }

        /// <summary>
        /// PlayUseSkillEffect sets UsingSkillPlayer and UsingSkillPawn. EndCollect, SetNoUseSkill
        /// and SetDiceCurse end the skill on UsingSkillPlayer. SetNoMovement and OnUseMoveSkill
        /// pass UsingSkillPawn on as the source of the effect.
        /// </summary>
        public eAttackType AttackType { get; set; }
        public Player UsingSkillPlayer { get; set; }
        public Pawn UsingSkillPawn { get; private set; }
        /// <summary>
        /// PlayerMana compares the player gaining mana with TargetPlayer to decide whether to lock
        /// and end the skill later. EndCollect sets it back to null.
        /// </summary>
        public Player TargetPlayer { get; set; }

        protected GameObject map;
        /// <summary>
        /// The player whose turn is running. StartBeginTurn and ReEnterGame set it, and
        /// OnUseMoveSkill and the chance card callback read it.
        /// </summary>
        private Player currentPlayer;

        protected UIPlay uiPlay;
        private UIPlayResult_2 uiResult;

        /// <summary>
        /// ReEnterGame sets this from the snapshot and mirrors it into GameMgr.Ante.
        /// </summary>
        protected long ante;
        protected long bettingMoney; // 판돈

        /// <summary>
        /// Picks received in the current ordering round. OnSelectOrderingCard sets it back to zero
        /// when it reaches the player count.
        /// </summary>
        private int orderingCardCount;
        /// <summary>
        /// Becomes true once CheckAutoTime has fired. After that, CancelSelectOrderingCard picks a
        /// card automatically again.
        /// </summary>
        private bool autoSelectOrderingCard;
        /// <summary>
        /// Handle of the running CheckAutoTime coroutine, or null. BeginTurn stops and clears it,
        /// and ShowOrderingCards starts a new one only while it is null.
        /// </summary>
        private Coroutine crAutoSelectOrderingCard;
        /// <summary>
        /// Pool of chance box objects, created with two instances in LoadChanceCardBox.
        /// EndChanceCard returns a single box here, and ReEnterGame returns all of them.
        /// </summary>
        private ObjectPool poolChanceCardBox = new ObjectPool();
        /// <summary>
        /// Keyed by board node id. EndChanceCard removes single entries; loading and re-entry clear
        /// the whole map.
        /// </summary>
        private Dictionary<int, GameObject> dicChanceCardBox = new Dictionary<int, GameObject>();
        private int gameTurnCount;
        /// <summary>
        /// Counts turn starts within the current round; BeginTurn rolls it over into gameTurnCount.
        /// </summary>
        private int playerTurnCount;

        private sOnUseChanceCard backupOnUseChanceCard;

        // ************************************************
        // 유지하는 카드 제거
        // ************************************************
        private int askKeepCardCount;
        private int askKeepCardTotalCount;

        private ChanceCardBoxMgr chanceCardBoxMgr = new ChanceCardBoxMgr();

        /// <summary>
        /// Pawns that stood on the target carriage's node in the latest PositionChange.
        /// </summary>
        private List<Pawn> listTargetPawn;

        /// <summary>
        /// Players in load order. A player's list position and its slot can differ, so
        /// GetPlayerByIndex and GetPlayerBySlot are not interchangeable.
        /// </summary>
        protected List<Player> listPlayer = new List<Player>();
        /// <summary>
        /// Carriages alive on the board, looked up by Index. Handlers remove a carriage when it
        /// completes, dies or is merged into another.
        /// </summary>
        protected List<Carriage> listCarriage = new List<Carriage>();

        /// <summary>
        /// False from Start on; ShowResult sets it to true.
        /// </summary>
        private bool bEndGame;

        protected BasePlayScene() { }
        /// <summary>
        /// If the current UI is not UIPlay, this returns before any loading is registered.
        /// Otherwise it queues loaders for players, common effects, the map and chance card boxes,
        /// resets the ordering card state and the camera, and then calls StartLoading.
        /// SetupAllPlayer, passed to StartLoading, reads the players that these loaders create, so
        /// the registrations must come before that call.
        /// </summary>
        protected virtual void Start()
        {
            bEndGame = false;

            uiPlay = MonoSingleton<UIMgr>.Instance.GetCurrentUI<UIPlay>();
            if (uiPlay == null)
            {
                return;
            }
            gameTurnCount = 0;

            // Cleared here; the LoadMap coroutine sets it again from the instantiated map.
            StartMap = null;

            MonoSingleton<SoundManager>.Instance.PlayLoop("BGM_play", 0.8f);

            LoadAllPlayer();

            LoadCommonEffects();
            LoadMap();

            LoadChanceCardBox();

            orderingCardCount = 0;
            autoSelectOrderingCard = false;
            crAutoSelectOrderingCard = null;
            MonoSingleton<CameraController>.Instance.ResetPos();

            MonoSingleton<LoadingScene>.Instance.StartLoading(SetupAllPlayer);
        }

        public StartMap StartMap { get; private set; }

        /// <summary>
        /// Only registers the coroutine overload with LoadingScene; that overload does not use the
        /// -1 arguments.
        /// </summary>
        protected virtual void LoadMap()
        {
            MonoSingleton<LoadingScene>.Instance.Register(LoadMap, -1, -1);
        }

        /// <summary>
        /// Looks up the local user's channel to get the map prefab name. If the channel has no base
        /// entry, it stops without creating anything, and map and StartMap stay unset.
        /// </summary>
        private IEnumerator LoadMap(int arg1, int arg2)
        {
            string mapName;
            {
                ChannelTable.Base.Param cb = MonoSingleton<GameMgr>.Instance.GameTableData.ChannelData.FindBase(MonoSingleton<GameMgr>.Instance.MyInfo.Channel);
                if (cb == null)
                    yield break;
                mapName = cb.MapModel;
            }
            map = MonoSingleton<ResourceMgr>.Instance.Instantiate(mapName, false);
            StartMap = map.GetComponent<StartMap>();
            yield return null;
        }

        /// <summary>
        /// Registers one LoadPlayer step per room player and passes the room index as the first
        /// argument. listPlayer is cleared first so that a second call does not keep players from
        /// an earlier load.
        /// </summary>
        protected virtual void LoadAllPlayer()
        {
            listPlayer.Clear();

            int playerCount = MonoSingleton<GameMgr>.Instance.GetPlayerCount();
            for (int i = 0; i < playerCount; i++)
            {
                MonoSingleton<LoadingScene>.Instance.Register(LoadPlayer, i, -1);
            }
        }

        /// <summary>
        /// Creates a Player from the prefab and initializes it with the room entry at this index,
        /// the matching color and this scene's transform as parent. If the room entry is missing or
        /// instantiation fails, nothing is added, so listPlayer can end up shorter than the player
        /// count.
        /// </summary>
        private IEnumerator LoadPlayer(int index, int arg2)
        {
            RoomPlayer roomPlayer = MonoSingleton<GameMgr>.Instance.GetPlayer(index);
            if (roomPlayer != null)
            {
                Player player = MonoSingleton<ResourceMgr>.Instance.Instantiate<Player>("Prefab/Play/Player.prefab", false);
                if (player != null)
                {
                    player.Init(roomPlayer, color[index], transform, index);
                    listPlayer.Add(player);
                }
            }

            yield return null;
        }

        /// <summary>
        /// Two loader steps, registered in this order: the first creates the box pool, the second
        /// the box items.
        /// </summary>
        private void LoadChanceCardBox()
        {
            MonoSingleton<LoadingScene>.Instance.Register(LoadChanceCardBox, -1, -1);
            MonoSingleton<LoadingScene>.Instance.Register(LoadChanceCardItems, -1, -1);
        }

        private IEnumerator LoadChanceCardBox(int arg1, int arg2)
        {
            dicChanceCardBox.Clear();
            poolChanceCardBox.Create("ChanceCardBox", "Prefab/Play/ChanceBox.prefab", 2, true, null);

            yield return null;
        }

        private IEnumerator LoadChanceCardItems(int arg1, int arg2)
        {
            chanceCardBoxMgr.CreateBox();

            yield return null;
        }

        
        /// <summary>
        /// Gives each loaded player its dice positions by list position, tells LocalRePlay in
        /// replay mode, then chooses how the match starts. Outside the tutorial, a missing
        /// GameServerProxy disables the UI root, shows a disconnect popup whose button goes to the
        /// title scene, and stops. In the tutorial, steps before InsertName prepare the intro and
        /// play the map intro; later steps skip the intro and go straight to NextState.
        /// </summary>
        protected virtual void SetupAllPlayer()
        {
            GameObject[] posArr = null;

            for (int i = 0; i < listPlayer.Count; i++)
            {
                // Indexes 0 to 3 map to the four arrays in order; an index past 3 keeps the array
                // chosen for the previous player.
                if (i == 0)
                {
                    posArr = player1DicesPos;
                }
                else if (i == 1)
                {
                    posArr = player2DicesPos;
                }
                else if (i == 2)
                {
                    posArr = player3DicesPos;
                }
                else if (i == 3)
                {
                    posArr = player4DicesPos;
                }

                listPlayer[i].Setup(posArr);
            }

            // Replay
            if (MonoSingleton<AppMgr>.Instance.ReplayMode)
            {
                MonoSingleton<LocalRePlay>.Instance.PlaySceneLoadEnd();
            }

            if (MonoSingleton<GameMgr>.Instance.IsTutorial() == false)
            {
                GameServerProxy gameServerProxy = MonoSingleton<ServerProxyMgr>.Instance.GameServerProxy;
                if (gameServerProxy == null)
                {
                    MonoSingleton<UIMgr>.Instance.EnableRootDisable(false);
                    MonoSingleton<UIMgr>.Instance.ShowPopup(UIPopup.eType.OneButton, UIPopup.eMsgType.Default
                        , NJGLocalization.Get("ui_disconnect_reenter"), ServerProxyMgr.EnterTitleScene, null);

                    return;
                }

                // On reconnect the snapshot is restored instead of playing the intro. A normal
                // start reports loading done (a replay has no server to report to) and prepares
                // the intro.
                if (gameServerProxy.ReEnter)
                {
                    MonoSingleton<PlayDirector>.Instance.Init();
                    ReEnterGame(gameServerProxy.BattleInfo, gameServerProxy.CarriageInfos
                    , gameServerProxy.VisionInfos, gameServerProxy.MineOnNodeIds, gameServerProxy.SpringOnNodeIds
                    , gameServerProxy.ChanceCardNodeIds, gameServerProxy.ChanceCardIds, gameServerProxy.PlayerInfos);
                }
                else
                {
                    if (MonoSingleton<AppMgr>.Instance.ReplayMode == false)
                        MonoSingleton<ServerProxyMgr>.Instance.GameServerProxy.ReqEndLoading();
                    InitIntro();
                }
            }
            else
            {
                if (MonoSingleton<GameMgr>.Instance.MainTutorial < GameMgr.eMainTutorial.InsertName)
                {
                    InitIntro();
                    StartCoroutine(MapIntro());
                }
                else
                {
                    MonoSingleton<PlayDirector>.Instance.Init();
                    uiPlay.SkipIntro();
                    NextState();
                }
            }
        }

        /// <summary>
        /// Registers one LoadEff step per row of the common effect table, passing the row's name,
        /// path and count. Null rows are skipped.
        /// </summary>
        protected void LoadCommonEffects()
        {
            List<CommonEffectTable.Base.Param> bases = MonoSingleton<GameMgr>.Instance.GameTableData.CommonEffectData.Bases;
            for (int index = 0; index < bases.Count; index++)
            {
                CommonEffectTable.Base.Param cp = bases[index];
                if (cp == null)
                    continue;
                MonoSingleton<LoadingScene>.Instance.Register(LoadEff, cp.Name, cp.Path, cp.Count);
            }
        }

        /// <summary>
        /// Asks EffectMgr to create count instances of the effect under the given name, then yields
        /// one frame.
        /// </summary>
        protected IEnumerator LoadEff(string name, string path, int count)
        {
            MonoSingleton<EffectMgr>.Instance.Create(name, path, count);
            yield return null;
        }

        /// <summary>
        /// Works by position in load order, not by slot. An index out of range returns null.
        /// </summary>
        public Player GetPlayerByIndex(int index)
        {
            if (index < 0 || index >= listPlayer.Count)
            {
                return null;
            }

            return listPlayer[index];
        }

        /// <summary>
        /// Rejects slots outside 0 to Count-1 before searching, then returns the first player whose
        /// Info.slot matches, or null. With three loaded players, for example, slot 3 returns null
        /// without a search.
        /// </summary>
        public Player GetPlayerBySlot(int slot)
        {
            if (slot < 0 || slot >= listPlayer.Count)
            {
                return null;
            }

            return listPlayer.Find(x => x.Info.slot == slot);
        }

        /// <summary>
        /// Picks uniformly among players whose slot differs from the local slot. Returns null when
        /// there is no such player, for example when only the local player is loaded.
        /// </summary>
        public Player GetRandomOtherPlayer()
        {
            List<Player> list = listPlayer.FindAll(x => x.Slot != MonoSingleton<GameMgr>.Instance.MySlot);
            if (list.Count > 0)
            {
                return list[UnityEngine.Random.Range(0, list.Count)];
            }

            return null;
        }

        /// <summary>
        /// Returns the listPlayer position of the player holding this slot, or -1. It uses the same
        /// 0 to Count-1 range check as GetPlayerBySlot. UpdateCoin passes the result to
        /// PlayDirector.
        /// </summary>
        public int GetPlayerListIndex(int slot)
        {
            if (slot < 0 || slot >= listPlayer.Count)
            {
                return -1;
            }

            for (int i = 0; i < listPlayer.Count; i++)
            {
                if (listPlayer[i].Info.slot == slot)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the first player on teamIndex whose slot is not mySlot, or null when the team
        /// has no one else.
        /// </summary>
        public Player GetMyTeamPlayer(int teamIndex, int mySlot)
        {
            Player player = listPlayer.Find(x => (x.Slot != mySlot && x.TeamIndex == teamIndex));

            return player;
        }

        /// <summary>
        /// Both team queries build a new list on each call. This one includes the local player when
        /// they are on the team; GetOpponentPlayers returns everyone on any other team.
        /// </summary>
        public List<Player> GetMyTeamPlayers(int teamIndex)
        {
            List<Player> list = listPlayer.FindAll(x => x.TeamIndex == teamIndex);

            return list;
        }

        public List<Player> GetOpponentPlayers(int teamIndex)
        {
            List<Player> list = listPlayer.FindAll(x => x.TeamIndex != teamIndex);

            return list;
        }

        /// <summary>
        /// Only a false argument has an effect: it clears the play message. Most packet handlers
        /// call it with false before showing their result.
        /// </summary>
        public void ActiveBgDark(bool active)
        {
            if (active == false)
            {
                uiPlay.SetMsg(string.Empty, 0.0f);
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so any change the caller makes also changes the
        /// scene's players.
        /// </summary>
        public List<Player> GetAllPlayers()
        {
            return listPlayer;
        }

        public void ResetAllPlayerTurn()
        {
            for (int i = 0; i < listPlayer.Count; i++)
            {
                listPlayer[i].ResetTurn();
            }
        }

        /// <summary>
        /// Stops the ordering card timer first so that an auto-pick cannot fire once turns have
        /// begun. The game turn advances once per full round: with 4 players the counter goes to 1,
        /// 2 and 3, and on the fourth call it reaches 4, resets to 0 and gameTurnCount rises by
        /// one. The turn start itself waits in StartBeginTurn, but every other player's info panel
        /// is dimmed right away.
        /// </summary>
        public void BeginTurn(sOnSimplePlayerSlot onBeginTurn)
        {
            if (crAutoSelectOrderingCard != null)
            {
                StopCoroutine(crAutoSelectOrderingCard);
                crAutoSelectOrderingCard = null;
            }

            ++playerTurnCount;
            if (playerTurnCount >= listPlayer.Count)
            {
                playerTurnCount = 0;
                ++gameTurnCount;
            }

            uiPlay.SetGameTurn(gameTurnCount);
            StartCoroutine(StartBeginTurn(onBeginTurn));

            bool isMyTurn = onBeginTurn.playerSlot == MonoSingleton<GameMgr>.Instance.MySlot;
            {
                for (int i = 0; i < listPlayer.Count; ++i)
                {
                    if (listPlayer[i].Slot == onBeginTurn.playerSlot)
                    {
                        listPlayer[i].GetUIPlayerInfo().ShowDark(false);
                    }
                    else
                    {
                        listPlayer[i].GetUIPlayerInfo().ShowDark(true);
                    }
                }

                // The my-turn banner appears only for the local player's turn and never in the
                // tutorial.
                if (isMyTurn == true && MonoSingleton<GameMgr>.Instance.IsTutorial() == false)
                {
                    uiPlay.ShowMyturn();
                }
            }
        }

        // ************************************************
        // ♥ 파워
        // ************************************************
        public void PlayerMana(int playerSlot, float mana)
        {
            ActiveBgDark(false);

            Player player = GetPlayerBySlot(playerSlot);
            if (player == null)
            {
                return;
            }

            //= 카드보상 처리
            if (uiPlay.uiChanceCardPanel.IsManaChargeCard == true)
            {
                uiPlay.uiChanceCardPanel.IsManaChargeCard = false;
                MonoSingleton<ServerProxyMgr>.Instance.GameServerLock();
                // Invoke calls the method by its name, so renaming EndCollect would silently break
                // this and the other Invoke calls.
                Invoke("EndCollect", 1.2f);
            }

            bool changeEffectPos = false;
            if (TargetPlayer == player)
            {
                changeEffectPos = true;
                MonoSingleton<ServerProxyMgr>.Instance.GameServerLock();
                Invoke("EndCollect", Constants.EFF_Mana_DURATION);
            }

            player.AddMana(mana, changeEffectPos);
        }

        /// <summary>
        /// Outside the tutorial, it waits frame by frame until the ordering card phase has ended,
        /// which holds back a turn start that arrives during ordering. It then resets every
        /// player's turn state, begins the turn for the slot in the packet, and releases the lock
        /// even when that slot has no player.
        /// </summary>
        public IEnumerator StartBeginTurn(sOnSimplePlayerSlot onSimplePlayerSlot)
        {
            if (MonoSingleton<GameMgr>.Instance.IsTutorial() == false)
            {
                while (uiPlay.IsEndOrderingCard() == false)
                {
                    yield return null;
                }
            }

            ResetAllPlayerTurn();
            currentPlayer = GetPlayerBySlot(onSimplePlayerSlot.playerSlot);
            if (currentPlayer != null)
            {
                bool isMyTurn = onSimplePlayerSlot.playerSlot == MonoSingleton<GameMgr>.Instance.MySlot;
                currentPlayer.BeginTurn(isMyTurn);
            }

            MonoSingleton<ServerProxyMgr>.Instance.GameServerUnlock();
        }

        /// <summary>
        /// Starts the roll timer, which is longer for beginners. Only the owner of the dice gets
        /// the roll UI; every other client shows a status line for that player.
        /// </summary>
        public void ShowUIRollTheDice(sOnSimplePlayerSlot onSimplePlayerSlot)
        {
            bool isMyDice = onSimplePlayerSlot.playerSlot == MonoSingleton<GameMgr>.Instance.MySlot;
            Player player = GetPlayerBySlot(onSimplePlayerSlot.playerSlot);
            if (player == null)
            {
                return;
            }

            if (MonoSingleton<GameMgr>.Instance.IsBeginner)
            {
                uiPlay.StartTimer(player, Constants.ROLL_THE_DICE_TIME_FOR_BEGINNER);
            }
            else
            {
                uiPlay.StartTimer(player, Constants.ROLL_THE_DICE_TIME);
            }

            if (isMyDice)
            {
                player.ShowUIRollTheDice(true);
            }
            else
            {
                player.ShowStatus(NJGLocalization.Get("ui_player_status_dice"));
            }
        }

        /// <summary>
        /// The lucky number animation plays only for the local player's own roll, only when not in
        /// auto mode, and only when luckyNumber is not -1. It finishes before the roll UI hides.
        /// Faces 4 and 4 set DoubleDice; 4 and 2 clear it. Only the first two entries of diceNumber
        /// are used.
        /// </summary>
        public IEnumerator ShowDices(sOnDiceNumber onDiceNumber)
        {
            Player player = GetPlayerBySlot(onDiceNumber.playerSlot);
            if (player != null)
            {
                // ************************************************
                // 행운의 숫자
                // ************************************************

                uiPlay.HideMyTurn();

                if (player.IsMine && onDiceNumber.luckyNumber != -1 && player.IsAuto == false)
                {
                    yield return StartCoroutine(uiPlay.ShowLucky());
                }

                // ************************************************

                uiPlay.HideUIRollTheDice();

                if (onDiceNumber.diceNumber[0] == onDiceNumber.diceNumber[1])
                {
                    player.DoubleDice = true;
                }
                else
                {
                    player.DoubleDice = false;
                }

                player.ShowDices(new int[] { onDiceNumber.diceNumber[0], onDiceNumber.diceNumber[1] }, onDiceNumber.chanceCardIds);
            }
        }

        /// <summary>
        /// Hides every pawn icon and its skill widget, then shifts each info panel's animation root
        /// away from its place. The first player's root moves down by 200, so y 0 becomes -200.
        /// Every other root moves up by 150 because -150 is subtracted, so y 0 becomes 150.
        /// </summary>
        public void InitIntro()
        {
            float applyPosY = 200;
            float applyPosEnemyY = -150;

            int playerSlotCount = MonoSingleton<GameMgr>.Instance.GetPlayerCount();
            for (int i = 0; i < playerSlotCount; i++)
            {
                // Players are taken by load index from 0 to the room's player count.
                Player player = GetPlayerByIndex(i);
                UIPlayerInfo uiPlayerInfo = player.GetUIPlayerInfo();
                for (int j = 0; j < uiPlayerInfo.lUIPawn.Length; j++)
                {
                    uiPlayerInfo.lUIPawn[j].gameObject.SetActive(false);
                    if (uiPlayerInfo.lUIPawn[j].uiSkill != null)
                    {
                        uiPlayerInfo.lUIPawn[j].uiSkill.Active(false);
                    }
                }

                if (i == 0)
                {
                    Vector3 pos = uiPlayerInfo.animRoot.transform.localPosition;
                    pos.y -= applyPosY;
                    uiPlayerInfo.animRoot.transform.localPosition = pos;
                }
                else
                {
                    Vector3 pos = uiPlayerInfo.animRoot.transform.localPosition;
                    pos.y -= applyPosEnemyY;
                    uiPlayerInfo.animRoot.transform.localPosition = pos;
                }
            }
        }

        /// <summary>
        /// Hides the waiting indicator. The intro then starts at the end of the frame, with the
        /// maximum game turn and time 0.
        /// </summary>
        public void StartIntro()
        {
            uiPlay.ShowWaiting(false);
            StartCoroutine(StartPlayIntro());
        }

        IEnumerator StartPlayIntro()
        {
            yield return new WaitForEndOfFrame();

            StartCoroutine(PlayIntro(Constants.MAX_GAME_TURN, 0));
        }

        /// <summary>
        /// If the map has a StartMap, this plays it and waits each frame until it stops. In the
        /// tutorial it then waits half a second and moves the tutorial on with NextState.
        /// </summary>
        IEnumerator MapIntro()
        {
            StartMap startMap = map.GetComponent<StartMap>();
            if (startMap != null)
            {
                startMap.Play();

                while (startMap.IsPlaying == true)
                {
                    yield return null;
                }
            }

            if (MonoSingleton<GameMgr>.Instance.IsTutorial())
            {
                yield return new WaitForSeconds(0.5f);
                NextState();
            }
        }

        /// <summary>
        /// Resets PlayDirector, waits for the map intro, then starts the UI intro without waiting
        /// for it to finish.
        /// </summary>
        public IEnumerator PlayIntro(int turn, long time)
        {
            MonoSingleton<PlayDirector>.Instance.Init();

            yield return StartCoroutine(MapIntro());

            StartCoroutine(uiPlay.IEPlayIntro(turn, time));
        }

        public void ShowOrderingCards()
        {
            uiPlay.ShowOrderingCards();

            // Only one auto-select timer runs at a time, so repeated calls do not stack timers; a
            // replay picks none, its recorded picks play.
            if (crAutoSelectOrderingCard == null && MonoSingleton<AppMgr>.Instance.ReplayMode == false)
            {
                crAutoSelectOrderingCard = StartCoroutine(CheckAutoTime());
            }
        }

        /// <summary>
        /// Each pick updates the UI and counts toward the round. When the count reaches the room's
        /// player count, for example the fourth pick with four players, the counter resets and the
        /// UI is told that selection is over. ReEnterGame also calls this to replay picks that were
        /// already made.
        /// </summary>
        public void OnSelectOrderingCard(sOnSelectOrderingCard onSelectOrderingCard)
        {
            uiPlay.OnSelectOrderingCard(onSelectOrderingCard);

            ++orderingCardCount;
            if (orderingCardCount >= MonoSingleton<GameMgr>.Instance.GetPlayerCount())
            {
                orderingCardCount = 0;
                uiPlay.EndSelectOrderingCardIndex();
            }
        }

        /// <summary>
        /// After SELECT_ORDERING_CARD_TIME seconds, this sets the auto flag and asks the UI to
        /// pick. The handle in crAutoSelectOrderingCard is not cleared here, so ShowOrderingCards
        /// will not start a second timer until BeginTurn clears it.
        /// </summary>
        IEnumerator CheckAutoTime()
        {
            yield return new WaitForSeconds(Constants.SELECT_ORDERING_CARD_TIME);

            autoSelectOrderingCard = true;
            uiPlay.AutoOrderingCardSelect();
        }

        /// <summary>
        /// Undoes the UI selection. If the local player exists and the auto timer has already
        /// fired, a card is picked again automatically right away.
        /// </summary>
        public void CancelSelectOrderingCard()
        {
            uiPlay.CancelSelectOrderingCard();

            Player player = GetPlayerBySlot(MonoSingleton<GameMgr>.Instance.MySlot);
            if (player == null)
            {
                return;
            }

            if (autoSelectOrderingCard == true)
            {
                uiPlay.AutoOrderingCardSelect();
            }
        }

        /// <summary>
        /// Returns the first carriage with this Index, or null.
        /// </summary>
        public Carriage GetCarriage(int index)
        {
            Carriage carriage = listCarriage.Find(x => x.Index == index);
            if (carriage == null)
            {
                return null;
            }

            return carriage;
        }

        /// <summary>
        /// If a carriage with this index is already in the list, it is left as it is and not moved
        /// again. With onlyCreate set, the carriage is registered without starting its movement.
        /// </summary>
        public void CreateCarriage(sOnGAMoveDiceStart onGAMoveDiceStart, bool onlyCreate = false)
        {
            // 미리 생성된 캐리지
            Carriage carriage = listCarriage.Find(x => x.Index == onGAMoveDiceStart.carriageIndex);
            if (carriage != null)
            {
                return;
            }

            carriage = new Carriage(onGAMoveDiceStart);

            listCarriage.Add(carriage);

            if (onlyCreate == false)
            {
                StartMove(carriage);
            }
        }

        /// <summary>
        /// Splits the original carriage of the named pawn, registers a new carriage built from the
        /// packet, and jumps that carriage's original main pawn straight to nodeId. A missing
        /// player or pawn stops before anything changes.
        /// </summary>
        public void CreateCarriage(sOnGAMoveSeparate onGAMoveSeparate)
        {
            Player player = GetPlayerBySlot(onGAMoveSeparate.playerSlot);
            if (player == null)
            {
                return;
            }

            Pawn pawn = player.GetPawn(onGAMoveSeparate.pawnSlot);
            if (pawn == null)
            {
                return;
            }

            pawn.MyCarriage.OriginMainPawn.MyCarriage.Separate();

            Carriage carriage = new Carriage(onGAMoveSeparate);
            listCarriage.Add(carriage);

            carriage.OriginMainPawn.JumpToNode(onGAMoveSeparate.nodeId, false, null);
        }

        /// <summary>
        /// Merges the source carriage into the destination. The source is removed from listCarriage
        /// first, so from then on its index no longer resolves. Both carriages must exist;
        /// otherwise nothing happens and the lock is not released.
        /// </summary>
        public void CombineCarriage(sOnGACombine onGACombine)
        {
            Carriage destCarriage = GetCarriage(onGACombine.destCarriageIndex);
            if (destCarriage == null)
            {
                return;
            }

            Carriage srcCarriage = GetCarriage(onGACombine.srcCarriageIndex);
            if (srcCarriage == null)
            {
                return;
            }

            listCarriage.Remove(srcCarriage);

            destCarriage.Combine(srcCarriage);

            // Combine 서버패킷은 특별히 클라 Unlock 함수가 없어서 여기서 함
            MonoSingleton<ServerProxyMgr>.Instance.GameServerUnlock();
        }

        /// <summary>
        /// Starts the action timer. For the local player it shows the arrow prompt on the info
        /// panel; for everyone else it shows that player's movable nodes.
        /// </summary>
        public void ShowMovableNode(sOnSimplePlayerSlot onSimplePlayerSlot)
        {
            Player player = GetPlayerBySlot(onSimplePlayerSlot.playerSlot);
            if (player == null)
            {
                return;
            }

            if (MonoSingleton<GameMgr>.Instance.IsBeginner)
            {
                uiPlay.StartTimer(player, Constants.ACTION_TIME_FOR_BEGINNER);
            }
            else
            {
                uiPlay.StartTimer(player, Constants.ACTION_TIME);
            }

            if (player.IsMine)
            {
                player.GetUIPlayerInfo().ShowArrow();
            }
            else
            {
                player.ShowMovableNode(true);
            }
        }

        /// <summary>
        /// Applies the move packet to the existing carriage and then starts it moving. An unknown
        /// carriage index is ignored.
        /// </summary>
        public void StartMove(sOnGAMoveDice onGAMoveDice)
        {
            Carriage carriage = GetCarriage(onGAMoveDice.carriageIndex);
            if (carriage == null)
            {
                return;
            }

            carriage.Update(onGAMoveDice);

            StartMove(carriage);
        }

        /// <summary>
        /// Movement runs as a coroutine that the carriage's main player provides.
        /// </summary>
        void StartMove(Carriage carriage)
        {
            StartCoroutine(carriage.MainPlayer.StartMove(carriage));
        }

        /// <summary>
        /// Returns how long the completion takes, so the caller can wait that long, or 0 when the
        /// index is unknown. The carriage leaves the list right after its completion starts.
        /// </summary>
        public float CompleteCarriage(sOnGAComplete onGAComplete, bool skipAni = false)
        {
            Carriage carriage = GetCarriage(onGAComplete.carriageIndex);
            if (carriage == null)
            {
                return 0.0f;
            }

            float completeTime = carriage.MainPlayer.CompletePawn(carriage, skipAni);
            listCarriage.Remove(carriage);

            return completeTime;
        }

        /// <summary>
        /// Both carriages must exist. The target leaves the list before the attack plays, so later
        /// packets that name it find nothing. The final false marks a plain attack;
        /// LeapAttackCarriage passes true.
        /// </summary>
        public void AttackCarriage(sOnGADeathMoveAt onGADeathMoveAt)
        {
            Carriage attackerCarriage = GetCarriage(onGADeathMoveAt.attackerCarriageIndex);
            if (attackerCarriage == null)
            {
                return;
            }

            Carriage targetCarriage = GetCarriage(onGADeathMoveAt.carriageIndex);
            if (targetCarriage == null)
            {
                return;
            }

            listCarriage.Remove(targetCarriage);

            attackerCarriage.MainPlayer.StartAttack(attackerCarriage, targetCarriage, false);
        }

        /// <summary>
        /// The carriage leaves the list before its owner plays the mine hit for the original main
        /// pawn.
        /// </summary>
        public void StepOnMine(sOnGADeathMine onGADeathMine)
        {
            Carriage targetCarriage = GetCarriage(onGADeathMine.carriageIndex);
            if (targetCarriage == null)
            {
                return;
            }

            listCarriage.Remove(targetCarriage);

            targetCarriage.MainPlayer.StepOnMine(targetCarriage.OriginMainPawn.Index);
        }

        /// <summary>
        /// Routes the kill to the handler for the skill id once the attacker is found; any other
        /// skill id does nothing here.
        /// </summary>
        public void AttackBySkill(sOnGADeathSkill onGADeathSkill)
        {
            Carriage attackerCarriage = GetCarriage(onGADeathSkill.attackerCarriageIndex);
            if (attackerCarriage == null)
            {
                return;
            }

            if (onGADeathSkill.skillIndex == (int)eSkillId.RangedAttack/* 원거리 */)
            {
                RangeAttackCarriage(onGADeathSkill);
            }
            else if (onGADeathSkill.skillIndex == (int)eSkillId.LeapAttack/* 리프 어택 */)
            {
                LeapAttackCarriage(onGADeathSkill);
            }
            else if (onGADeathSkill.skillIndex == (int)eSkillId.LineAttack/* 라인 어택 */)
            {
                // 여기서는 LineAttackCarriage를 호출해서 Unlock하는게 아닌 라인의 조각상을 흔들게하고 바로 Unlock한다.
                MonoSingleton<ServerProxyMgr>.Instance.GameServerUnlock();
                LineAttackCarriage(onGADeathSkill);
            }
        }

        /// <summary>
        /// Both carriages must exist. The attacker's main pawn then plays the ranged attack at the
        /// target, which has already left the list.
        /// </summary>
        void RangeAttackCarriage(sOnGADeathSkill onGADeathSkill)
        {
            Carriage attackerCarriage = GetCarriage(onGADeathSkill.attackerCarriageIndex);
            if (attackerCarriage == null)
            {
                return;
            }

            Carriage targetCarriage = GetCarriage(onGADeathSkill.carriageIndex);
            if (targetCarriage == null)
            {
                return;
            }

            ActiveBgDark(false);

            listCarriage.Remove(targetCarriage);

            attackerCarriage.MainPawn.StartRangeAttack(targetCarriage);
        }

        /// <summary>
        /// Same lookups and removal as the ranged attack, but it plays through the main player's
        /// StartAttack with the leap flag set.
        /// </summary>
        void LeapAttackCarriage(sOnGADeathSkill onGADeathSkill)
        {
            Carriage attackerCarriage = GetCarriage(onGADeathSkill.attackerCarriageIndex);
            if (attackerCarriage == null)
            {
                return;
            }

            Carriage targetCarriage = GetCarriage(onGADeathSkill.carriageIndex);
            if (targetCarriage == null)
            {
                return;
            }

            ActiveBgDark(false);

            listCarriage.Remove(targetCarriage);

            attackerCarriage.MainPlayer.StartAttack(attackerCarriage, targetCarriage, true);
        }

        void LineAttackCarriage(sOnGADeathSkill onGADeathSkill)
        {
            Carriage attackerCarriage = GetCarriage(onGADeathSkill.attackerCarriageIndex);
            if (attackerCarriage == null)
            {
                return;
            }

            Carriage targetCarriage = GetCarriage(onGADeathSkill.carriageIndex);
            if (targetCarriage == null)
            {
                return;
            }

            ActiveBgDark(false);

            listCarriage.Remove(targetCarriage);

            // 라인에 있는 정적 Pawn에게 이펙트
            Board.Instance.PlayLineAttack(attackerCarriage.MainPawn.GetCurNodeId());

            // 라인 어택을 한 캐리지의 Pawn이 죽는 시간을 구한뒤 그걸 쓰기위해
            // 일단 Pawn.Hit에서 바로 Pawn을 죽이지 않고 Pawn에게 Death 액션을 부여만 하고 시간값을 뽑아낸다.
            float time = 0.0f;
            foreach (Pawn pawn in targetCarriage.GetPawnIterator())
            {
                // 여기서 Death 액션을 생성만하고 리턴값인 time은 Death 값의 포멧시간
                // 여러 Pawn의 Death 포멧시간 중 제일 긴 값으로 대기시간을 줘야 하므로 각 Pawn의 Death 액션 포멧시간 중 
                // 제일 큰 값을 구해놔야 한다.
                float pawnDeathFormatTime = pawn.Hit(null);
                // For example, Death times of 0.8 and 1.5 seconds make the wait 1.5 seconds; with
                // an empty carriage the wait stays 0.
                if (pawnDeathFormatTime > time)
                {
                    time = pawnDeathFormatTime;
                }
            }

            // 위에서 만들어진 Pawn의 Death 액션들이 Play되게 한다.
            // 그리고 바로 스킬을 쓴 Player에게 스킬 사용이 끝났다는 처리를 한다.
            StartCoroutine(DelayEndUseSkill(time, attackerCarriage.MainPlayer));
        }

        /// <summary>
        /// Passes the score from the packet to the player in that slot; an unknown slot is ignored.
        /// </summary>
        public void KeepAddScore(sOnGAUpdateScore onGAUpdateScore)
        {
            Player player = GetPlayerBySlot(onGAUpdateScore.playerSlot);
            if (player == null)
            {
                return;
            }

            player.KeepAddScore(onGAUpdateScore.score);
        }

        /// <summary>
        /// Lets the player in that slot act on the chance card before moving.
        /// </summary>
        public void AskUseBeforeChanceCard(sAskUseChanceCard askUseChanceCard)
        {
            Player player = GetPlayerBySlot(askUseChanceCard.playerSlot);
            if (player == null)
            {
                return;
            }

            player.ActionBeforeChanceCard(askUseChanceCard.chanceCardID);
        }

        /// <summary>
        /// Starts the action timer. The local player gets the chance card action and the lock stays
        /// held. For anyone else a status line is shown and the lock is released at once.
        /// </summary>
        public void ActionAfterMoveChanceCard(sAskUseChanceCard askUseChanceCard)
        {
            Player player = GetPlayerBySlot(askUseChanceCard.playerSlot);
            if (player != null)
            {
                if (MonoSingleton<GameMgr>.Instance.IsBeginner)
                {
                    uiPlay.StartTimer(player, Constants.ACTION_TIME_FOR_BEGINNER);
                }
                else
                {
                    uiPlay.StartTimer(player, Constants.ACTION_TIME);
                }

                if (player.IsMine)
                {
                    player.ActionAfterMoveChanceCard(askUseChanceCard.chanceCardID);
                }
                else
                {
                    player.ShowStatus(NJGLocalization.Get("ui_player_status_chance_card"));
                    MonoSingleton<ServerProxyMgr>.Instance.GameServerUnlock();
                }
            }
        }

        /// <summary>
        /// Only other players show a status line, so only theirs is hidden before the turn ends.
        /// </summary>
        public void EndTurn(sOnSimplePlayerSlot onSimplePlayerSlot)
        {
            Player player = GetPlayerBySlot(onSimplePlayerSlot.playerSlot);
            if (player == null)
            {
                return;
            }
            if (!player.IsMine)
            {
                player.HideStatus();
            }
            player.EndTurn();
        }

        /// <summary>
        /// A change of zero only releases the lock. A loss plays a payment to the system and a gain
        /// plays a payment from it, both keyed by the player's list position. EndCollect then
        /// releases the lock one second later.
        /// </summary>
        public void UpdateCoin(int playerSlot, long changeCoin, long repairMoney)
        {
            Player player = GetPlayerBySlot(playerSlot);
            if (player == null)
            {
                return;
            }

            if (changeCoin == 0)
            {
                MonoSingleton<ServerProxyMgr>.Instance.GameServerUnlock();
                return;
            }

            if (changeCoin < 0)
            {
                MonoSingleton<PlayDirector>.Instance.StartPayToSystem(GetPlayerListIndex(playerSlot), changeCoin);
            }
            else if (changeCoin > 0)
            {
                MonoSingleton<PlayDirector>.Instance.StartPayFromSystem(GetPlayerListIndex(playerSlot), changeCoin);
            }


            Invoke("EndCollect", 1.0f);
        }

        /// <summary>
        /// When a skill user exists, this ends that skill with false and clears TargetPlayer. It
        /// always releases the game server lock.
        /// </summary>
        void EndCollect()
        {
            if (UsingSkillPlayer != null)
            {
                UsingSkillPlayer.EndUseSkill(false);
                TargetPlayer = null;
            }

            MonoSingleton<ServerProxyMgr>.Instance.GameServerUnlock();
        }

        /// <summary>
        /// With automatic defence, it plays the AutoDefence effect at the player's current pawn and
        /// releases the lock; otherwise the player skips the move.
        /// </summary>
        public void SkipMove(sOnGAPlayerSetSkipMove onGAPlayerSkipMove)
        {
            Player player = GetPlayerBySlot(onGAPlayerSkipMove.playerSlot);
            if (player == null)
            {
                return;
            }

            if (onGAPlayerSkipMove.autoDefence)
            {
                MonoSingleton<EffectMgr>.Instance.Play("AutoDefence", player.CurrentPawn.GetCenterPos(), false, false);
                MonoSingleton<ServerProxyMgr>.Instance.GameServerUnlock();
            }
            else
            {
                player.SkipTurn();
            }
        }

        /// <summary>
        /// Hands the stealth pawn to each player in turn; DeleteStealthPawnToAllPlayer below does
        /// the reverse.
        /// </summary>
        public void AddStealthPawnToAllPlayer(Pawn pawn)
        {
            for (int i = 0; i < listPlayer.Count; i++)
            {
                listPlayer[i].AddStealthPawn(pawn);
            }
        }

        public void DeleteStealthPawnToAllPlayer(Pawn pawn)
        {
            for (int i = 0; i < listPlayer.Count; i++)
            {
                listPlayer[i].DeleteStealthPawn(pawn);
            }
        }

        /// <summary>
        /// Calls Vision on each player of the team. An empty team returns without doing anything.
        /// </summary>
        public void Vision(int teamIndex)
        {
            List<Player> players = GetMyTeamPlayers(teamIndex);
            if (players == null ||
                players.Count <= 0)
            {
                return;
            }

            for (int i = 0; i < players.Count; i++)
            {
                players[i].Vision();
            }
        }

        /// <summary>
        /// Installs a mine only when install is set and the node id is not negative. Any other
        /// packet goes to Demining instead.
        /// </summary>
        public void InstallMine(sOnGAMineInstall onGAMineInstall)
        {
            uiPlay.SetMsg(string.Empty, 0.0f);

            if (onGAMineInstall.install && onGAMineInstall.nodeId > -1)
            {
                MonoSingleton<Board>.Instance.InstallMine(onGAMineInstall.nodeId);
            }
            else
            {
                Demining(onGAMineInstall.nodeId);
            }

            MonoSingleton<ServerProxyMgr>.Instance.GameServerUnlock();
        }

        /// <summary>
        /// Same rule as InstallMine: it installs only when install is set and the node id is not
        /// negative, and otherwise removes the item through Demining.
        /// </summary>
        public void InstallSpring(sOnGASpringInstall onGASpringInstall)
        {
            uiPlay.SetMsg(string.Empty, 0.0f);

            if (onGASpringInstall.install && onGASpringInstall.nodeId > -1)
            {
                MonoSingleton<Board>.Instance.InstallSpring(onGASpringInstall.nodeId);
            }
            else
            {
                Demining(onGASpringInstall.nodeId);
            }

            MonoSingleton<ServerProxyMgr>.Instance.GameServerUnlock();
        }

        /// <summary>
        /// Hides every node highlight, removes the item from the node, hides the finger hint and
        /// releases the lock. An unknown node id returns before any of this.
        /// </summary>
        void Demining(int nodeId)
        {
            Node node = Board.Instance.GetNodeById(nodeId);
            if (node == null)
            {
                return;
            }

            Board.Instance.HideAllNode(true);
            node.Demining();
            uiPlay.HideFinger();

            MonoSingleton<ServerProxyMgr>.Instance.GameServerUnlock();
        }

        /// <summary>
        /// Resets the skill cooldowns of the player in that slot, then releases the lock.
        /// </summary>
        public void ResetSkillCoolTime(sOnGAPlayerResetSkillCoolTime onGAResetSkillCoolTime)
        {
            Player player = GetPlayerBySlot(onGAResetSkillCoolTime.playerSlot);
            if (player == null)
            {
                return;
            }

            player.ResetSkillCoolTime();

            MonoSingleton<ServerProxyMgr>.Instance.GameServerUnlock();
        }

        /// <summary>
        /// Finds the owner of the carriage's original main pawn by slot and gives that pawn stealth
        /// for remainTurn turns.
        /// </summary>
        public void SetStealth(sOnGASetBufStealth onGASetStealth)
        {
            Carriage carriage = GetCarriage(onGASetStealth.carriageIndex);
            if (carriage == null)
            {
                return;
            }

            Player player = GetPlayerBySlot(carriage.OriginMainPawn.Owner.Slot);
            if (player == null)
            {
                return;
            }

            player.SetStealthPawn(carriage.OriginMainPawn.Index, onGASetStealth.remainTurn);

            ActiveBgDark(false);

            MonoSingleton<ServerProxyMgr>.Instance.GameServerUnlock();
        }

        /// <summary>
        /// A positive remainTurn applies the no-move buff to the original main pawn, with
        /// UsingSkillPawn as its source; zero or less ends the buff on the carriage.
        /// </summary>
        public void SetNoMovement(sOnGASetBufNoMove onGASetNoMovement)
        {
            Carriage carriage = GetCarriage(onGASetNoMovement.carriageIndex);
            if (carriage == null)
            {
                return;
            }

            if (onGASetNoMovement.remainTurn > 0)
            {
                carriage.OriginMainPawn.SetNoMovement(onGASetNoMovement.remainTurn, onGASetNoMovement.remainTurn <= 0 ? null : UsingSkillPawn);
            }
            else
            {
                carriage.EndNoMovement();
            }

            ActiveBgDark(false);
        }

        /// <summary>
        /// Zero or fewer turns ends invincibility on the owner of the main pawn; a positive count
        /// applies the defence buff to the main pawn.
        /// </summary>
        public void SetDefenceACS(sOnGASetBufDefenceACS onGASetBufDefenceACS)
        {
            Carriage carriage = GetCarriage(onGASetBufDefenceACS.carriageIndex);
            if (carriage == null)
            {
                return;
            }

            if (onGASetBufDefenceACS.remainTurn <= 0)
            {
                carriage.MainPawn.Owner.EndInvincible();
            }
            else
            {
                carriage.MainPawn.SetDefenceACS(onGASetBufDefenceACS.remainTurn);
            }

            ActiveBgDark(false);

            MonoSingleton<ServerProxyMgr>.Instance.GameServerUnlock();
        }

        /// <summary>
        /// Applies the skill block to the target, ends the current skill use if there is one, and
        /// then releases the lock.
        /// </summary>
        public void SetNoUseSkill(sOnGASetNoUseSkill onGASetNoUseSkill)
        {
            Player player = GetPlayerBySlot(onGASetNoUseSkill.playerSlot);
            if (player == null)
            {
                return;
            }

            ActiveBgDark(false);

            player.SetNoUseSkill(onGASetNoUseSkill.remainTurn);

            if (UsingSkillPlayer != null)
            {
                UsingSkillPlayer.EndUseSkill(false);
            }

            MonoSingleton<ServerProxyMgr>.Instance.GameServerUnlock();
        }

        /// <summary>
        /// Same order as SetNoUseSkill, but it applies the dice curse for remainTurn turns.
        /// </summary>
        public void SetDiceCurse(sOnGAPlayerSetDiceCurse onGAPlayerSetDiceCurse)
        {
            Player player = GetPlayerBySlot(onGAPlayerSetDiceCurse.playerSlot);
            if (player == null)
            {
                return;
            }

            player.SetDiceCurse(onGAPlayerSetDiceCurse.remainTurn);

            if (UsingSkillPlayer != null)
            {
                UsingSkillPlayer.EndUseSkill(false);
            }

            ActiveBgDark(false);

            MonoSingleton<ServerProxyMgr>.Instance.GameServerUnlock();
        }

        /// <summary>
        /// Shows the big win mark for the player in that slot and releases the lock.
        /// </summary>
        public void SetBigWin(int playerSlot, float bigWin)
        {
            Player player = GetPlayerBySlot(playerSlot);
            if (player == null)
            {
                return;
            }

            // UI상 대박 표시
            player.UIShowBigWin();

            MonoSingleton<ServerProxyMgr>.Instance.GameServerUnlock();
        }

        /// <summary>
        /// Swaps the pawns on two nodes. A negative myCarriageIndex means there is no swap, and
        /// only the lock is released. Both position snapshots are taken before any pawn moves, so
        /// each group lands where the other one stood. In each group only the first pawn plays the
        /// start effect and is passed active as true. The skill ends 1 second plus
        /// POSITION_CHANGE_DURATION later.
        /// </summary>
        public void PositionChange(sOnGAPositionChange onGAPositionChange)
        {
            ActiveBgDark(false);

            AttackType = eAttackType.PositionChange;

            if (onGAPositionChange.myCarriageIndex < 0)
            {
                MonoSingleton<ServerProxyMgr>.Instance.GameServerUnlock();
                return;
            }

            Carriage myCarriage = GetCarriage(onGAPositionChange.myCarriageIndex);
            if (myCarriage == null)
            {
                return;
            }

            // All four effect names come from the moving carriage's main pawn, including the ones
            // played on the target side.
            string moveStartEff = myCarriage.MainPawn.Param.SkillMoveStart;
            string moveEndEff = myCarriage.MainPawn.Param.SkillMoveEnd;

            string targetStartEff = myCarriage.MainPawn.Param.SkillTargetStart;
            string targetEndEff = myCarriage.MainPawn.Param.SkillTargetEnd;

            List<Pawn> myPawns = myCarriage.OriginMainPawn.GetAllPawnOnCurNode();
            if (myPawns == null ||
                myPawns.Count <= 0)
            {
                return;
            }

            Pawn.sPositionData myPositionData = new Pawn.sPositionData(myCarriage.OriginMainPawn);

            Carriage targetCarriage = GetCarriage(onGAPositionChange.carriageIndex);
            if (targetCarriage == null)
            {
                return;
            }

            listTargetPawn = targetCarriage.OriginMainPawn.GetAllPawnOnCurNode();
            Pawn.sPositionData targetPositionData = new Pawn.sPositionData(targetCarriage.OriginMainPawn);

            bool active;

            for (int i = 0; i < listTargetPawn.Count; ++i)
            {
                Player player = GetPlayerBySlot(listTargetPawn[i].Owner.Slot);
                if (player == null)
                {
                    continue;
                }

                // Each pawn is looked up again through its owner, using the main pawn index of its
                // carriage.
                Pawn pawn = player.GetPawn(listTargetPawn[i].MyCarriage.MainPawn.Index);
                if (pawn == null)
                {
                    continue;
                }

                if (i == 0)
                {
                    MonoSingleton<EffectMgr>.Instance.Play(targetStartEff, pawn.GetCenterPos(), false, false);
                    active = true;
                }
                else
                {
                    active = false;
                }

                pawn.PositionChange(myPositionData, active, targetEndEff);
            }

            for (int i = 0; i < myPawns.Count; ++i)
            {
                Player player = GetPlayerBySlot(myPawns[i].Owner.Slot);
                if (player == null)
                {
                    continue;
                }

                Pawn pawn = player.GetPawn(myPawns[i].MyCarriage.MainPawn.Index);
                if (pawn == null)
                {
                    continue;
                }

                if (i == 0)
                {
                    MonoSingleton<EffectMgr>.Instance.Play(moveStartEff, pawn.GetCenterPos(), false, false);
                    active = true;
                }
                else
                {
                    active = false;
                }

                pawn.PositionChange(targetPositionData, active, moveEndEff);
            }

            StartCoroutine(DelayEndUseSkill((1.0f + Constants.POSITION_CHANGE_DURATION), myCarriage.MainPlayer));
        }

        /// <summary>
        /// Waits delay seconds and then releases the lock.
        /// </summary>
        public IEnumerator DelayUnlock(float delay)
        {
            yield return new WaitForSeconds(delay);
            MonoSingleton<ServerProxyMgr>.Instance.GameServerUnlock();
        }

        /// <summary>
        /// Waits delay seconds and then ends the given player's skill with true.
        /// </summary>
        IEnumerator DelayEndUseSkill(float delay, Player endSkillPlayer)
        {
            yield return new WaitForSeconds(delay);
            endSkillPlayer.EndUseSkill(true);
        }

        /// <summary>
        /// Shows the kept card in the given keep slot for that player and releases the lock.
        /// </summary>
        public void SetKeepBuf(sOnGAPlayerSetKeepBuf onGAPlayerSetKeepBuf)
        {
            Player player = GetPlayerBySlot(onGAPlayerSetKeepBuf.playerSlot);
            if (player == null)
            {
                return;
            }

            player.UIShowKeepCard(onGAPlayerSetKeepBuf.keepBufSlot, onGAPlayerSetKeepBuf.keepBuf);

            MonoSingleton<ServerProxyMgr>.Instance.GameServerUnlock();
        }

        /// <summary>
        /// askUseKeepBufSlot holds one entry per player slot, and -1 means no prompt. Each prompted
        /// player gets a timer. Only the local player is actually asked, and in that case the lock
        /// stays held for the answer. For example, {-1, 0, -1, -1} with local slot 1 asks slot 1
        /// and keeps the lock. If the local player is not asked, the lock is released at the end.
        /// </summary>
        public void AskUseKeepBuf(sAskUseKeepBufSlot askUseKeepBuf)
        {
            bool lockWait = false;

            for (int i = 0; i < askUseKeepBuf.askUseKeepBufSlot.Length; i++)
            {
                int keepBufSlot = askUseKeepBuf.askUseKeepBufSlot[i];
                if (keepBufSlot > -1)
                {
                    Player player = GetPlayerBySlot(i);
                    if (player == null)
                    {
                        return;
                    }

                    if (MonoSingleton<GameMgr>.Instance.IsBeginner)
                    {
                        uiPlay.StartTimer(player, Constants.ACTION_TIME_FOR_BEGINNER);
                    }
                    else
                    {
                        uiPlay.StartTimer(player, Constants.ACTION_TIME);
                    }


                    if (player.IsMine)
                    {
                        player.AskUseKeepBuf(keepBufSlot, askUseKeepBuf.askUseKeepBufIndex);

                        lockWait = true;
                    }
                }
            }

            if (lockWait == false)
            {
                MonoSingleton<ServerProxyMgr>.Instance.GameServerUnlock();
            }
        }

        /// <summary>
        /// Slot 1 plays the Evade effect at the carriage's main pawn. Slot 0 shows nothing.
        /// </summary>
        public void OnUseKeepBuf(int keepBufSlot, Carriage carriage)
        {
            if (keepBufSlot == 0)
            {
            }
            else if (keepBufSlot == 1/*KeepBuf.eSlot.DEFENCE_ACS*/)
            {
                MonoSingleton<EffectMgr>.Instance.Play("Evade", carriage.MainPawn.GetCenterPos(), false, false);
            }
        }

        /// <summary>
        /// The pawn looked up from currentPlayer only decides whether the jump happens. The jump
        /// itself is done by the carriage's main pawn, marked as a skill move with UsingSkillPawn.
        /// </summary>
        public void OnUseMoveSkill(sOnGAMoveSkill onGAMoveSkill)
        {
            ActiveBgDark(false);

            Carriage carriage = GetCarriage(onGAMoveSkill.carriageIndex);
            if (carriage == null)
            {
                return;
            }

            Pawn pawn = currentPlayer.GetPawn(onGAMoveSkill.pawnSlot);
            if (pawn == null)
            {
                return;
            }

            carriage.MainPawn.JumpToNode(onGAMoveSkill.nodeId, true, UsingSkillPawn);
        }

        /// <summary>
        /// Jumps the carriage's original main pawn to the spring target node, without the skill
        /// flag.
        /// </summary>
        public void OnMoveSpring(sOnGAMoveSpring onGAMoveSpring)
        {
            ActiveBgDark(false);

            Carriage carriage = GetCarriage(onGAMoveSpring.carriageIndex);
            if (carriage == null)
            {
                return;
            }

            carriage.OriginMainPawn.JumpToNode(onGAMoveSpring.nodeId, false, null);
        }

        public void OnMoveSeparate(sOnGAMoveSeparate onGAMoveSeparate)
        {
            CreateCarriage(onGAMoveSeparate);

            MonoSingleton<ServerProxyMgr>.Instance.GameServerUnlock();
        }

        /// <summary>
        /// Adds the player's pawn to the carriage's original main pawn, then refreshes that
        /// player's info panel.
        /// </summary>
        public void OnUseAddPawn(sOnGAAddPawn onGAAddPawn)
        {
            Player player = GetPlayerBySlot(onGAAddPawn.playerSlot);
            if (player == null)
            {
                return;
            }

            Pawn pawn = player.GetPawn(onGAAddPawn.pawnIndex);
            if (pawn == null)
            {
                return;
            }

            Carriage carriage = GetCarriage(onGAAddPawn.carriageIndex);
            if (carriage == null)
            {
                return;
            }

            carriage.OriginMainPawn.AddPawn(pawn);

            player.GetUIPlayerInfo().UpdatePlayerInfo(false, false);
        }

        /// <summary>
        /// Pauses the timer, zooms to the main pawn of the user's carriage and plays its skill
        /// animation toward the target slots. It then records the user and that pawn, which later
        /// buff and collect handlers read.
        /// </summary>
        public void PlayUseSkillEffect(sOnUseSkill onUseSkill)
        {
            Player player = GetPlayerBySlot(onUseSkill.playerSlot);
            if (player == null)
            {
                return;
            }

            Pawn pawn = player.GetPawn(onUseSkill.reqUseSkill.pawnSlot);
            if (pawn == null)
            {
                return;
            }

            uiPlay.PauseTimer();

            ActiveBgDark(false);

            MonoSingleton<CameraController>.Instance.ZoomIn(pawn.MyCarriage.MainPawn, true);

            pawn.MyCarriage.MainPawn.PlayUseSkillAni(onUseSkill.reqUseSkill.targetPlayerSlot, onUseSkill.reqUseSkill.targetPawnSlot);

            SetAllPawnTransparent(false, null);

            UsingSkillPlayer = pawn.MyCarriage.MainPawn.Owner;
            UsingSkillPawn = pawn.MyCarriage.MainPawn;
        }

        public void HideChanceCard(sOnClientRelay onClientRelay)
        {
            Player player = GetPlayerBySlot(onClientRelay.playerSlot);
            if (player == null)
            {
                return;
            }

            player.HideChanceCard();
        }

        /// <summary>
        /// When the player exists, it hides another player's status line and stops the timer. Pawn
        /// transparency and the chance card picture are reset in every case.
        /// </summary>
        public void HideChanceCard(sbyte playerSlot)
        {
            Player player = GetPlayerBySlot(playerSlot);
            if (player != null)
            {
                if (false == player.IsMine)
                {
                    player.HideStatus();
                }

                uiPlay.StopTimer();
            }

            SetAllPawnTransparent(false, null);

            // ************************************************
            // 찬스 카드 그림 숨김
            // ************************************************
            uiPlay.HideChanceCard();
        }

        public void ShowSpeech(sOnClientRelay onClientRelay)
        {
            Player player = GetPlayerBySlot(onClientRelay.playerSlot);
            if (player == null)
            {
                return;
            }

            player.ShowSpeech(onClientRelay.reqClientRelay.msg);
        }

        /// <summary>
        /// Makes the chosen pawn the main pawn of its carriage, and on other clients shows the
        /// skill status line for that player.
        /// </summary>
        public void UsingSkill(sOnClientRelay onClientRelay)
        {
            Player player = GetPlayerBySlot(onClientRelay.playerSlot);
            if (player == null)
            {
                return;
            }

            Pawn pawn = player.GetPawn(onClientRelay.reqClientRelay.pawnIndex);
            if (pawn == null)
            {
                return;
            }

            pawn.MyCarriage.ChangeMainPawn(pawn);

            if (player.IsMine == false)
            {
                player.ShowStatus(NJGLocalization.Get("ui_player_stauts_skill"));
            }
        }

        public Vector3 GetAnte3DPos()
        {
            return uiPlay.GetAnte3DPos();
        }

        public Vector3 GetMana3DPos()
        {
            return uiPlay.GetMana3DPos();
        }

        /// <summary>
        /// Sorts each loaded player's pawns into winners and losers by whether the player is in the
        /// winning team's list. Inactive pawns are skipped, as are pawns that are neither on a node
        /// nor complete. The outro coroutine runs afterwards.
        /// </summary>
        public void EndGame(sOnEndGame onEndGame)
        {
            MonoSingleton<UIMgr>.Instance.EnableRootDisable(false);

            // 승리처리
            for (int i = 0; i < MonoSingleton<GameMgr>.Instance.GetPlayerCount(); i++)
            {
                Player player = GetPlayerByIndex(i);

                player.SetAllPawnTransparent(false, null);
                player.StopEffSelect();

                // 승리자인가?
                bool bVictor = false;
                List<Player> list = MonoSingleton<BasePlayScene>.Instance.GetMyTeamPlayers(onEndGame.winTeam);
                if (list != null)
                {
                    bVictor = list.Contains(player);
                }

                for (int j = 0; j < player.ListPawn.Count; j++)
                {
                    if (!player.ListPawn[j].IsActive())
                    {
                        continue;
                    }

                    if (player.ListPawn[j].IsOnNode() == false &&
                        player.ListPawn[j].State != Pawn.eState.Complete)
                    {
                        continue;
                    }

                    if (bVictor)
                    {
                        player.ListPawn[j].Win(true);
                    }
                    else
                    {
                        player.ListPawn[j].Lose();
                    }
                }
            }

            StartCoroutine(IEOutro(onEndGame));
        }

        /// <summary>
        /// Waits for the battle end banner and the result screen. It then stops selection effects
        /// and resets the pawns of each room player, found by slot, and finally zooms the camera
        /// out.
        /// </summary>
        private IEnumerator IEOutro(sOnEndGame onEndGame)
        {
            yield return StartCoroutine(ShowBattleEnd(onEndGame));

            // 선택 이펙트 해제 및 모든 캐릭터 초기화
            for (int i = 0; i < MonoSingleton<GameMgr>.Instance.GetPlayerCount(); i++)
            {
                RoomPlayer roomPlayer = MonoSingleton<GameMgr>.Instance.GetPlayer(i);
                Player player = GetPlayerBySlot(roomPlayer.slot);
                player.StopEffSelect();
                player.ResetAllPawn();
            }

            MonoSingleton<CameraController>.Instance.ZoomOutro(Constants.END_GAME_ZOOM_DURATION);
        }

        /// <summary>
        /// Shows the banner for SHOW_BATTLE_END_TIME seconds, then resets the chance boxes and
        /// nodes before the result screen opens.
        /// </summary>
        private IEnumerator ShowBattleEnd(sOnEndGame onEndGame)
        {
            uiPlay.ShowBattleEnd(true);

            yield return new WaitForSeconds(Constants.SHOW_BATTLE_END_TIME);
            chanceCardBoxMgr.Reset();
            Board.Instance.ResetAllNode();
            ShowResult(onEndGame);
        }

        /// <summary>
        /// Pops the player detail view if it is the current UI, then pushes the result UI. If the
        /// push fails, it returns before hiding the play UI or uploading the log.
        /// </summary>
        private void ShowResult(sOnEndGame onEndGame)
        {
            // ************************************************
            // 상세 정보 팝업 처리
            // ************************************************
            UIPlayerDetailInfo uiPlayerDetailInfo = MonoSingleton<UIMgr>.Instance.GetCurrentUI<UIPlayerDetailInfo>();
            if (uiPlayerDetailInfo != null)
            {
                MonoSingleton<UIMgr>.Instance.PopUI();
            }
            // ************************************************

            uiPlay.ShowBattleEnd(false);
            bEndGame = true;

            uiResult = MonoSingleton<UIMgr>.Instance.PushUI<UIPlayResult_2>("Result", "Prefab/UI/Scene/Play/UIPlayResult_2.prefab");
            if (uiResult == null)
            {
                return;
            }

            uiPlay.gameObject.SetActive(false);
            uiResult.SetShow(onEndGame);

            // 데이터 업로드
            MonoSingleton<LocalRePlay>.Instance.UploadLog(true);
        }

        /// <summary>
        /// Empty hooks for subclasses. The tutorial paths in SetupAllPlayer and MapIntro call
        /// NextState.
        /// </summary>
        public virtual void NextState()
        { }

        public virtual void EndComment()
        { }

        public virtual void OnEndTutorialStep(ResUserTutorialStep resUserTutorialStep)
        { }

        public Player GetCurrentPlayer()
        {
            return currentPlayer;
        }

        public UIPlay GetUIPlay()
        {
            return uiPlay;
        }

        /// <summary>
        /// Rebuilds the match from a server snapshot after a reconnect. All live state is torn down
        /// first: every DOTween tween is cleared, popups are closed, the intro is skipped, and the
        /// camera, nodes and players are reset. Then the ante and turn, carriages, vision, mines,
        /// springs, chance boxes and each player's state are restored. The lock is released at the
        /// end of the frame.
        /// </summary>
        public void ReEnterGame(sBattleInfo battleInfo, sCarriageInfo[] carriageInfos, sVisionInfo[] visionInfos
            , sbyte[] mineOnNodeIds, sbyte[] springOnNodeIds, sbyte[] chanceCardNodeIds, int[] chanceCardIds, sReEnterPlayerInfo[] playerInfos)
        {
            DG.Tweening.DOTween.Clear(false);

            MonoSingleton<UIMgr>.Instance.ClosePopupImmediate();

            ActiveBgDark(false);

            uiPlay.SkipIntro();

            uiPlay.HideChanceCard();

            MonoSingleton<CameraController>.Instance.ResetPos();

            Board.Instance.ResetAllNode();

            for (int i = 0; i < listPlayer.Count; i++)
            {
                listPlayer[i].ResetPlayer();
            }

            ante = battleInfo.ante;
            MonoSingleton<GameMgr>.Instance.Ante = ante;
            gameTurnCount = battleInfo.gameTurn;
            uiPlay.SetAnte();
            uiPlay.SetGameTurn(battleInfo.gameTurn);

            // Snapshot carriages replace the whole list and are not set moving.
            listCarriage.Clear();
            for (int i = 0; i < carriageInfos.Length; ++i)
            {
                CreateCarriage(carriageInfos[i]);
            }

            for (int i = 0; i < visionInfos.Length; ++i)
            {
                Vision(visionInfos[i].visionTeam);
            }

            for (int i = 0; i < mineOnNodeIds.Length; ++i)
            {
                MonoSingleton<Board>.Instance.InstallMine(mineOnNodeIds[i]);
            }

            for (int i = 0; i < springOnNodeIds.Length; ++i)
            {
                MonoSingleton<Board>.Instance.InstallSpring(springOnNodeIds[i]);
            }

            // chanceCardNodeIds and chanceCardIds are read as parallel arrays: entry i places card
            // chanceCardIds[i] on node chanceCardNodeIds[i].
            dicChanceCardBox.Clear();
            poolChanceCardBox.ReturnAllObjs("ChanceCardBox");
            chanceCardBoxMgr.Reset();
            for (int i = 0; i < chanceCardNodeIds.Length; ++i)
            {
                ShowChanceCardBox(chanceCardNodeIds[i], chanceCardIds[i]);
            }

            int[] firstCardIndexs = new int[playerInfos.Length];
            for (int i = 0; i < playerInfos.Length; ++i)
            {
                Player player = GetPlayerBySlot(playerInfos[i].roomPlayer.slot);
                if (player == null)
                {
                    continue;
                }

                if (battleInfo.currentPlayerSlot == player.Slot)
                {
                    currentPlayer = player;
                }

                if (player.Slot == MonoSingleton<GameMgr>.Instance.MySlot)
                {
                    // If the snapshot says the local player never finished loading, loading end is
                    // reported now.
                    if (playerInfos[i].loadingEnd == false)
                    {
                        MonoSingleton<ServerProxyMgr>.Instance.GameServerProxy.ReqEndLoading();
                    }
                }

                // A value of -1 means this player has not picked an ordering card yet.
                firstCardIndexs[i] = playerInfos[i].selectOrderingCardPos;

                player.SetInfo(battleInfo, playerInfos[i].battlePlayer, playerInfos[i].completePawn
                ,  playerInfos[i].skillCoolTime);
            }

            uiPlay.ShowWaiting(false);

            // If every player has picked, ordering is closed. Otherwise the cards are shown again
            // and the existing picks are replayed, with the pick of firstPlayerSlot marked as the
            // lead card.
            bool isEndInit = true;
            for (int i = 0; i < firstCardIndexs.Length; ++i)
            {
                if (firstCardIndexs[i] == -1)
                {
                    isEndInit = false;
                    break;
                }
            }

            if (isEndInit == true)
            {
                uiPlay.EndOrderingCard();
            }
            else
            {
                uiPlay.ShowOrderingCards();
                for (int i = 0; i < firstCardIndexs.Length; ++i)
                {
                    if (firstCardIndexs[i] > -1)
                    {
                        sOnSelectOrderingCard onSelectOrderingCard;
                        onSelectOrderingCard.playerSlot = playerInfos[i].roomPlayer.slot;
                        onSelectOrderingCard.cardSlot = (sbyte)firstCardIndexs[i];
                        if (playerInfos[i].roomPlayer.slot == battleInfo.firstPlayerSlot)
                        {
                            onSelectOrderingCard.leadCard = true;
                        }
                        else
                        {
                            onSelectOrderingCard.leadCard = false;
                        }
                        OnSelectOrderingCard(onSelectOrderingCard);
                    }
                }
            }

            UpdateRanking();

            MonoSingleton<PlayDirector>.Instance.EffManaHideAll();

            MonoSingleton<GameMgr>.Instance.ReEnterInGame = false;

            StartCoroutine(UnlockNextFrame());
        }

        IEnumerator UnlockNextFrame()
        {
            yield return new WaitForEndOfFrame();
            MonoSingleton<ServerProxyMgr>.Instance.GameServerUnlock();
        }

        /// <summary>
        /// Registers a snapshot carriage with no index check and no movement.
        /// </summary>
        void CreateCarriage(sCarriageInfo carriageInfo)
        {
            Carriage carriage = new Carriage(carriageInfo);

            listCarriage.Add(carriage);
        }

        /// <summary>
        /// Ranks a copy of the list by score, highest first: scores 30, 50 and 10 give ranks 2, 1
        /// and 3. List.Sort is not stable, so tied scores still get distinct ranks, in no fixed
        /// order.
        /// </summary>
        public void UpdateRanking()
        {
            List<Player> players = new List<Player>();
            players.AddRange(listPlayer);
            players.Sort((p1, p2) => p2.Score.CompareTo(p1.Score));

            for (int i = 0; i < players.Count; i++)
            {
                players[i].SetRanking(i + 1);
            }
        }

        public void StopUIPlayTimer()
        {
            uiPlay.StopTimer();
        }

        /// <summary>
        /// Shows the box item for the card on that node and plays the appear effect at the node's
        /// local position.
        /// </summary>
        public void ShowChanceCardBox(int nodeId, int chanceCardId)
        {
            chanceCardBoxMgr.ShowItem(chanceCardId, nodeId);
            MonoSingleton<EffectMgr>.Instance.Play("ShowChanceCardItem"
                    , Board.Instance.GetNodeById(nodeId).transform.localPosition, false, false);
        }

        /// <summary>
        /// Zooms the camera out and passes the packet to chanceCardBoxMgr.End, with the private
        /// overload below as the callback that receives the box object.
        /// </summary>
        public void EndChanceCard(sOnGAChanceCardInstall onGAChanceCardInstall)
        {
            // 카메라 줌 아웃 처리
            MonoSingleton<CameraController>.Instance.ZoomOut();

            chanceCardBoxMgr.End(EndChanceCard, onGAChanceCardInstall);
        }

        /// <summary>
        /// Drops the box's entry by node id, returns the object to the pool and shows the card to
        /// the current player.
        /// </summary>
        private void EndChanceCard(sOnGAChanceCardInstall onGAChanceCardInstall, GameObject chanceCardBox)
        {
            dicChanceCardBox.Remove(onGAChanceCardInstall.boardNodeID);
            poolChanceCardBox.Return(chanceCardBox);

            currentPlayer.ShowChanceCard(onGAChanceCardInstall.chanceCardID);
        }

        public void SetAllPawnTransparent(bool transparent, Pawn exceptPawn)
        {
            for (int i = 0; i < listPlayer.Count; ++i)
            {
               listPlayer[i].SetAllPawnTransparent(transparent, exceptPawn);
            }
        }

        /// <summary>
        /// If the player's last pawn has arrived, that sequence plays as a coroutine; otherwise the
        /// lock is released here.
        /// </summary>
        public void OnDiceEnd(sOnDiceEnd onDiceEnd)
        {
            Player player = GetPlayerBySlot(onDiceEnd.playerSlot);
            if (player.IsArriveLastPawn(true))
            {
                StartCoroutine(player.PlayArriveLastPawn());
            }
            else
            {
                MonoSingleton<ServerProxyMgr>.Instance.GameServerUnlock();
            }
        }

        /// <summary>
        /// Returns the boxes that chanceCardBoxMgr is currently showing.
        /// </summary>
        public Dictionary<int, ChanceCardBox> GetShowChanceCardBox()
        {
            return chanceCardBoxMgr.GetShowObject;
        }
    }
}
