/*
 * Drives the in-match HUD for a dice board game built on NGUI widgets and DOTween.
 * Init(playerCount) must run first: it resets the player panels, builds the emotion buttons once,
 * caches the animations used later, and creates the pointing finger. IEPlayIntro then animates the
 * panels in. Each frame, Update advances the turn timer, which fills the progress bar, fires the
 * beginner guides and switches the local player to auto-play on timeout. ShowBtnMoveSelect records
 * the node and pawn that OnBtnMove and OnBtnSelect act on; most other methods forward to child
 * panels.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace DiceClient
{
    /// <summary>
    /// Player panel slot 0 is treated as the local player throughout: emotion buttons report to it,
    /// only its pawn cards highlight, and its intro offset and one-more-dice target differ from the
    /// other slots.
    /// </summary>
    public class UIPlay : MonoBehaviour, IUIScene
    {
        public UIRollTheDicePanel uiRollTheDicePanel;
        public UISkillInfo uiSkillInfo;
        public GameObject uiInfo;       
        /// <summary>
        /// Cached from uiInfo in Init, so PlayInfoAni and StopInfoAni must not be called before
        /// Init.
        /// </summary>
        private Animation aniUIInfo;

        public UILabel labelAnte; // GUI
        public UILabel labelTurn; // GUI
        public UILabel labelTime; // GUI
        public UILabel labelMsg; // GUI
        public UILabel labelGuideMsg; // GUI
        /// <summary>
        /// Indexed by slot; entries at or past playerCount are deactivated in Init and rejected by
        /// GetUIPlayerInfo.
        /// </summary>
        public UIPlayerInfo[] uiPlayersInfo;
        public UIChanceCardPanel uiChanceCardPanel;
        public UIOrderingCards uiOrdering;
        /// <summary>
        /// PlayPlayerInfoAni and ShowPlayerInfo index this array; Update watches the entry at
        /// currentAniIndex to learn when the intro animation ends.
        /// </summary>
        public Animation[] aniIn; // In Animation
        public GameObject uiWaiting;
        public GameObject auto; // GUI
        public UILabel labelAuto;

        public GameObject emotionPanel; // GUI
        public UIDiceInfo diceInfo; // GUI
        public GameObject goManagrid;

        // Play Tutorial
        [Header("Play Tutorial")]
        public GameObject uiTutorial; // GUI
        public UILabel labelComment; // GUI
        public UIPanelTip panelTip;

        public GameObject tutorialNextBtn;

        [Header("")]
        public GameObject goMyturn; // GUI
        public GameObject goManaPos;
        public Animation myturnAnim; // In Animation

        public GameObject battleEnd; // GUI

        public UIProgressBar progTime; // GUI
        public UISprite progBar; // GUI

        public GameObject goWinChancePanel; // 우승 찬스 UI
        public GameObject goLoseChancePanel;

        public UIChanceCard previewChanceCard;
        public UILabel labelOneMoreRoll;
        public UISprite sprOneMoreDice;
        Animation aniOneMoreDice;
        /// <summary>
        /// Captured in Awake before anything moves the sprite; Init and every shown ShowOneMoreRoll
        /// put the sprite back here before it flies to a score.
        /// </summary>
        public Vector3 InitialSprOneMoreDicePos = Vector3.zero;
        /// <summary>
        /// Sum of the LabelScaling and LabelScaleColor clip lengths, computed in Init and returned
        /// by ShowOneMoreRoll so callers know how long the effect takes.
        /// </summary>
        public float oneMoreDiceTotalAniLength;

        // Emotion
        [Header("Emotion")]
        GameObject[] lEmotion;
        /// <summary>
        /// Both emotion arrays stay null until the first Init builds them; later Init calls reuse
        /// the same buttons and only refresh the text labels.
        /// </summary>
        GameObject[] lEmotionText;
        public UIGrid emotionGrid; // GUI
        public UIGrid emotionTextGrid; // GUI

        public GameObject panelMoveSelect; // GUI
        public UIButton btnMove;

        /// <summary>
        /// Set by ShowBtnMoveSelect (even when hiding, where they may be null) and read by
        /// OnBtnMove and OnBtnSelect; Init clears both.
        /// </summary>
        Node selectedNode;
        Pawn selectedPawn;

        /// <summary>
        /// True while a non-attack one-more-roll effect is on screen; set false when the player has
        /// no extra rolls left.
        /// </summary>
        bool showOneMoreDice = false;

        Player currentPlayer;
        int playerCount;

        /// <summary>
        /// startAni and currentAniIndex track the intro animation: IEPlayIntro sets them to true
        /// and 0, Update clears startAni once that clip stops, and -1 means nothing is tracked.
        /// </summary>
        bool startAni;
        int currentAniIndex = -1;

        /// <summary>
        /// Kept even in the tutorial, where StartTimer returns before starting the bar; UpdateTimer
        /// reads it for the timeout and the guides.
        /// </summary>
        Player timerPlayer;
        bool startTimer;
        bool pauseTimer;
        /// <summary>
        /// Seconds for the bar to drain from 1 to 0; zero or less empties it on the next update.
        /// </summary>
        float maxTime = 0;

        /// <summary>
        /// At most one pending message clear; SetMsg stops this one before starting a new one.
        /// </summary>
        Coroutine crMsgClear;

        /// <summary>
        /// Starts at 1, so the first ShowNextTutorial reads the key tutorial_play_001.
        /// </summary>
        int tutorialIndex = 1;

        private GameObject finger;
        /// <summary>
        /// Added to every position passed to ShowFinger, so callers pass the target point rather
        /// than the finger's own origin.
        /// </summary>
        Vector3 fingerFix = new Vector3(-0.229049f, -0.1932374f, 0);

        void Awake()
        {
            // Runs once per component before any Init, so later resets go back to the position set
            // in the scene.
            InitialSprOneMoreDicePos = sprOneMoreDice.transform.localPosition;
        }

        /// <summary>
        /// Resets the HUD for a match of playerCount players. The order matters: the one-more-dice
        /// animation and aniUIInfo must be cached before any method that plays them, and ShowFinger
        /// and HideFinger need the finger created near the end.
        /// </summary>
        public void Init(int playerCount)
        {
            this.playerCount = playerCount;

            for (int i = 0; i < uiPlayersInfo.Length; ++i)
            {
                // Renames each panel from its slot, for example slot 0 becomes UIPlayerInfo1.
                uiPlayersInfo[i].name = "UIPlayerInfo" + (i + 1).ToString(); // 이름 재조정
                // The last match's score and pawn cards do not stay: a new match's pawns all wait
                // off the board, unfinished.
                uiPlayersInfo[i].lbScore.text = "0";
                foreach (UIPlayerInfo.UIPawnCard card in uiPlayersInfo[i].lUIPawn)
                {
                    card.ShowPawn(true);
                    card.spComplete.gameObject.SetActive(false);
                }
            }

            // Only hides slots at or above playerCount. With four panels and playerCount 2, slots
            // 2 and 3 are hidden, while slots 0 and 1 keep whatever active state they already had.
            for (int i = 0; i < uiPlayersInfo.Length; ++i)
            {
                if (i >= playerCount)
                {
                    uiPlayersInfo[i].Active(false);
                }
            }

            // Load Emotion
            if (lEmotion == null)
            {
                // Builds five emoji buttons from the prefabs Emotion01 to Emotion05, since the D2
                // format pads the index to two digits; their IDs are emotion_1 to emotion_5.
                int emojiCount = 5; 
                lEmotion = new GameObject[emojiCount];               
                for (int i = 0; i < lEmotion.Length; ++i)
                {
                    lEmotion[i] = MonoSingleton<ResourceMgr>.Instance.Instantiate($"Prefab/UI/Emotion/Emotion{i + 1:D2}.prefab", false);

                    var emotionEmoji = lEmotion[i].GetComponent<UIEmotionData>();
                    emotionEmoji.emotionID = "emotion_" + (i + 1);

                    var btnEmotion = lEmotion[i].GetComponent<UIButton>();
                    // Every emoji button's click calls OnBtnSelectSpeech on the slot 0 panel,
                    // passing that button's own UIEmotionData, so the local panel learns which
                    // emotion was picked.
                    EventDelegate eventDelegate = new EventDelegate(uiPlayersInfo[0], "OnBtnSelectSpeech");
                    eventDelegate.parameters[0] = NGUITools.MakeParameter(emotionEmoji, typeof(UIEmotionData));
                    EventDelegate.Add(btnEmotion.onClick, eventDelegate);

                    lEmotion[i].transform.parent = emotionGrid.transform;
                    lEmotion[i].transform.localScale = Vector3.one * 0.35f;
                }
                emotionGrid.Reposition();

                // The six text buttons share one prefab and differ only in emotionID,
                // emotiontext_1 to emotiontext_6, which the loop below turns into localized label
                // text.
                int emojiTextCount = 6;
                lEmotionText = new GameObject[emojiTextCount];               
                for (int i = 0; i < lEmotionText.Length; ++i)
                {
                    lEmotionText[i] = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/UI/Emotion/EmotionTextBtn.prefab", false);

                    var emotionEmojiText = lEmotionText[i].GetComponent<UIEmotionData>();
                    emotionEmojiText.emotionID = "emotiontext_" + (i + 1);

                    var btnEmotion = lEmotionText[i].GetComponent<UIButton>();
                    EventDelegate eventDelegate = new EventDelegate(uiPlayersInfo[0], "OnBtnSelectSpeech");
                    eventDelegate.parameters[0] = NGUITools.MakeParameter(emotionEmojiText, typeof(UIEmotionData));
                    EventDelegate.Add(btnEmotion.onClick, eventDelegate);

                    lEmotionText[i].transform.parent = emotionTextGrid.transform;
                    lEmotionText[i].transform.localScale = Vector3.one;
                }                
            }
            // Runs on every Init, outside the one-time build, so the text labels are re-read from
            // localization each match.
            for(int i = 0; i < lEmotionText.Length; ++i)
            {
                var emotionEmojiText = lEmotionText[i].GetComponent<UIEmotionData>();
                lEmotionText[i].GetComponentInChildren<UILabel>().text = NJGLocalization.GetBold(emotionEmojiText.emotionID);
            }
            emotionTextGrid.Reposition();

            emotionPanel.SetActive(false);

            ShowWaiting(true);

            HideSkillInfo();

            labelTurn.text = string.Empty;
            labelAnte.text = string.Empty;

            labelOneMoreRoll.text = NJGLocalization.Get("ui_one_more_roll");
            labelOneMoreRoll.gameObject.SetActive(false);
            sprOneMoreDice.transform.localPosition = InitialSprOneMoreDicePos;
            sprOneMoreDice.color = Color.white;
            sprOneMoreDice.gameObject.SetActive(false);
            aniOneMoreDice = sprOneMoreDice.GetComponent<Animation>();
            // Both clip lengths are read by name, so the sprite's Animation must contain clips
            // named LabelScaling and LabelScaleColor.
            oneMoreDiceTotalAniLength = aniOneMoreDice.GetClip("LabelScaling").length;
            oneMoreDiceTotalAniLength += aniOneMoreDice.GetClip("LabelScaleColor").length;

            aniUIInfo = uiInfo.GetComponent<Animation>();

            // Also calls ResetGuide, which hides the finger and guide text for beginners.
            StopTimer();

            uiRollTheDicePanel.HideAll();
            HideDice();
            HideChanceCard();
            // -1 is the hide value for the chance card preview.
            ShowPreviewChanceCard(-1);
            ShowAutoMsg(false);

            // A new finger replaces the last one on every Init; ShowFinger and HideFinger do nothing
            // while it is null.
            if (finger != null)
                Destroy(finger);
            finger = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/Play/Finger.prefab", true);
            // Zeroing both guide stamps keeps UpdateTimer from firing finger or message guides
            // armed in an earlier match.
            guideMsgTime = guideTime = 0.0f;

            selectedNode = null;
            selectedPawn = null;
        }

        /// <summary>
        /// Stops Update from polling an intro animation after the object is re-enabled.
        /// </summary>
        void OnDisable()
        {
            startAni = false;
            currentAniIndex = -1;
        }

        void Update()
        {
            UpdateTimer();

            if (startAni == true)
            {
                if (currentAniIndex == -1)
                    return;

                // isPlaying becomes false when the tracked clip ends, which ends the tracking; the
                // timer update above still runs every frame.
                if (aniIn[currentAniIndex].isPlaying == false)
                    startAni = false;
            }
        }

        public void ShowWaiting(bool show)
        {
            uiWaiting.SetActive(show);
        }

        /// <summary>
        /// Returns null outside 0..playerCount-1. With playerCount 3, slot 3 returns null even
        /// though a fourth panel exists in the array.
        /// </summary>
        public UIPlayerInfo GetUIPlayerInfo(int slot)
        {
            if (slot < 0)
                return null;
            if (slot >= playerCount)
                return null;

            return uiPlayersInfo[slot];
        }

        public void ShowInfo(bool show)
        {
            uiInfo.SetActive(show);
        }

        /// <summary>
        /// Returns the clip length so a caller can wait for the animation; an out-of-range index
        /// plays nothing and returns 0.
        /// </summary>
        public float PlayPlayerInfoAni(int index)
        {
            if (index < 0 || index >= aniIn.Length)
                return 0.0f;

            aniIn[index].gameObject.SetActive(true);
            aniIn[index].Play();

            return aniIn[index].clip.length;
        }

        public void ShowPlayerInfo(int index)
        {
            if (index < 0 || index >= aniIn.Length)
                return;

            aniIn[index].gameObject.SetActive(true);
        }

        /// <summary>
        /// Applies the intro's final state without animation. The loop starts at 1 because slot 0's
        /// skill appears through IEPlayIntroSkill instead.
        /// </summary>
        public void SkipIntro()
        {
            if (MonoSingleton<GameMgr>.Instance.IsTutorial() == false)
                emotionPanel.SetActive(true);

            for (int i = 1; i < playerCount; ++i)
            {
                uiPlayersInfo[i].ShowSkillCard();
            }
        }

        /// <summary>
        /// time is taken as ticks and is not used here.
        /// </summary>
        public IEnumerator IEPlayIntro(int turn, long time)
        {         
            // The turn label shows turn as given, and the ante label starts at 0 until ante
            // updates arrive.
            labelAnte.text = "0";
            labelTurn.text = string.Format("{0}", turn);

            startAni = true;
            currentAniIndex = 0;


            {
                // Slot 0 slides up 200 units and the other slots down 150, each over 0.3 s with
                // InOutBack; the 0.25 s wait below lets the pawn intros start before these slides
                // finish.
                float yAnimOffset_my = 200f;
                float yAnimOffset_other = -150f;
                float playerUISpeed = 0.3f;

                for (int i = 0; i < playerCount; i++)
                {
                     if (i == 0)
                        uiPlayersInfo[i].animRoot.transform.DOLocalMoveY(uiPlayersInfo[i].animRoot.transform.localPosition.y + yAnimOffset_my, playerUISpeed)
                            .SetEase(Ease.InOutBack);
                     else
                        uiPlayersInfo[i].animRoot.transform.DOLocalMoveY(uiPlayersInfo[i].animRoot.transform.localPosition.y + yAnimOffset_other, playerUISpeed)
                          .SetEase(Ease.InOutBack);
                }
                yield return new WaitForSeconds(0.25f);
            }

            float playerIntroTime = 0.15f;
            for (int i = 0; i < playerCount; ++i)
            {
                 // Each pawn intro is awaited before the next, with 0.15 s between players, so the
                 // slots animate one after another in slot order.
                 yield return StartCoroutine(uiPlayersInfo[i].IEPlayIntroPawn());

                yield return new WaitForSeconds(playerIntroTime);          
            }
            yield return new WaitForSeconds(0.1f);

            yield return StartCoroutine(uiPlayersInfo[0].IEPlayIntroSkill());        
            yield return new WaitForSeconds(0.2f);

            for (int i = 0; i < playerCount; ++i)
            {
                // The mana intros start together and are not awaited; the fixed 0.5 s wait below
                // is all the time they get before the sequence continues.
                StartCoroutine(uiPlayersInfo[i].uiPlayerMana.IEPlayInit());
            }

            yield return new WaitForSeconds(0.5f);

            
            if (MonoSingleton<GameMgr>.Instance.IsTutorial() == false)
            {
                // The tutorial skips this step, and the emotion panel below also stays hidden in
                // the tutorial.
                MonoSingleton<PlayDirector>.Instance.StartIntroPay();
            }

            for (int i = 1; i < playerCount; ++i)
            {
                uiPlayersInfo[i].ShowSkillCard();
            }

            if (MonoSingleton<GameMgr>.Instance.IsTutorial() == false)
            {
                emotionPanel.SetActive(true);
            }

            for (int i = 0; i < playerCount; ++i)
            {
                uiPlayersInfo[i].uiFlag.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Affects only slot 0's pawn cards.
        /// </summary>
        public void PawnCardHighlight(bool on)
        {
            for (int i = 0; i < uiPlayersInfo[0].lUIPawn.Length; ++i)
            {
                uiPlayersInfo[0].lUIPawn[i].Highlight(on);
            }
        }

        /// <summary>
        /// Adds repairMoney to the ante, clamped at zero, and animates the label. Example: Ante 100
        /// and repairMoney -150 give afterAnte 0, and the count runs for 100 × 0.035 = 3.5 s.
        /// GameMgr.Ante is set right away, before the animation ends.
        /// </summary>
        public void UpdateSystemCoin(Player player, long repairMoney, EffNumbering.Callback callback = null)
        {
            currentPlayer = player;

            long afterAnte = Mathf.Max(0, (int)MonoSingleton<GameMgr>.Instance.Ante + (int)repairMoney);

            MonoSingleton<PlayDirector>.Instance.StartNumbering(MonoSingleton<GameMgr>.Instance.Ante, afterAnte,
                    labelAnte, "{0:N0}", Mathf.Abs(MonoSingleton<GameMgr>.Instance.Ante - afterAnte) * 0.035f, callback);

            MonoSingleton<GameMgr>.Instance.Ante = afterAnte;
        }

        public void SetAnte() // GUI
        {
            labelAnte.text = string.Format("{0:N0}", MonoSingleton<GameMgr>.Instance.Ante);
        }

        public void SetAnte(int ante) // GUI
        {
            labelAnte.text = string.Format("{0:N0}", ante);
        }

        /// <summary>
        /// Shows the number of turns left, for example 20 - 15 = 5 when MAX_GAME_TURN is 20; when
        /// turnCount equals the maximum it shows fixed last-turn text.
        /// </summary>
        public void SetGameTurn(int turnCount)
        {
            if (turnCount == Constants.MAX_GAME_TURN)            
                labelTurn.text = "마지막 턴";            
            else             
                labelTurn.text = string.Format("{0}", Constants.MAX_GAME_TURN - turnCount);            
        }

        public void ShowUIRollTheDice(Player player, int diceCurseRemainTurn, string skillIconName)
        {
            // Shows the skill on the panel only when the player whose turn it is sits in the local
            // slot; HideUIRollTheDice applies the same test before hiding it.
            if (MonoSingleton<BasePlayScene>.Instance.GetCurrentPlayer() == MonoSingleton<BasePlayScene>.Instance.GetPlayerBySlot(MonoSingleton<GameMgr>.Instance.MySlot))
            {
                MonoSingleton<BasePlayScene>.Instance.GetCurrentPlayer().GetUIPlayerInfo().ShowSkill();
            }

            uiRollTheDicePanel.Show(player, diceCurseRemainTurn, skillIconName);
        }

        public IEnumerator ShowLucky()
        {
            yield return StartCoroutine(uiRollTheDicePanel.ShowLucky());
        }

        public void HideUIRollTheDice()
        {
            if (MonoSingleton<BasePlayScene>.Instance.GetCurrentPlayer() == MonoSingleton<BasePlayScene>.Instance.GetPlayerBySlot(MonoSingleton<GameMgr>.Instance.MySlot))
            {
                MonoSingleton<BasePlayScene>.Instance.GetCurrentPlayer().GetUIPlayerInfo().HideSkill();
            }

            uiRollTheDicePanel.Hide();
        }

        public bool IsActiveUIRollTheDice()
        {
            return uiRollTheDicePanel.IsActive();
        }

        /// <summary>
        /// isTutorial is accepted but not passed on to the panel.
        /// </summary>
        public void ShowChanceCard(Player player, ChanceCardTable.Base.Param[] chanceCardDatas, bool isMine, bool isTutorial = false)
        {
           uiChanceCardPanel.ShowChanceCard(player, chanceCardDatas, isMine);
        }

        public void HideChanceCard()
        {
            uiChanceCardPanel.HideChanceCard();
        }

        public bool IsChanceCardOpen()
        {
            return uiChanceCardPanel.gameObject.activeSelf; 
        }

        /// <summary>
        /// A positive clearTime replaces any pending clear, so an earlier timer cannot wipe this
        /// message early. With clearTime 0, a clear already pending from an earlier call still runs
        /// and clears this message too.
        /// </summary>
        public void SetMsg(string msg, float clearTime = 0.0f)
        {
            labelMsg.text = msg;

            if (clearTime > 0.0f)
            {
                if(crMsgClear != null)
                {
                    StopCoroutine(crMsgClear);
                    crMsgClear = null;
                }
                crMsgClear = StartCoroutine(ClearMsg(clearTime));
            }
        }

        public void SetGuideMsg(string msg)
        {
            labelGuideMsg.text = msg;
        }

        /// <summary>
        /// Calls SetMsg with the default clearTime, so clearing never starts another timer.
        /// </summary>
        IEnumerator ClearMsg(float clearTime)
        {
            yield return new WaitForSeconds(clearTime);

            SetMsg(string.Empty);
        }


        /// <summary>
        /// Counts the label up from 0 to ante with a fixed 1 in the argument that UpdateSystemCoin
        /// fills with a computed duration; unlike UpdateSystemCoin, it leaves GameMgr.Ante
        /// unchanged.
        /// </summary>
        public void CollectAnte(long ante, EffNumbering.Callback callback = null)
        {
            MonoSingleton<PlayDirector>.Instance.StartNumbering(0, ante,
                    labelAnte, "{0:N0}", 1, callback);
        }

        /// <summary>
        /// If a card is already chosen (slot -1 means none), sends that slot to the server as an
        /// sbyte; otherwise opens the ordering cards for playerCount players.
        /// </summary>
        public void ShowOrderingCards()
        {
            int selectedSlot = uiOrdering.GetSelectedCardSlot();
            if (selectedSlot > -1)
            {
                MonoSingleton<ServerProxyMgr>.Instance.GameServerProxy.ReqSelectOrderingCard((sbyte)selectedSlot);
            }
            else
            {
                uiOrdering.gameObject.SetActive(true);
                uiOrdering.Init(playerCount);
            }
        }

        public void OnSelectOrderingCard(sOnSelectOrderingCard onSelectOrderingCard)
        {
            uiOrdering.OnSelectCard(onSelectOrderingCard);
        }

        public void CancelSelectOrderingCard()
        {
            uiOrdering.CancelSelect();
        }

        public bool IsActiveOrderingCards()
        {
            return uiOrdering.gameObject.activeSelf;
        }

        public void EndSelectOrderingCardIndex()
        {
            uiOrdering.EndSelectOrderingCards();
        }

        public bool AutoOrderingCardSelect()
        {
            return uiOrdering.AutoSelect();
        }

        #region PlayTutorial
        /// <summary>
        /// Formats the index to three digits, for example 12 gives tutorial_play_012, then advances
        /// it; SetTutorialIndex can move to another step first.
        /// </summary>
        public void ShowNextTutorial()
        {
            uiTutorial.SetActive(true);
            string tutorialKey = string.Format("tutorial_play_{0}", tutorialIndex.ToString("D3"));
            labelComment.text = NJGLocalization.Get(tutorialKey);
            tutorialIndex += 1;
        }

        /// <summary>
        /// Closing the tip lets the play scene continue through EndComment.
        /// </summary>
        public void OnBtnNextTutorial()
        {
            uiTutorial.SetActive(false);
            MonoSingleton<BasePlayScene>.Instance.EndComment();
        }

        public void SetTutorialIndex(int index)
        {
            tutorialIndex = index;
        }

        public bool IsEndOrderingCard()
        {
            return uiOrdering.End;
        }

        public void EndOrderingCard()
        {
            uiOrdering.EndOrdering();
        }

        public void HideOrderingCard()
        {
            uiOrdering.Hide();
        }

        #endregion

        public void ShowSkillInfo(Player player, Pawn pawn, bool disableBtnClose)
        {
            uiSkillInfo.Show(player, pawn, disableBtnClose);
        }

        public void UseSkill(Pawn pawn)
        {
            uiSkillInfo.UseSkill(pawn);
        }

        public void HideSkillInfo()
        {
            NGUITools.SetActive(uiSkillInfo.gameObject, false);
        }

        public Vector3 GetAnte3DPos()
        {
            return Helper.Get3DPosFromNGUIObj(uiInfo.gameObject);
        }

        public Vector3 GetMana3DPos()
        {
            return Helper.Get3DPosFromNGUIObj(goManaPos.gameObject);
        }

        public void OnBtnNext()
        {

        }

        public void OnBtnPrev()
        {

        }

        public void ShowDice(Player player, Dice.eDiceValue[] diceValue)
        {
            player.HideDices();
            diceInfo.SetDices(player, diceValue);            
        }

        public void HideDice()
        {
            diceInfo.Hide();
        }

        public bool IsDiceInfoActive()
        {
            return diceInfo.IsActive();
        }

        /// <summary>
        /// Fills the label from localization only while it is empty, so text set elsewhere is kept.
        /// </summary>
        public void ShowAutoMsg(bool show)
        {
            auto.gameObject.SetActive(show);
            if (show && string.IsNullOrEmpty(labelAuto.text))
                labelAuto.text = NJGLocalization.Get("ui_play_auto");
            labelAuto.gameObject.SetActive(show);
        }

        public void ShowMyturn()
        {
            // HideMyTurn can hide the banner early; the coroutine still deactivates it again when
            // its wait ends.
            StartCoroutine(IEShowMyturn(Constants.SHOW_MY_TURN_TIME));
        }

        public void HideMyTurn()
        {
            goMyturn.SetActive(false);
        }

        public bool IsActiveUIMyTurn()
        {
            return goMyturn.activeSelf;
        }

        private IEnumerator IEShowMyturn(float showTime)
        {
            goMyturn.SetActive(true);
            myturnAnim.Play();
            yield return new WaitForSeconds(showTime);
            goMyturn.SetActive(false);
        }

        public void ShowBattleEnd(bool show)
        {
            battleEnd.SetActive(show);
        }

        /// <summary>
        /// In the tutorial only timerPlayer is recorded and the bar does not start. For beginners,
        /// the local player leaves auto-play and both guides are armed from now; for other players
        /// on auto, maxTime 0 makes the bar empty on the next update.
        /// </summary>
        public void StartTimer(Player player, float maxTime)
        {
            timerPlayer = player;

            if (MonoSingleton<GameMgr>.Instance.IsTutorial() == true)
                return;

            this.maxTime = maxTime;
            guideTime = 0.0f;
            guideMsgTime = 0.0f;
            if (MonoSingleton<GameMgr>.Instance.IsBeginner == true)
            {
                if (timerPlayer.IsMine == true)
                    timerPlayer.AutoOff();

                guideMsgTime = guideTime = Time.timeSinceLevelLoad;
            }
            else
            {
                if (player.IsAuto == true)
                {
                    this.maxTime = 0.0f;
                }
            }

            // A paused timer is unpaused here; this is the only place in this class that clears
            // pauseTimer.
            if(pauseTimer == true)
            {
                pauseTimer = false;
                startTimer = true;
            }

            progTime.value = 1.0f;
            progBar.color = Color.white;
            startTimer = true;
        }

        /// <summary>
        /// Also resets the bar to full and white, so the next StartTimer begins from a clean state.
        /// </summary>
        public void StopTimer()
        {
            startTimer = false;
            progTime.value = 1.0f;
            progBar.color = Color.white;

            ResetGuide();
        }

        /// <summary>
        /// Freezes the bar and the guide timing at their current values; tutorials ignore pauses
        /// the same way they ignore StartTimer.
        /// </summary>
        public void PauseTimer()
        {
            if (MonoSingleton<GameMgr>.Instance.IsTutorial() == true)
                return;

            pauseTimer = true;
        }

        /// <summary>
        /// Drains the bar by deltaTime / maxTime each frame. Example: with maxTime 10 at 60 fps,
        /// each frame removes about 0.00167, so the bar empties after about 600 frames; it turns
        /// red at 0.3, which is the last 3 s here.
        /// </summary>
        void UpdateTimer()
        {
            if (startTimer == false)
                return;

            if (pauseTimer == true)
                return;

            if (maxTime > 0.0f)
                progTime.value = progTime.value - 1.0f / (maxTime / Time.deltaTime);
            else
                progTime.value = 0.0f;

            // The timer stops once the bar reaches zero, so the timeout handling below runs a
            // single time per StartTimer.
            if (progTime.value <= 0.0f)
            {
                progTime.value = 0.0f;
                startTimer = false;

                if (timerPlayer == null)
                    return;

                // Only the local player's timeout switches it to auto-play, and not in a replay,
                // whose recorded packets play her turns; other players' timers just stop at zero.
                if (timerPlayer.IsMine == true && MonoSingleton<AppMgr>.Instance.ReplayMode == false)
                {
                    timerPlayer.SetAuto(true);
                }
            }
            else
            {
                if(progTime.value <= 0.3f)
                {
                    // Checks for white so red is assigned only once; StartTimer and StopTimer
                    // reset it to white.
                    if(progBar.color == Color.white)
                    {
                        progBar.color = Color.red;
                    }
                }
            }

            // The guides run only while the bar is counting. The finger appears 5 s and the
            // message 1.2 s after the stamp set by StartTimer or ResetGuide(true); each fires
            // once, then zeroes its stamp.
            if (timerPlayer.IsMine == true)
            {
                if (guideTime > 0.0f)
                {
                    if (Time.timeSinceLevelLoad - guideTime >= 5.0f)
                    {
                        timerPlayer.ShowFingerGuide();
                        guideTime = 0.0f;
                    }
                }
                if (guideMsgTime > 0.0f)
                {
                    if (Time.timeSinceLevelLoad - guideMsgTime >= 1.2f)
                    {
                        timerPlayer.ShowGuideMsg();
                        guideMsgTime = 0.0f;
                    }
                }
            }
        }

        public Vector3 GetRollTheDicePos()
        {
            return Helper.Get3DPosFromNGUIObj(uiRollTheDicePanel.GetGameObject());
        }

        /// <summary>
        /// Returns the 3D position of a player's pawn card widget; both indices go straight into
        /// the arrays without range checks.
        /// </summary>
        public Vector3 GetPawnCardPos(int playerIndex, int pawnIndex)
        {
            return Helper.Get3DPosFromNGUIObj(uiPlayersInfo[playerIndex].lUIPawn[pawnIndex].gameObject);
        }

        public Vector3 GetSelectBtnPos(int playerIndex)
        {
            return Helper.Get3DPosFromNGUIObj(uiPlayersInfo[playerIndex].uiSelectMovableNode.btnSelect.gameObject);
        }
       
        public Vector3 GetTutorialNextPos()
        {
            return Helper.Get3DPosFromNGUIObj(tutorialNextBtn.gameObject);
        }

        public void EnableUIPawnBtn(bool enable, int playerIndex, int pawnIndex)
        {
            uiPlayersInfo[playerIndex].SetEnablePawnBtn(pawnIndex, enable);
        }

        public void EnableRollTheDice(bool enable)
        {
            uiRollTheDicePanel.Enable(enable);
        }

        public Vector3 GetChanceCardOkBtnPos()
        {
            return uiChanceCardPanel.GetBtnPos();
        }

        public Vector3 GetUseSkillBtnPos()
        {
            return uiSkillInfo.GetUseBtnPos();
        }            

        public void ShowUISelectTarget(Player player)
        {
            uiRollTheDicePanel.ShowSelectTarget(player);
        }

        public void ShowUISelectObstacle(Player player)
        {
            uiRollTheDicePanel.ShowSelectObstacle(player);
        }

        public void ShowUISelectWaitingPawn(Player player)
        {
            uiRollTheDicePanel.ShowSelectWaitingPawn(player);
        }

        /// <summary>
        /// Returns how long the effect lasts. Showing with OneMoreRollCount 0 hides everything and
        /// returns 0. Otherwise the sprite resets, flies to the score after the LabelScaling clip,
        /// and the call returns the combined clip length; hiding stops the animation and returns 0.
        /// </summary>
        public float ShowOneMoreRoll(Player player, bool show, bool attack)
        {
            if (show && player.OneMoreRollCount == 0)
            {
                labelOneMoreRoll.gameObject.SetActive(false);
                sprOneMoreDice.gameObject.SetActive(false);
                showOneMoreDice = false;
                return 0f;
            }

            labelOneMoreRoll.gameObject.SetActive(show);
            sprOneMoreDice.gameObject.SetActive(show);

            if (show)
            {
                if (attack == false)
                    showOneMoreDice = true;

                sprOneMoreDice.transform.localPosition = InitialSprOneMoreDicePos;
                sprOneMoreDice.color = Color.white;
                StartCoroutine(MoveSprOneMoreDice(player, aniOneMoreDice.GetClip("LabelScaling").length));
                return oneMoreDiceTotalAniLength;
            }
            else
            {
                aniOneMoreDice.Stop();
            }

            return 0f;
        }

        /// <summary>
        /// The target is the panel position plus its score sprite's offset, moved 84 units up for
        /// the local player and 125 down for the others. The 0.5 s OutCirc move hides the label
        /// when it completes, while the sprite stays shown.
        /// </summary>
        IEnumerator MoveSprOneMoreDice(Player player, float aniDuration)
        {
            yield return new WaitForSeconds(aniDuration);

            Vector3 pos = player.GetUIPlayerInfo().transform.localPosition;
            pos += player.GetUIPlayerInfo().sprScore.transform.localPosition;

            if (player.IsMine == true)
                pos.y += 84f;
            else
                pos.y -= 125f;

            sprOneMoreDice.transform.DOLocalMove(pos, 0.5f).SetEase(Ease.OutCirc).OnComplete(() =>
            {
                labelOneMoreRoll.gameObject.SetActive(false);
            });            
        }

        /// <summary>
        /// Waits for the ChangePanel clip plus WIN_CHANCE_WAITTIME before hiding; PlayLoseChance
        /// uses the same clip name and the same constant.
        /// </summary>
        public IEnumerator PlayWinChance()
        {
            goWinChancePanel.SetActive(true);

            Animation anim = goWinChancePanel.GetComponentInChildren<Animation>();
            anim.Play();

            float duration = anim["ChangePanel"].length;

            yield return new WaitForSeconds(duration + Constants.WIN_CHANCE_WAITTIME);

            goWinChancePanel.SetActive(false);

        }

        public IEnumerator PlayLoseChance()
        {
            goLoseChancePanel.SetActive(true);

            Animation anim = goLoseChancePanel.GetComponentInChildren<Animation>();
            anim.Play();

            float duration = anim["ChangePanel"].length;

            yield return new WaitForSeconds(duration + Constants.WIN_CHANCE_WAITTIME);

            goLoseChancePanel.SetActive(false);

        }

        public void PlayInfoAni()
        {
            aniUIInfo.Play("PlayInfoScaleUp");
        }

        public void StopInfoAni()
        {
            aniUIInfo.Play("PlayInfoScaleDown");
        }

        public void ShowTutorialTip(string msg, int texIndex)
        {
            panelTip.Show(true, msg, texIndex);
        }

        /// <summary>
        /// -1 hides the preview. An id missing from the chance card table returns without any
        /// change, so a preview already on screen stays.
        /// </summary>
        public void ShowPreviewChanceCard(int chanceCardId)
        {
            if (chanceCardId == -1)
            {
                previewChanceCard.Active(false);
                return;
            }

            ChanceCardTable.Base.Param preview = MonoSingleton<GameMgr>.Instance.GameTableData.ChanceCardData.FindBase(chanceCardId);

            if (preview == null)
            {
                return;
            }

            previewChanceCard.Set(null, preview);
        }

        public void ShowPreviewObstacle(bool mine)
        {
            previewChanceCard.Set(mine);
        }

        /// <summary>
        /// The finger is placed in local space at pos plus fingerFix.
        /// </summary>
        public void ShowFinger(Vector3 pos)
        {
            if (finger == null)
                return;

            finger.SetActive(true);
            finger.transform.localPosition = pos + fingerFix;
        }

        public void HideFinger()
        {
            if (finger == null)
                return;

            finger.SetActive(false);
        }

        public GameObject GetFinger()
        {
            return finger;
        }
        /// <summary>
        /// Time.timeSinceLevelLoad stamps for the two beginner guides, where 0 means off;
        /// StartTimer, ResetGuide, Init and UpdateTimer share them.
        /// </summary>
        float guideMsgTime;
        float guideTime;

        /// <summary>
        /// Does nothing for non-beginners. With restartTime, both guides are re-armed from now and
        /// fire again after 1.2 s and 5 s if the timer runs.
        /// </summary>
        public void ResetGuide(bool restartTime = false)
        {
            if (MonoSingleton<GameMgr>.Instance.IsBeginner == false)
                return;

            if (restartTime == true)
            {
                guideMsgTime = guideTime = Time.timeSinceLevelLoad;
            }

            HideFinger();
            SetGuideMsg(string.Empty);
        }

        /// <summary>
        /// Acts for the player at index 0. While that player is on auto, a show request returns
        /// before the panel or the selection changes; a hide request always goes through and stores
        /// the given node and pawn.
        /// </summary>
        public void ShowBtnMoveSelect(bool show, Node node, Pawn pawn)
        {
            Player player = MonoSingleton<BasePlayScene>.Instance.GetPlayerByIndex(0);

            if (player == null)
                return;

            if (show == true && player.IsAuto == true)
                return;

            panelMoveSelect.SetActive(show);

            selectedNode = node;
            selectedPawn = pawn;

            if (show)
            {
                Vector3 pos = pawn.GetFootPos();
                // The panel is placed at the pawn's foot position, converted from the 3D world
                // into UI space.
                panelMoveSelect.transform.position = Helper.GetUIPosFrom3DPos(pos);
            }
        }

        public bool IsActiveBtnMoveSelect()
        {
            return panelMoveSelect.activeSelf;
        }

        public void OnBtnMove()
        {
            if (selectedPawn == null)
                return;

            // The pawn's owner decides the move; a null pawn, stored when the panel was hidden,
            // makes this call return early.
            selectedPawn.Owner.SelectNode(selectedNode);
        }

        public void OnBtnSelect()
        {
            if (selectedPawn == null)
                return;

            // Like OnBtnMove, this goes through the stored pawn's owner and returns early when no
            // pawn is stored.
            selectedPawn.Owner.SelectPawnInUpdateManual(selectedPawn);
        }
    }
}
