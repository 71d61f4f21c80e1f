/*
 * Drives a lobby dialog that shows one character or dice card: it works out whether the player
 * owns or uses the card, fills in the name, grade art, status rows and skill text, loads a 3D pawn
 * or a pair of dice for a dedicated camera, and offers level-up, previous/next browsing and a
 * looping dice-roll preview. SetShow or ChangeShow store goodsType and cardIndex; OnInit then
 * builds itemData through UpdateCardItem, calls InitUI and starts the Load coroutine, and OnShow
 * runs InitUI once more. Level-up leaves as a server request from OnLevelUp and returns through
 * events subscribed in Start, which start a one-second wait that ends in UpdateLevelUp. The flags
 * mIsChangeShow, mIsLoading, bAnimPlaying and bSendUserLevelUp gate browsing and closing. Finish
 * tears down models, effects and itemData before a card change and when the dialog hides.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace DiceClient
{
    /// <summary>
    /// Derives from UIDialog. OnShow, OnInit, OnFinishedPopupHide and OnDisableUI call the base
    /// first, OnBtnClose calls it only after its guards pass, and SetImmedUserInfo does not call
    /// it.
    /// </summary>
    public class UICardInfomation : UIDialog
    {
        /// <summary>
        /// Gold and dia labels carry NumberRollEffect components, which UpdateUserInfo drives
        /// either instantly or with a roll.
        /// </summary>
        public UILabel lbGold;
        public UILabel lbDia;

        public UILabel lbUserLevel;
        /// <summary>
        /// Every use of expAnim checks it for null first. OnInit, StopExpGetAnim and Finish reset
        /// it through Helper.StopInit, and PlayExpGetAnim plays it.
        /// </summary>
        public Animation expAnim;
        public UISlider sliderExp;
        public UILabel lbSliderExp;
        /// <summary>
        /// goPreviewObjs and goAbilitiesObjs are always toggled opposite each other: preview mode
        /// shows the first, and the normal card view shows the second.
        /// </summary>
        public GameObject goPreviewObjs;
        public GameObject goAbilitiesObjs;
        public GameObject goChargeMana;
        public GameObject goCardInfoObjs;
        public GameObject goDicesPos;

        /// <summary>
        /// Parent of the pooled status rows. SetCharaStatus and SetDiceStatus call Reposition after
        /// toggling rows so the visible rows close up.
        /// </summary>
        public UIGrid gridStatus;
        public UILabel lbCardName;
        public UILabel lbCardLevel;
        public UISprite spLevelBG;
        public UISprite spFootholdBG;
        public UILabel lbChargeMana;

        public UISprite spSkillIcon;
        public UILabel lbSkillCost;
        public UILabel lbSkillName;
        public UILabel lbSkillDesc;

        public GameObject goSkillInfo;
        public GameObject goDIceInfo;

        public GameObject goReward;
        public UILabel lbRewardName;
        public UISprite spRewardItemIcon;
        public UILabel lbRewardCount;

        public UIButton btnPrev;
        public UIButton btnNext;
        public UIButton btnCancel;
        public UIButton btnLevelup;

        public UILabel lbLevelupName;
        public UILabel lbLevelupPrice;
        public UISprite spPriceIcon;

        public UISlider sliderAmount;
        public UILabel lbSlider;

        /// <summary>
        /// Null after Finish and until OnInit rebuilds it. InitUI, OnBtnPrev and OnLevelUp return
        /// early while it is null.
        /// </summary>
        public UICardItemData itemData;
        /// <summary>
        /// Finish deactivates every entry.
        /// </summary>
        public GameObject[] disableGameObjects;

        /// <summary>
        /// Pool of status rows, created once in InitUI with maxStatusCount entries and then reused
        /// for every card.
        /// </summary>
        private UIPlayerDetailStatusItem_2[] lUIStatus;

        /// <summary>
        /// Holder objects that the two displayed dice are parented under. Load creates each one
        /// only while its slot is null, so later loads reuse the first position and rotation
        /// computed.
        /// </summary>
        GameObject[] dicesAnimDummy = new GameObject[2];
        /// <summary>
        /// The two dice shown for a dice card. Both use the same dice ID, and ReleaseObject
        /// destroys them and nulls the slots.
        /// </summary>
        Dice[] dices = new Dice[2];
        /// <summary>
        /// A separate pair used only for the preview roll. ShowDicePreView fills it, and
        /// ReleasePreViewDice destroys it.
        /// </summary>
        Dice[] previewDices = new Dice[2];
        /// <summary>
        /// Delays that Update passes to ShowDices for each repeat roll of the preview. The first
        /// preview roll passes 0 for both instead.
        /// </summary>
        float remainTime = 1.0f;
        float waitTime = 1.0f;

        /// <summary>
        /// When false, UpdateCardItem forces the NotFound state, and OnInit and InitUI hide the
        /// reward and level-up controls.
        /// </summary>
        bool bActiveLevelup = true;

        #region RollDice
        /// <summary>
        /// Added to each preview die position in SetDiceDirection; see the worked example there.
        /// </summary>
        Vector3 previewDiceOffsetPos = new Vector3(1.5f, 0, -1.5f);

        /// <summary>
        /// Set to StartRoll by ShowDices and to EndRoll by Update once both preview dice report
        /// End. That switch is what stops Update from starting a second roll in the same cycle.
        /// </summary>
        Player.eState DiceState { get; set; }

        /// <summary>
        /// Runs two independent jobs each frame: it restarts the preview roll after both dice
        /// finish, and it plays a pawn's select animation when the pawn is clicked outside the UI.
        /// </summary>
        void Update()
        {
            // Both preview dice exist only while preview mode is active, so this loop runs only
            // during a preview.
            if (previewDices[0] != null && previewDices[1] != null && DiceState == Player.eState.StartRoll)
            {
                if (previewDices[0].End && previewDices[1].End)
                {
                    DiceState = Player.eState.EndRoll;
                    // Random.Range with int arguments excludes the upper bound, so each die gets a
                    // face from 1 to 4. Waiting remainTime, resetting, then waiting waitTime again
                    // makes the preview loop every few seconds.
                    StartCoroutine(ShowDices(new int[] { UnityEngine.Random.Range(1, 5), UnityEngine.Random.Range(1, 5) }, -1, remainTime, waitTime));
                }
            }

            // Desktop and editor builds use NGUI's pointer test. Other platforms raycast the UI
            // only while a touch exists, and otherwise treat the pointer as not over the UI.
            bool isOverUI = false;
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer ||
                Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
            {
                isOverUI = UICamera.isOverUI;
            }
            else if (Input.touchCount > 0)
            {
                isOverUI = UICamera.Raycast(Input.GetTouch(0).position);
            }

            // Stops a click on a button from also reaching a pawn rendered behind the UI.
            if (isOverUI)
                return;

            if (Input.GetMouseButtonDown(0))
            {
                // The ray comes from CardInfoCamera because that camera renders the pawn, not the
                // main camera.
                Ray ray = MonoSingleton<LobbyScene>.Instance.CardInfoCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                // The layer mask 1 << obj_pawn limits hits to objects on the pawn layer.
                if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << (int)eLayer.obj_pawn))
                {
                    Pawn hitPawn = hit.transform.GetComponent<Pawn>();
                    if (hitPawn != null)
                        hitPawn.PlayLobbySelectAnim();
                }
            }
        }
 

        #endregion

        /// <summary>
        /// Matches the number of stat rows SetDiceStatus can fill, which is 19. A further stat in
        /// either status method needs this raised, or the row index runs past the pool.
        /// </summary>
        static int maxStatusCount = 19;

        /// <summary>
        /// True from a level-up response until UpdateLevelUp or SkipAnim clears it. While it is
        /// true, prev, next and close call SkipAnim instead, OnLevelUp is ignored, and InitUI skips
        /// the level-up button setup.
        /// </summary>
        private bool bAnimPlaying = false;
        /// <summary>
        /// Set by CheckUserLevelUp when the user has a pending level-up, and cleared by OnUserLvUp.
        /// While set, OnBtnClose refuses to close.
        /// </summary>
        private bool bSendUserLevelUp = false;
        /// <summary>
        /// Records whether PlayExpPaticle has run for the current card level-up, so SkipAnim starts
        /// the particle only if it has not already played.
        /// </summary>
        private bool bPlayPaticle = false;

        /// <summary>
        /// goodsType and cardIndex identify the card to show. UpdateCardItem reads them, and
        /// SetShow and ChangeShow write them.
        /// </summary>
        GoodsType goodsType = GoodsType.Character;
        int cardIndex = 0;
        
        /// <summary>
        /// Handle of the level-up sound, kept so Finish and SkipAnim can stop it early.
        /// </summary>
        AudioSource playSound = null;

        #region Pawn

        /// <summary>
        /// Load creates the pawn only while this is null, so one pawn is reused for repeated OnInit
        /// calls on the same card.
        /// </summary>
        Pawn pawn = null;

        #endregion

        // Use this for initialization
        void Start()
        {
            // Server responses arrive as these events. The handlers start the level-up animation
            // or open the user level-up window.
            Events.Subscribe(EventEnum.OnCharacterLvUp, new Events.HandlerImpl0.Method(ResCharacterLvUp));
            Events.Subscribe(EventEnum.OnDiceLvUp, new Events.HandlerImpl0.Method(ResDiceLvUp));
            Events.Subscribe(EventEnum.OnUserLvUp, new Events.HandlerImpl0.Method(OnUserLvUp));
        }

        /// <summary>
        /// Main entry point. bHideNextBtn hides both browse buttons, and activeLevelup false turns
        /// the dialog into a read-only card view.
        /// </summary>
        public void SetShow(GoodsType type, int index, bool bHideNextBtn = false, bool activeLevelup = true)
        {
            goodsType = type;
            cardIndex = index;
            bActiveLevelup = activeLevelup;
            // Computed only here, so browsing through ChangeShow stays in deck order or table
            // order for the whole session.
            mIsDeckCard = MonoSingleton<GameMgr>.Instance.MyInfo.GetDeck().Contain(goodsType, cardIndex );

            goPreviewObjs.SetActive(false);
            goAbilitiesObjs.SetActive(true);
            
            // Cancels any Load, ChangeShow or dice roll still running for a previously shown card.
            StopAllCoroutines();

            btnPrev.gameObject.SetActive(!bHideNextBtn);
            btnNext.gameObject.SetActive(!bHideNextBtn);

            // OnInit rebuilds itemData and starts loading, UpdateUserInfo(false) sets the currency
            // and exp labels without rolling, and OnShow runs InitUI again.
            OnInit();
            UpdateUserInfo(false);
            OnShow();
        }
        #region Change

        /// <summary>
        /// mIsChangeShow covers the fade of a card change, and mIsLoading covers model loading.
        /// Either one blocks prev, next and close.
        /// </summary>
        bool mIsChangeShow = false;
        bool mIsLoading = false;

        bool mIsDeckCard = false;

        /// <summary>
        /// InitUI(false) lets the pawn switch its animation when activated, unlike the InitUI(true)
        /// pass after a level-up.
        /// </summary>
        public override void OnShow()
        {
            base.OnShow();
            InitUI(false);
        }

        /// <summary>
        /// Cross-fades to another card: it fades out for changeFade seconds, swaps the content,
        /// then fades back in over the same time.
        /// </summary>
        IEnumerator ChangeShow(GoodsType type, int index)
        {
            mIsChangeShow = true;

            goodsType   = type;
            cardIndex = index;
            
            float changeFade = 0.3f;

            // Runs before the fade, so the old models are already destroyed and itemData is null
            // while the UI fades out.
            Finish();

            // UIFrontRoot fades too, because MoveFrontUI placed the badge, name, level-up button
            // and amount slider under its panel.
            TweenAlpha.Begin(MonoSingleton<UIMgr>.Instance.UIFrontRoot, changeFade, 0f);
            TweenAlpha.Begin(goPreviewObjs, changeFade, 0f);
            TweenAlpha.Begin(goAbilitiesObjs, changeFade, 0f);
            TweenAlpha.Begin(goCardInfoObjs, changeFade, 0f);

            yield return new WaitForSeconds(changeFade);

            // The fade-in starts before OnInit, so the new card's content appears while the alpha
            // rises.
            TweenAlpha.Begin(MonoSingleton<UIMgr>.Instance.UIFrontRoot, changeFade, 1f);
            TweenAlpha.Begin(goPreviewObjs, changeFade, 1f);
            TweenAlpha.Begin(goAbilitiesObjs, changeFade, 1f);
            TweenAlpha.Begin(goCardInfoObjs, changeFade, 1f);

            goPreviewObjs.SetActive(false);
            goAbilitiesObjs.SetActive(true);

            OnInit();
            OnShow();

            // The second wait keeps mIsChangeShow set for the whole fade-in, for about 0.6 seconds
            // in total.
            yield return new WaitForSeconds(changeFade);

            mIsChangeShow = false;
        }

        /// <summary>
        /// Picks the previous card. Deck cards cycle through the deck's character slots and its
        /// dice; other cards follow the table order from GetPrevCharacter or GetPrevDice.
        /// </summary>
        public void OnBtnPrev()
        {
            if (mIsChangeShow || mIsLoading)
                return;

            if (bAnimPlaying)
            {
                SkipAnim();
                return;
            }

            if (itemData == null)
                return;

            GoodsType type = GoodsType.Character;
            int index = 0;

            // In deck mode the order is characterIDs[0], [1], ... and then the dice, so stepping
            // back from the first character lands on the deck's dice.
            if ( mIsDeckCard  )
            {
                UserInfo.sDeckInfo deck = MonoSingleton<GameMgr>.Instance.MyInfo.GetDeck();

                switch (itemData.type)
                {
                    case GoodsType.Character:
                        {
                            // Example: with the shown character in slot 0, pos becomes -1 and the
                            // target becomes deck.diceID; in slot 2 the target becomes
                            // characterIDs[1].
                            int pos = deck.GetCharaSlot(itemData.ID);
                            pos -= 1;

                            if (pos < 0)
                            {
                                type = GoodsType.Dice;
                                index = deck.diceID;
                            }
                            else
                            {
                                type = GoodsType.Character;
                                index = deck.characterIDs[pos];
                            }
                        }
                        break;
                    case GoodsType.Dice:
                        type = GoodsType.Character;
                        // Stepping back from the deck's dice always goes to slot 2, a fixed index
                        // and not MAX_PAWN_COUNT - 1.
                        index = deck.characterIDs[2];
                        break;
                }
            }
            else
            {
                switch (itemData.type)
                {
                    case GoodsType.Character:
                        {
                            // Outside deck mode the table decides the neighbour; only its Index is
                            // used as the new cardIndex.
                            CharacterTable.Base.Param info = MonoSingleton<GameMgr>.Instance.GameTableData.GetPrevCharacter(itemData.ID);

                            type = GoodsType.Character;
                            index = info.Index;
                        }
                        break;
                    case GoodsType.Dice:
                        {
                            DiceTable.Base.Param info = MonoSingleton<GameMgr>.Instance.GameTableData.GetPrevDice(itemData.ID);

                            type = GoodsType.Dice;
                            index = info.Index;
                        }
                        break;
                }
            }

            // Cancels coroutines and pending Invoke calls, such as UpdateLevelUp or
            // CheckUserLevelUp, so none of them fires against the next card.
            StopAllCoroutines();
            CancelInvoke();

            // A pending user level-up blocks browsing; CheckUserLevelUp also sets bSendUserLevelUp
            // and clears the level-up effects.
            bool bLvUp = CheckUserLevelUp();
            if (bLvUp)
                return;

            StartCoroutine(ChangeShow(type, index));
        }

        /// <summary>
        /// Mirror of OnBtnPrev going forward. Deck mode runs the character slots upward, then the
        /// dice, then wraps to slot 0.
        /// </summary>
        public void OnBtnNext()
        {
            if (mIsChangeShow || mIsLoading)
                return;

            if (bAnimPlaying)
            {
                SkipAnim();
                return;
            }

            GoodsType type = GoodsType.Character;
            int index = 0;

            if (mIsDeckCard)
            {
                UserInfo.sDeckInfo deck = MonoSingleton<GameMgr>.Instance.MyInfo.GetDeck();

                switch (itemData.type)
                {
                    case GoodsType.Character:
                        {
                            int pos = deck.GetCharaSlot(itemData.ID);
                            // Example: if MAX_PAWN_COUNT is 3, a character in slot 1 steps to slot
                            // 2, and one in slot 2 reaches pos 3 and steps to the dice.
                            pos += 1;

                            if (pos >= Constants.MAX_PAWN_COUNT)
                            {
                                type = GoodsType.Dice;
                                index = deck.diceID;
                            }
                            else
                            {
                                type = GoodsType.Character;
                                index = deck.characterIDs[pos];
                            }
                        }
                        break;
                    case GoodsType.Dice:
                        type = GoodsType.Character;
                        // Stepping forward from the deck's dice wraps to the first character slot.
                        index = deck.characterIDs[0];
                        break;
                }
            }
            else
            {
                switch (itemData.type)
                {
                    case GoodsType.Character:
                        {
                            CharacterTable.Base.Param info = MonoSingleton<GameMgr>.Instance.GameTableData.GetNextCharacter(itemData.ID);

                            type = GoodsType.Character;
                            index = info.Index;
                        }
                        break;
                    case GoodsType.Dice:
                        {
                            // Outside deck mode the next card comes from the table's own order.
                            DiceTable.Base.Param info = MonoSingleton<GameMgr>.Instance.GameTableData.GetNextDice(itemData.ID);

                            type = GoodsType.Dice;
                            index = info.Index;
                        }
                        break;
                }
            }

            StopAllCoroutines();
            CancelInvoke();

            bool bLvUp = CheckUserLevelUp();
            if (bLvUp)
                return;

            StartCoroutine(ChangeShow(type, index));
        }
        #endregion
        #region Init
        /// <summary>
        /// Refreshes gold, dia, user level and the exp bar. rollEffect true animates the numbers
        /// through MoveToTime, and false sets them at once through InitValue.
        /// </summary>
        public void UpdateUserInfo(bool rollEffect = false)
        {
            // Stops and resets any running label animations first, so an earlier roll or flash
            // does not overlap the new values.
            Helper.StopInit(lbGold.GetComponent<Animation>());
            Helper.StopInit(lbDia.GetComponent<Animation>());
            Helper.StopInit(lbSliderExp.GetComponent<Animation>());

            if (rollEffect)
            {
                lbGold.GetComponent<NumberRollEffect>().MoveToTime(MonoSingleton<GameMgr>.Instance.MyInfo.Gold);
                lbDia.GetComponent<NumberRollEffect>().MoveToTime(MonoSingleton<GameMgr>.Instance.MyInfo.Dia);
            }
            else
            {
                lbGold.GetComponent<NumberRollEffect>().InitValue(MonoSingleton<GameMgr>.Instance.MyInfo.Gold);
                lbDia.GetComponent<NumberRollEffect>().InitValue(MonoSingleton<GameMgr>.Instance.MyInfo.Dia);
            }

            UserInfo user = MonoSingleton<GameMgr>.Instance.MyInfo;
            lbUserLevel.text = string.Format("{0}", user.Level);

            // The exp bar covers the span between the current level's threshold and the next
            // level's threshold.
            EXPTable.Level.Param maxLv = MonoSingleton<GameMgr>.Instance.GameTableData.ExpData.FindLevel(user.Level + 1);
            EXPTable.Level.Param minLv = MonoSingleton<GameMgr>.Instance.GameTableData.ExpData.FindLevel(user.Level);

            // No row for the next level means the user is at the top level: the bar is full and
            // the label shows the raw total exp with no "/max" suffix.
            if (maxLv == null)
            {
                int totalExp = user.Exp;
                sliderExp.value = 1;
                lbSliderExp.GetComponent<NumberRollEffect>().AddString = string.Empty;

                if (rollEffect)
                    lbSliderExp.GetComponent<NumberRollEffect>().MoveToTime(totalExp);
                else
                    lbSliderExp.GetComponent<NumberRollEffect>().InitValue(totalExp);
            }
            else
            {
                ulong max;
                int exp;

                if (minLv != null)
                {
                    // Example: thresholds of 600 at the current level and 1000 at the next, with
                    // user.Exp 750, give max 400 and exp 150, so the slider reads 0.375 and
                    // AddString becomes "/400".
                    max = (ulong)maxLv.EXP - (ulong)minLv.EXP;
                    // Mathf.Clamp works in float here, so exp stays between 0 and max even if
                    // user.Exp lies outside the span.
                    exp = (int)Mathf.Clamp(user.Exp - minLv.EXP, 0, max);
                }
                else
                {
                    // Without a row for the current level, the whole next threshold is the span
                    // and user.Exp is used unclamped.
                    exp = user.Exp;
                    max = (ulong)maxLv.EXP;
                }

                sliderExp.value = exp / (float)max;
                lbSliderExp.GetComponent<NumberRollEffect>().AddString = string.Format("/{0}", max);

                if (rollEffect)
                    lbSliderExp.GetComponent<NumberRollEffect>().MoveToTime(exp);
                else
                    lbSliderExp.GetComponent<NumberRollEffect>().InitValue(exp);
            }
        }

        /// <summary>
        /// Refreshes the labels immediately, with rollEffect false.
        /// </summary>
        public override void SetImmedUserInfo()
        {
            UpdateUserInfo();
        }

        /// <summary>
        /// Builds itemData from the table row for cardIndex plus the player's ownership. Use means
        /// owned and currently used, Holding means owned only, and NotFound means not owned. A
        /// goodsType other than Character or Dice leaves itemData unchanged.
        /// </summary>
        void UpdateCardItem()
        {
            switch (goodsType)
            {
                case GoodsType.Character:
                    {
                        CharacterTable.Base.Param baseInfo = MonoSingleton<GameMgr>.Instance.GameTableData.GetCharacter(cardIndex);
                        UICardItemData.eState state = UICardItemData.eState.NotFound;

                        int index = cardIndex;
                        // ContainCharacter decides ownership, and UseCharacter then separates Use
                        // from Holding.
                        if (MonoSingleton<GameMgr>.Instance.MyInfo.ContainCharacter(index))
                        {
                            if (MonoSingleton<GameMgr>.Instance.MyInfo.UseCharacter(index))
                            {
                                state = UICardItemData.eState.Use;
                            }
                            else
                            {
                                state = UICardItemData.eState.Holding;
                            }
                        }
                        else
                        {
                            state = UICardItemData.eState.NotFound;
                        }

                        // A read-only view always shows the card as NotFound, whatever the player
                        // owns.
                        if (!bActiveLevelup)
                            state = UICardItemData.eState.NotFound;

                        itemData = new UICardItemData(baseInfo, goodsType, state);
                    }
                    break;
                case GoodsType.Dice:
                    {
                        DiceTable.Base.Param diceInfo = MonoSingleton<GameMgr>.Instance.GameTableData.GetDice(cardIndex);
                        UICardItemData.eState state = UICardItemData.eState.NotFound;

                        // Dice ownership comes from the owned-dice list, and the single
                        // UseDiceInfo entry marks which dice is Use.
                        UserInfo.sDiceInfo info = MonoSingleton<GameMgr>.Instance.MyInfo.listDiceInfo.Find(x => x.ID == diceInfo.Index);
                        if (info == null)
                        {
                            state = UICardItemData.eState.NotFound;
                        }
                        else
                        {
                            if (MonoSingleton<GameMgr>.Instance.MyInfo.UseDiceInfo.ID == diceInfo.Index)
                            {
                                state = UICardItemData.eState.Use;
                            }
                            else
                            {
                                state = UICardItemData.eState.Holding;
                            }
                        }

                        if (!bActiveLevelup)
                            state = UICardItemData.eState.NotFound;

                        itemData = new UICardItemData(diceInfo, goodsType, state);
                    }
                    break;
            }
        }

        /// <summary>
        /// The card name's original local position, captured the first time an unowned card moves
        /// the name aside. Vector3.zero means it has not been captured yet.
        /// </summary>
        private Vector3 oldCardNamePos = Vector3.zero;
        /// <summary>
        /// Set by UpdateLevelUp so the OnInit call that follows passes true to InitUI; OnInit
        /// clears it again right after use.
        /// </summary>
        bool mNoChangeCharaAnim = false;
        /// <summary>
        /// Fills every widget for itemData. noChangeCharaAnim true keeps the pawn's current
        /// animation while it is reactivated. Returns early while itemData is null.
        /// </summary>
        void InitUI(bool noChangeCharaAnim)
        {
            if (itemData == null)
                return;

            // The rows are created only once; later calls only toggle and refill them.
            if (lUIStatus == null)
            {
                lUIStatus = new UIPlayerDetailStatusItem_2[maxStatusCount];
                for (int i = 0; i < lUIStatus.Length; ++i)
                {
                    GameObject newItem = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/UI/Scene/Lobby/UIItems/UIStatusItem_Team_3.prefab", false);
                    lUIStatus[i] = newItem.GetComponent<UIPlayerDetailStatusItem_2>();
                    
                    Transform trans = newItem.transform;
                    trans.parent = gridStatus.transform;
                    trans.localPosition = Vector3.zero;
                    trans.localRotation = Quaternion.identity;
                    trans.localScale = Vector3.one;
                    // Each row copies the grid's layer so the same camera renders it.
                    newItem.layer = gridStatus.gameObject.layer;
                }
            }

            if (pawn != null)
            {
                // The second argument is the negation of noChangeCharaAnim, so the post-level-up
                // pass does not change the pawn's animation.
                pawn.Active(true, !noChangeCharaAnim);
            }

            // Moves the four widgets under UIFrontRoot's panel; ResetFrontUI in Finish moves them
            // back.
            MoveFrontUI();

            spLevelBG.gameObject.SetActive(true);
            lbCardName.gameObject.SetActive(true);

            // Hidden by default; SetUIInfomationOnly shows it again for owned cards.
            NGUITools.SetActive(sliderAmount.gameObject, false);
            
            switch (itemData.type)
            {
                case GoodsType.Character:
                    NGUITools.SetActive(goSkillInfo, true);
                    NGUITools.SetActive(goDIceInfo, false);
                    NGUITools.SetActive(spSkillIcon.gameObject, true);
                    
                    CharacterTable.Base.Param charaInfo = MonoSingleton<GameMgr>.Instance.GameTableData.GetCharacter(itemData.ID);
                    lbCardName.text = NJGLocalization.Get(charaInfo.Name);
                    lbCardName.Update();
                    
                    UserInfo.sCharacterInfo pawnInfo = MonoSingleton<GameMgr>.Instance.MyInfo.GetCharacterInfo(charaInfo.Index);
                    // Owned card: show the level badge and put the name back at its captured
                    // position, if one was captured.
                    if (pawnInfo != null)
                    {
                        spLevelBG.gameObject.SetActive(true);
                        lbCardLevel.text = Helper.Bold(pawnInfo.level.ToString());

                        if (oldCardNamePos != Vector3.zero)
                            lbCardName.transform.localPosition = oldCardNamePos;
                    }
                    else
                    {
                        // Unowned card: hide the badge, remember the name's position once, and
                        // move the name to a fixed spot.
                        spLevelBG.gameObject.SetActive(false);

                        if (oldCardNamePos == Vector3.zero)
                            oldCardNamePos = lbCardName.transform.localPosition;
                        lbCardName.transform.localPosition = new Vector3(-300f, 208, 0);
                    }

                    // Fills the status rows; it reads itemData.upgradable, so itemData must
                    // already be set.
                    SetCharaStatus(charaInfo);

                    // The character's skill supplies the icon atlas, icon, localized name and
                    // description, and the mana cost.
                    SkillTable.Base.Param skillInfo = MonoSingleton<GameMgr>.Instance.GameTableData.GetCharacterSkill(itemData.ID);
                    spSkillIcon.atlas = MonoSingleton<UIMgr>.Instance.GetAtlas(skillInfo.AtlasName);
                    spSkillIcon.spriteName = skillInfo.SkillIcon;
                    lbSkillName.text = NJGLocalization.Get(skillInfo.SkillName);
                    lbSkillDesc.text = NJGLocalization.Get(skillInfo.SkillDec);
                    lbSkillCost.text = skillInfo.CostMana.ToString();
                    break;

                case GoodsType.Dice:
                    NGUITools.SetActive(goSkillInfo, false);
                    NGUITools.SetActive(goDIceInfo, true);
                    NGUITools.SetActive(spSkillIcon.gameObject, false);
                    
                    DiceTable.Base.Param diceInfo = MonoSingleton<GameMgr>.Instance.GameTableData.GetDice(itemData.ID);
                    lbCardName.text = NJGLocalization.Get(diceInfo.Name);
                    lbCardName.Update();

                    UserInfo.sDiceInfo userDiceInfo = MonoSingleton<GameMgr>.Instance.MyInfo.GetDice(diceInfo.Index);
                    if (userDiceInfo != null)
                    {
                        spLevelBG.gameObject.SetActive(true);
                        lbCardLevel.text = Helper.Bold(userDiceInfo.level.ToString());

                        if (oldCardNamePos != Vector3.zero)
                            lbCardName.transform.localPosition = oldCardNamePos;
                    }
                    else
                    {
                        spLevelBG.gameObject.SetActive(false);

                        if (oldCardNamePos == Vector3.zero)
                            oldCardNamePos = lbCardName.transform.localPosition;
                        lbCardName.transform.localPosition = new Vector3(-300f, 208, 0);
                    }

                    SetDiceStatus(diceInfo);
                    
                    // Dice cards have no skill, so the skill labels are blanked.
                    lbSkillName.text = string.Empty;
                    lbSkillDesc.text = string.Empty;
                    lbSkillCost.text = string.Empty;
                    break;
            }

            // The badge stays hidden where the branch above hid it for an unowned card.
            if (itemData.state != UICardItemData.eState.NotFound)
                spLevelBG.gameObject.SetActive(true);

            // Decides between the level-up controls and the information-only layout.
            switch (itemData.state)
            {
                case UICardItemData.eState.Use:
                case UICardItemData.eState.Holding:
                    {
                        // A card at maximum upgrade skips all level-up setup.
                        if (itemData.maxUpgrade)
                        {
                            SetUIInfomationOnly();
                            break;
                        }

                        // Skipped while bAnimPlaying is true, so the OnInit that UpdateLevelUp
                        // runs leaves the buttons alone until its own InitUI(true) call.
                        if (!bAnimPlaying)
                        {
                            if (bActiveLevelup)
                            {
                                NGUITools.SetActive(goReward, true);
                                NGUITools.SetActive(btnLevelup.gameObject, true);
                                NGUITools.SetActive(spRewardItemIcon.gameObject, true);
                            }
                            else
                            {
                                NGUITools.SetActive(goReward, false);
                                NGUITools.SetActive(btnLevelup.gameObject, false);
                                NGUITools.SetActive(spRewardItemIcon.gameObject, false);
                            }
                            
                            // The delegate targets OnLevelUp by method name, so renaming OnLevelUp
                            // breaks the button.
                            EventDelegate onLvUp = new EventDelegate(this, "OnLevelUp");
                            EventDelegate.Add(btnLevelup.onClick, onLvUp);
                            lbLevelupPrice.text = itemData.price.ToString("n0");

                            // The price turns red (255, 88, 88) when the player lacks the gold for
                            // the level-up.
                            if (itemData.IsLackGold())
                                lbLevelupPrice.color = new Color(1f, 88f / 255f, 88f / 255f);
                            else
                                lbLevelupPrice.color = Color.white;

                            lbRewardCount.text = itemData.exp.ToString();
                        }

                        // Any lack of cards or level, a maximum level, or a card not held
                        // collapses to the information-only layout, even after the buttons were
                        // set up above.
                        if (itemData.IsLackCard() || itemData.IsLackLevel() || itemData.IsMaxLevel() || itemData.IsNotHold())
                            SetUIInfomationOnly();
                    }
                    break;
                case UICardItemData.eState.NotFound:
                case UICardItemData.eState.Lock:
                    SetUIInfomationOnly();
                    break;
            }

            // The badge may have changed panel or visibility, so its anchors are recalculated.
            spLevelBG.UpdateAnchors(false);
        }

        /// <summary>
        /// Rebuilds itemData, sets the grade art and level-up visibility, runs InitUI and starts
        /// Load. SetShow, ChangeShow, UpdateLevelUp and SkipAnim each call it.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            MonoSingleton<LobbyScene>.Instance.CardInfoCamera.gameObject.SetActive(true);
            // CardInfoCamera renders the pawn and dice, with a fixed orthographic size of 1.7.
            MonoSingleton<LobbyScene>.Instance.CardInfoCamera.orthographicSize = 1.7f;

            UpdateCardItem();
            // Stays null when goodsType is neither Character nor Dice, for example after Finish
            // has cleared it.
            if (itemData == null)
                return;

            string gradeStr = string.Empty;
            switch (itemData.type)
            {
                case GoodsType.Character:
                    CharacterTable.Base.Param charaInfo = MonoSingleton<GameMgr>.Instance.GameTableData.CharData.FindBase(itemData.ID);
                    // The grade's enum name becomes part of the sprite names below.
                    GameData.eGrade grade = (GameData.eGrade)charaInfo.Grade;
                    gradeStr = grade.ToString();
                    goChargeMana.SetActive(true);
                    break;
                case GoodsType.Dice:
                    DiceTable.Base.Param diceInfo = MonoSingleton<GameMgr>.Instance.GameTableData.GetDice(itemData.ID);
                    // A dice card takes its grade from the material named by its DicePiece, not
                    // from the dice row.
                    int materialGrade = MonoSingleton<GameMgr>.Instance.GameTableData.GetMaterial(diceInfo.DicePiece).Grade;
                    gradeStr = ((GameData.eGrade)materialGrade).ToString();
                    goChargeMana.SetActive(false);
                    break;
            }

            // For a grade whose enum name is G, the sprites become "icon_level_G" and
            // "foothold_G".
            spLevelBG.spriteName = "icon_level_" + gradeStr;
            spFootholdBG.spriteName = "foothold_" + gradeStr;

            if (bActiveLevelup)
            {
                NGUITools.SetActive(goReward, true);
                NGUITools.SetActive(btnLevelup.gameObject, true);
                NGUITools.SetActive(spRewardItemIcon.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(goReward, false);
                NGUITools.SetActive(btnLevelup.gameObject, false);
                NGUITools.SetActive(spRewardItemIcon.gameObject, false);
            }

            if(expAnim != null)
                Helper.StopInit(expAnim);

            // The flag is consumed here and reset, so only the next OnInit after a level-up keeps
            // the pawn's animation.
            InitUI(mNoChangeCharaAnim);
            mNoChangeCharaAnim = false;

            // Loads the 3D model asynchronously; the progress indicator shows until Load finishes.
            StartCoroutine(Load());
        }
        #endregion

        /// <summary>
        /// Returns whether the user has a pending level-up. When one exists it sets
        /// bSendUserLevelUp and stops the card level-up effects and the exp particle, so the user
        /// level-up flow can take over.
        /// </summary>
        private bool CheckUserLevelUp()
        {
            bool bLvUp = MonoSingleton<GameMgr>.Instance.MyInfo.IsUserLevelUp();
            if (bLvUp)
            {
                bSendUserLevelUp = true;
                MonoSingleton<EffectMgr>.Instance.ReturnAllObjsToPool("FX_Card_Level_UP_Circle", 0f);
                MonoSingleton<EffectMgr>.Instance.ReturnAllObjsToPool("FX_Level_No", 0f);
                MonoSingleton<LobbyScene>.Instance.StopExpParticle();
            }

            return bLvUp;
        }

        /// <summary>
        /// Loads and places the pawn or the two dice for itemData. While it runs, mIsLoading blocks
        /// browsing and closing and the progress indicator is shown.
        /// </summary>
        IEnumerator Load()
        {
            mIsLoading = true;
            MonoSingleton<UIMgr>.Instance.ShowProgess(true);
            Vector3 pos;

            switch (itemData.type)
            {
                case GoodsType.Character:
                    // An existing pawn is kept as is; after Finish has destroyed it, a new one is
                    // loaded.
                    if ( pawn == null )
                    {
                        yield return StartCoroutine(LoadPawn(itemData.ID, 0));

                        // Converts the foothold sprite's screen position into a world point for
                        // CardInfoCamera, so the pawn stands on the foothold; it is then turned to
                        // face the camera.
                        pos = Helper.Get3DPosFromNGUIObj(MonoSingleton<LobbyScene>.Instance.CardInfoCamera, spFootholdBG.transform.position);
                        pawn.transform.position = pos;
                        pawn.transform.rotation = Quaternion.Euler(new Vector3(15f, 180f, 0f));
                        pawn.transform.localScale = Vector3.one;
                        pawn.Active(true, true);
                    }

                    break;
                case GoodsType.Dice:
                    {
                        // Each slot is loaded only while empty. Both slots use the same dice ID.
                        if ( dices[0] == null )
                            yield return StartCoroutine(LoadDice(dices, itemData.ID, 0));

                        if ( dices[1] == null )
                            yield return StartCoroutine(LoadDice(dices, itemData.ID, 1));

                        pos = Helper.Get3DPosFromNGUIObj(MonoSingleton<LobbyScene>.Instance.CardInfoCamera, goDicesPos.transform.position);

                        // The two holders sit at small fixed offsets from goDicesPos with fixed
                        // rotations, which give the idle pose.
                        if (dicesAnimDummy[0] == null)
                        {
                            dicesAnimDummy[0] = new GameObject("DiceAnimDummy_1");
                            dicesAnimDummy[0].transform.position = new Vector3(pos.x - 0.15f, pos.y - 0.272f, pos.z + 0.47f);
                            dicesAnimDummy[0].transform.rotation = Quaternion.Euler(new Vector3(-49.36584f, -96.97836f, -170.6237f));
                            dicesAnimDummy[0].transform.localScale = Vector3.one;
                        }

                        if (dicesAnimDummy[1] == null)
                        {
                            dicesAnimDummy[1] = new GameObject("DiceAnimDummy_2");
                            dicesAnimDummy[1].transform.position = new Vector3(pos.x + 0.15f, pos.y, pos.z);
                            dicesAnimDummy[1].transform.rotation = Quaternion.Euler(new Vector3(40.55405f, -129.9364f, 130.2702f));
                            dicesAnimDummy[1].transform.localScale = Vector3.one;
                        }

                        // Parenting first and then calling Helper.InitialTransform makes each die
                        // take the holder's pose.
                        dices[0].transform.parent = dicesAnimDummy[0].transform;
                        Helper.InitialTransform(dices[0].gameObject);

                        dices[1].transform.parent = dicesAnimDummy[1].transform;
                        Helper.InitialTransform(dices[1].gameObject);

                        dices[0].Active(true);
                        dices[0].GetComponent<Animation>().Play("DiceIdle");
                        dices[1].Active(true);
                        dices[1].GetComponent<Animation>().Play("DiceIdle");
                    }
                    break;
            }

            mIsLoading = false;
            MonoSingleton<UIMgr>.Instance.ShowProgess(false);
        }

        /// <summary>
        /// Instantiates the table model for id into targetDices[slot]. Its InitialPos is the lobby
        /// dice position, and it starts parked at 1000 on each axis, out of view until the caller
        /// places it. With no table row the slot keeps its previous value.
        /// </summary>
        IEnumerator LoadDice(Dice[] targetDices, int id, int slot)
        {
            DiceTable.Base.Param diceData = MonoSingleton<GameMgr>.Instance.GameTableData.DiceData.FindBase(id);
            if (diceData != null)
            {
                Dice dice = MonoSingleton<ResourceMgr>.Instance.Instantiate<Dice>(diceData.Model, true);
                targetDices[slot] = dice;

                dice.InitialPos = MonoSingleton<LobbyScene>.Instance.dicePos.transform.position;
                Helper.InitialTransform(targetDices[slot].gameObject, Vector3.one * 1000, Quaternion.identity, Vector3.one);
            }
            yield break;
        }

        /// <summary>
        /// Creates the pawn from the character table, parks it at 1000 on each axis and sets up its
        /// animation events. The slot argument is unused.
        /// </summary>
        IEnumerator LoadPawn(int id, int slot)
        {
            CharacterTable.Base.Param charaData = MonoSingleton<GameMgr>.Instance.GameTableData.CharData.FindBase(id);
            if (charaData != null)
            {
                pawn = MonoSingleton<ResourceMgr>.Instance.Instantiate<Pawn>(charaData.Model, true);
                Helper.InitialTransform(pawn.gameObject, Vector3.one * 1000, Quaternion.identity, Vector3.one);
                pawn.SetupAniEvent(charaData);
            }

            yield break;
        }
        
        /// <summary>
        /// Shows the card as information only: it hides the reward and level-up controls and, for
        /// owned cards, shows the amount gauge.
        /// </summary>
        private void SetUIInfomationOnly()
        {
            NGUITools.SetActive(goReward, false);
            lbRewardCount.text = string.Empty;
            lbRewardName.text = string.Empty;

            NGUITools.SetActive(spRewardItemIcon.gameObject, false);
            NGUITools.SetActive(btnLevelup.gameObject, false);

            // In read-only mode the level badge is hidden as well.
            if (!bActiveLevelup)
                spLevelBG.gameObject.SetActive(false);

            if (itemData.state == UICardItemData.eState.Holding ||
                itemData.state == UICardItemData.eState.Use)
            {
                NGUITools.SetActive(sliderAmount.gameObject, true);

                // Example: holdAmount 3 with maxAmount 10 gives a 0.3 yellow bar and "3 / 10"; 10
                // of 10 gives a full green bar.
                if (itemData.maxAmount > 0)
                {
                    sliderAmount.value = (float)itemData.holdAmount / itemData.maxAmount;

                    if (sliderAmount.value == 1f)
                        ((UISprite)sliderAmount.foregroundWidget).spriteName = "gauge_glass_bar_green";
                    else
                        ((UISprite)sliderAmount.foregroundWidget).spriteName = "gauge_glass_bar_yellow";
                    lbSlider.text = Helper.Bold(string.Format("{0} / {1}", itemData.holdAmount, itemData.maxAmount));
                    lbSlider.color = Color.white;
                }
                else
                {
                    // With no maximum the bar is full and red, and the label shows "-" when
                    // nothing is held, otherwise the count, in grey.
                    sliderAmount.value = 1f;
                    ((UISprite)sliderAmount.foregroundWidget).spriteName = "gauge_glass_bar_red";

                    if (itemData.holdAmount <= 0)
                        lbSlider.text = "-";
                    else
                        lbSlider.text = Helper.Bold(string.Format("{0}", itemData.holdAmount));
                    lbSlider.color = new Color(200f / 255f, 200f / 255f, 200f / 255f);
                }
            }
        }

        /// <summary>
        /// Fills a status row for each non-zero stat of the character at its level. Unowned
        /// characters use level 1. When the card can be upgraded, each row also gets the next
        /// level's value.
        /// </summary>
        private void SetCharaStatus( CharacterTable.Base.Param charaInfo )
        {
            int level;
            // MaxStatusValue from the config is the scale passed to every row.
            ConfigTable.Status.Param maxStatusRef = MonoSingleton<GameMgr>.Instance.GameTableData.Config.FindStatus("MaxStatusValue");
            if( MonoSingleton<GameMgr>.Instance.MyInfo.ContainCharacter( charaInfo.Index ) )
            {
                UserInfo.sCharacterInfo pawnInfo = MonoSingleton<GameMgr>.Instance.MyInfo.listPawnInfo.Find(delegate(UserInfo.sCharacterInfo x) { return x.ID == charaInfo.Index; });
                level = pawnInfo.level;
            }
            else
            {
                level = 1;
            }
            
            int maxStatusValue = (int)maxStatusRef.Value;
            
            sTeamStatus curStatus = new sTeamStatus();
            curStatus.CalStatus(charaInfo, level);

            sTeamStatus maxLevelStatus = new sTeamStatus();
            // Without the Upgradable flag, maxLevelStatus stays a freshly constructed sTeamStatus.
            if ((itemData.upgradable & UICardItemData.eUpgradeState.Upgradable) != 0)
                maxLevelStatus.CalStatus(charaInfo, level + 1);

            string baseKey = "name_status_";

            // Every row is enabled first, and those not filled are disabled after the stats are
            // written.
            for (int i = 0; i < lUIStatus.Length; ++i)
            {
                NGUITools.SetActive(lUIStatus[i].gameObject, true);
            }

            int showStatusCount = 0;

            if (curStatus.AutoCharging > 0)
            {
                // The array index takes showStatusCount before the increment, and the argument is
                // evaluated after it, so showStatusCount-1 equals the row's own index.
                lUIStatus[showStatusCount++].SetStaturs(showStatusCount-1, NJGLocalization.Get(baseKey + "autocharging"), curStatus.AutoCharging, maxStatusValue, maxLevelStatus.AutoCharging);
            }
            if (curStatus.DiceGaugeSpeedReduction > 0)
            {
                lUIStatus[showStatusCount++].SetStaturs(showStatusCount - 1, NJGLocalization.Get(baseKey + "dicegaugespeedreduction"), curStatus.DiceGaugeSpeedReduction, maxStatusValue, maxLevelStatus.DiceGaugeSpeedReduction);
            }
            if (curStatus.DiceControl > 0)
            {
                lUIStatus[showStatusCount++].SetStaturs(showStatusCount - 1, NJGLocalization.Get(baseKey + "dicecontrol"), curStatus.DiceControl, maxStatusValue, maxLevelStatus.DiceControl);
            }
            if (curStatus.DoubleChanceIncrease > 0)
            {
                lUIStatus[showStatusCount++].SetStaturs(showStatusCount - 1, NJGLocalization.Get(baseKey + "doublechanceincrease"), curStatus.DoubleChanceIncrease, maxStatusValue, maxLevelStatus.DoubleChanceIncrease);
            }
            if (curStatus.GoldGetIncrease > 0)
            {
                lUIStatus[showStatusCount++].SetStaturs(showStatusCount - 1, NJGLocalization.Get(baseKey + "goldgetincrease"), curStatus.GoldGetIncrease, maxStatusValue, maxLevelStatus.GoldGetIncrease);
            }
            if (curStatus.ManaChargeIncrease > 0)
            {
                lUIStatus[showStatusCount++].SetStaturs(showStatusCount - 1, NJGLocalization.Get(baseKey + "manachargeincrease"), curStatus.ManaChargeIncrease, maxStatusValue, maxLevelStatus.ManaChargeIncrease);
            }

            // The mana charge always shows in its own label instead of as a status row.
            lbChargeMana.text = curStatus.CharacterManaCharge.ToString();
            Helper.ToBold(lbChargeMana);

            // Hides the leftover rows. Example: with 2 non-zero stats, rows 2 to 18 are hidden.
            for (int i = showStatusCount; i < lUIStatus.Length; ++i)
            {
                NGUITools.SetActive(lUIStatus[i].gameObject, false);
            }

            gridStatus.Reposition();
        }

        /// <summary>
        /// Same scheme as SetCharaStatus for a dice card, with level from the owned-dice entry or
        /// 1, and a longer list of up to 19 stats, which fills the whole pool.
        /// </summary>
        private void SetDiceStatus(DiceTable.Base.Param diceInfo)
        {
            int level;
            ConfigTable.Status.Param maxStatusRef = MonoSingleton<GameMgr>.Instance.GameTableData.Config.FindStatus("MaxStatusValue");
            
            UserInfo.sDiceInfo userDiceInfo = MonoSingleton<GameMgr>.Instance.MyInfo.GetDice(diceInfo.Index);
            if (userDiceInfo != null)
            {
                level = userDiceInfo.level;
            }
            else
            {
                level = 1;
            }
            
            // Truncated to int before it is passed to each row.
            int maxStatusValue = (int)maxStatusRef.Value;

            sTeamStatus curStatus = new sTeamStatus();
            curStatus.CalStatus(diceInfo, level);

            sTeamStatus maxLevelStatus = new sTeamStatus();
            if ((itemData.upgradable & UICardItemData.eUpgradeState.Upgradable) != 0)
                maxLevelStatus.CalStatus(diceInfo, level + 1);

            string baseKey = "name_status_";

            for (int i = 0; i < lUIStatus.Length; ++i)
            {
                NGUITools.SetActive(lUIStatus[i].gameObject, true);
            }

            int showStatusCount = 0;

            if (curStatus.AutoCharging > 0)
            {
                lUIStatus[showStatusCount++].SetStaturs(showStatusCount - 1, NJGLocalization.Get(baseKey + "autocharging"), curStatus.AutoCharging, maxStatusValue, maxLevelStatus.AutoCharging);
            }
            if (curStatus.DiceGaugeSpeedReduction > 0)
            {
                lUIStatus[showStatusCount++].SetStaturs(showStatusCount - 1, NJGLocalization.Get(baseKey + "dicegaugespeedreduction"), curStatus.DiceGaugeSpeedReduction, maxStatusValue, maxLevelStatus.DiceGaugeSpeedReduction);
            }
            if (curStatus.DiceControl > 0)
            {
                lUIStatus[showStatusCount++].SetStaturs(showStatusCount - 1, NJGLocalization.Get(baseKey + "dicecontrol"), curStatus.DiceControl, maxStatusValue, maxLevelStatus.DiceControl);
            }
            if (curStatus.DoubleChanceIncrease > 0)
            {
                lUIStatus[showStatusCount++].SetStaturs(showStatusCount - 1, NJGLocalization.Get(baseKey + "doublechanceincrease"), curStatus.DoubleChanceIncrease, maxStatusValue, maxLevelStatus.DoubleChanceIncrease);
            }
            if (curStatus.GoldGetIncrease > 0)
            {
                lUIStatus[showStatusCount++].SetStaturs(showStatusCount - 1, NJGLocalization.Get(baseKey + "goldgetincrease"), curStatus.GoldGetIncrease, maxStatusValue, maxLevelStatus.GoldGetIncrease);
            }
            if (curStatus.BackDoIncrease > 0)
            {
                lUIStatus[showStatusCount++].SetStaturs(showStatusCount - 1, NJGLocalization.Get(baseKey + "backdoincrease"), curStatus.BackDoIncrease, maxStatusValue, maxLevelStatus.BackDoIncrease);
            }
            if (curStatus.ChanceCardIncrease > 0)
            {
                lUIStatus[showStatusCount++].SetStaturs(showStatusCount - 1, NJGLocalization.Get(baseKey + "chancecardincrease"), curStatus.ChanceCardIncrease, maxStatusValue, maxLevelStatus.ChanceCardIncrease);
            }
            if (curStatus.MineChanceIncrease > 0)
            {
                lUIStatus[showStatusCount++].SetStaturs(showStatusCount - 1, NJGLocalization.Get(baseKey + "minechanceincrease"), curStatus.MineChanceIncrease, maxStatusValue, maxLevelStatus.MineChanceIncrease);
            }
            if (curStatus.StealthChanceIncrease > 0)
            {
                lUIStatus[showStatusCount++].SetStaturs(showStatusCount - 1, NJGLocalization.Get(baseKey + "stealthchanceincrease"), curStatus.StealthChanceIncrease, maxStatusValue, maxLevelStatus.StealthChanceIncrease);
            }
            if (curStatus.SpringChanceIncrease > 0)
            {
                lUIStatus[showStatusCount++].SetStaturs(showStatusCount - 1, NJGLocalization.Get(baseKey + "springchanceincrease"), curStatus.SpringChanceIncrease, maxStatusValue, maxLevelStatus.SpringChanceIncrease);
            }
            if (curStatus.FineChanceIncrease > 0)
            {
                lUIStatus[showStatusCount++].SetStaturs(showStatusCount - 1, NJGLocalization.Get(baseKey + "finechanceincrease"), curStatus.FineChanceIncrease, maxStatusValue, maxLevelStatus.FineChanceIncrease);
            }
            if (curStatus.OneMoreChanceIncrease > 0)
            {
                lUIStatus[showStatusCount++].SetStaturs(showStatusCount - 1, NJGLocalization.Get(baseKey + "onemorechanceincrease"), curStatus.OneMoreChanceIncrease, maxStatusValue, maxLevelStatus.OneMoreChanceIncrease);
            }
            if (curStatus.ManaChargeChanceIncrease > 0)
            {
                lUIStatus[showStatusCount++].SetStaturs(showStatusCount - 1, NJGLocalization.Get(baseKey + "manachargechanceincrease"), curStatus.ManaChargeChanceIncrease, maxStatusValue, maxLevelStatus.ManaChargeChanceIncrease);
            }
            if (curStatus.RemoveStructureChanceIncrease > 0)
            {
                lUIStatus[showStatusCount++].SetStaturs(showStatusCount - 1, NJGLocalization.Get(baseKey + "removestructurechanceincrease"), curStatus.RemoveStructureChanceIncrease, maxStatusValue, maxLevelStatus.RemoveStructureChanceIncrease);
            }
            if (curStatus.EvadeChanceIncrease > 0)
            {
                lUIStatus[showStatusCount++].SetStaturs(showStatusCount - 1, NJGLocalization.Get(baseKey + "evadechanceincrease"), curStatus.EvadeChanceIncrease, maxStatusValue, maxLevelStatus.EvadeChanceIncrease);
            }
            if (curStatus.HandOfGodChanceIncrease > 0)
            {
                lUIStatus[showStatusCount++].SetStaturs(showStatusCount - 1, NJGLocalization.Get(baseKey + "handofgodchanceincrease"), curStatus.HandOfGodChanceIncrease, maxStatusValue, maxLevelStatus.HandOfGodChanceIncrease);
            }
            if (curStatus.BigWinChanceIncrease > 0)
            {
                lUIStatus[showStatusCount++].SetStaturs(showStatusCount - 1, NJGLocalization.Get(baseKey + "bigwinchanceincrease"), curStatus.BigWinChanceIncrease, maxStatusValue, maxLevelStatus.BigWinChanceIncrease);
            }
            if (curStatus.CooltimeResetChanceIncrease > 0)
            {
                lUIStatus[showStatusCount++].SetStaturs(showStatusCount - 1, NJGLocalization.Get(baseKey + "cooltimeresetchanceincrease"), curStatus.CooltimeResetChanceIncrease, maxStatusValue, maxLevelStatus.CooltimeResetChanceIncrease);
            }
            if (curStatus.ManaChargeIncrease > 0)
            {
                lUIStatus[showStatusCount++].SetStaturs(showStatusCount - 1, NJGLocalization.Get(baseKey + "manachargeincrease"), curStatus.ManaChargeIncrease, maxStatusValue, maxLevelStatus.ManaChargeIncrease);
            }

            for (int i = showStatusCount; i < lUIStatus.Length; ++i)
            {
                NGUITools.SetActive(lUIStatus[i].gameObject, false);
            }

            gridStatus.Reposition();
        }

        /// <summary>
        /// Sends a level-up request for the shown card after checking the animation state, itemData
        /// and gold. The reply arrives through the OnCharacterLvUp or OnDiceLvUp event.
        /// </summary>
        public void OnLevelUp()
        {
            if (bAnimPlaying)
                return;

            if (itemData == null)
                return;

            if (itemData.IsLackGold())
            {
                // Lacking gold shows a popup, and no request is sent.
                MonoSingleton<UIMgr>.Instance.ShowPopupMessage(NJGLocalization.Get("ui_shop_lack_gold"));
                return;
            }

            // Cancels pending Invoke calls from an earlier level-up before checking for a user
            // level-up.
            CancelInvoke();
            bool bLvUp = CheckUserLevelUp();
            if (bLvUp)
                return;

            switch (itemData.type)
            {
                case GoodsType.Character:
                    // In standAlone mode no request is sent and the buttons stay visible.
                    if (!MonoSingleton<AppMgr>.Instance.ConfigData.standAlone)
                    {
                        // Hiding the button and reward right away keeps a second request from
                        // going out before the reply.
                        NGUITools.SetActive(btnLevelup.gameObject, false);
                        NGUITools.SetActive(goReward, false);
                        MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqCharacterLvUp(itemData.ID, itemData.level);
                    }
                    break;

                case GoodsType.Dice:
                    if (!MonoSingleton<AppMgr>.Instance.ConfigData.standAlone)
                    {
                        NGUITools.SetActive(btnLevelup.gameObject, false);
                        NGUITools.SetActive(goReward, false);
                        MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqDiceLvUp(itemData.ID, itemData.level);
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles the dice level-up reply. UpdateLevelUp runs after one second, and meanwhile
        /// bAnimPlaying makes prev, next and close skip to the end.
        /// </summary>
        public void ResDiceLvUp()
        {
            CancelInvoke();
            Invoke("UpdateLevelUp", 1f);

            bAnimPlaying = true;
            bPlayPaticle = false;

            // The effect plays at the midpoint between the two displayed dice.
            Vector3 pos = (dices[0].transform.position + dices[1].transform.position) / 2;
            MonoSingleton<EffectMgr>.Instance.Play("FX_Card_Level_UP_Circle", pos, false, false);

            playSound = MonoSingleton<SoundManager>.Instance.PlayOnce("ui_cardlevelup");
        }

        /// <summary>
        /// Handles the character level-up reply the same way, with the select animation and the
        /// effect at the pawn, 0.7 units up.
        /// </summary>
        public void ResCharacterLvUp()
        {
            CancelInvoke();
            Invoke("UpdateLevelUp", 1f);

            bAnimPlaying = true;
            bPlayPaticle = false;

            if (pawn != null)
            {
                pawn.Active(true, true);
                pawn.PlayLobbySelectAnim();
            }
            if (pawn != null)
                MonoSingleton<EffectMgr>.Instance.Play("FX_Card_Level_UP_Circle", pawn.transform.position + Vector3.up * 0.7f, false, false);

            playSound = MonoSingleton<SoundManager>.Instance.PlayOnce("ui_cardlevelup");
        }

        /// <summary>
        /// Finishes a card level-up: it refreshes the card, rolls the user labels, plays the status
        /// rows and the exp particle, and checks for a user level-up a second later.
        /// </summary>
        private void UpdateLevelUp()
        {
            if (!bAnimPlaying)
                return;

            // Skips the refresh if the dialog is already hidden.
            if (!gameObject.activeSelf)
                return;

            // The order matters: OnInit runs while bAnimPlaying is still true, so its InitUI skips
            // the button setup; InitUI(true) then runs it without changing the pawn's animation.
            mNoChangeCharaAnim = true;
            OnInit();

            bAnimPlaying = false;
            
            InitUI(true);
            UpdateUserInfo(true);

            // Only the rows that SetCharaStatus or SetDiceStatus left active play their effect.
            for( int i = 0; i < lUIStatus.Length; ++i )
            {
                if (!lUIStatus[i].gameObject.activeSelf)
                    continue;

                lUIStatus[i].Play();
            }

            PlayExpPaticle();
            // Invoked by name with a one-second delay, which gives the particle time before the
            // user level-up flow can take over.
            Invoke("CheckUserLevelUp", 1f);
        }

        /// <summary>
        /// Starts the exp particle between the level-up button and the user level label, both
        /// converted through Camera.main, with callbacks for its start and end, and attaches the
        /// level effect to the badge.
        /// </summary>
        private void PlayExpPaticle()
        {
            bPlayPaticle = true;

            Vector3 levelTargetPos = Helper.Get3DPosFromNGUIObj(Camera.main, lbUserLevel.gameObject);
            Vector3 cardTargetPos = Helper.Get3DPosFromNGUIObj(Camera.main, btnLevelup.gameObject);

            MonoSingleton<LobbyScene>.Instance.PlayExpParticle(levelTargetPos, cardTargetPos, PlayExpGetAnim, StopExpGetAnim);
            MonoSingleton<EffectMgr>.Instance.AttachPlay("FX_Level_No", spLevelBG.transform, Vector3.zero, false);
        }

        /// <summary>
        /// Called by the particle; it plays expAnim only if it is not already playing.
        /// </summary>
        public void PlayExpGetAnim() // EventCallBack
        {
            if (expAnim == null)
                return;

            if (expAnim.isPlaying)
                return;

            expAnim.Play();
        }

        /// <summary>
        /// Called when the particle finishes; it resets expAnim and, during the
        /// SecondPlayTutorial_End tutorial step, advances the tutorial.
        /// </summary>
        public void StopExpGetAnim() // EventCallBack
        {
            if (expAnim != null)
                Helper.StopInit(expAnim);

            if (MonoSingleton<GameMgr>.Instance.MainTutorial == GameMgr.eMainTutorial.SecondPlayTutorial_End)
            {
                EndLevelUp();
            }
        }

        //==============================================================
        #region UI Btn
        // Signal from NGUI, event notification
        public override void OnBtnClose()
        {
            // Close is refused while changing cards or loading; during a level-up animation it
            // skips the animation; and it waits while a user level-up is pending.
            if (mIsChangeShow || mIsLoading)
                return;

            if (bAnimPlaying)
            {
                SkipAnim();
                return;
            }

            if (bSendUserLevelUp)
                return;

            base.OnBtnClose();
        }

        /// <summary>
        /// Runs after the hide finishes. It stops coroutines, tears down the card and pending
        /// Invoke calls, turns off both 3D cameras, then pops this UI.
        /// </summary>
        public override void OnFinishedPopupHide()
        {
            base.OnFinishedPopupHide();

            StopAllCoroutines();
            Finish();
            CancelInvoke();

            MonoSingleton<LobbyScene>.Instance.CardInfoCamera.gameObject.SetActive(false);
            MonoSingleton<LobbyScene>.Instance.DiceCamera.gameObject.SetActive(false);

            MonoSingleton<UIMgr>.Instance.PopUI();


        }

        /// <summary>
        /// Same teardown as a finished hide, but without CancelInvoke or PopUI.
        /// </summary>
        public override void OnDisableUI()
        {
            base.OnDisableUI();

            StopAllCoroutines();
            Finish();

            MonoSingleton<LobbyScene>.Instance.CardInfoCamera.gameObject.SetActive(false);
            MonoSingleton<LobbyScene>.Instance.DiceCamera.gameObject.SetActive(false);
        }

        /// <summary>
        /// Releases everything tied to the current card and resets the flags, so the dialog can
        /// show a new card or close. itemData becomes null, which makes InitUI and OnBtnPrev return
        /// early until OnInit runs.
        /// </summary>
        private void Finish()
        {
            if (playSound != null)
            {
                playSound.Stop();
                playSound = null;
            }

            if(expAnim != null)
                Helper.StopInit(expAnim);

            for (int i = 0; i < disableGameObjects.Length; ++i)
                disableGameObjects[i].SetActive(false);

            ReleaseObject();

            itemData = null;

            // Returns the four moved widgets to this dialog's panel before the card effects are
            // pooled.
            ResetFrontUI();
            MonoSingleton<EffectMgr>.Instance.ReturnAllObjsToPool("FX_Card_Level_UP_Circle", 0f);
            MonoSingleton<EffectMgr>.Instance.ReturnAllObjsToPool("FX_Level_No", 0f);
            MonoSingleton<LobbyScene>.Instance.StopExpParticle();

            goPreviewObjs.SetActive(false);
            goAbilitiesObjs.SetActive(true);

            // Clears the loading flag and indicator here because StopAllCoroutines may have cut
            // Load off before it cleared them.
            mIsLoading = false;
            MonoSingleton<UIMgr>.Instance.ShowProgess(false);

            bAnimPlaying = false;


        }

        /// <summary>
        /// Hands the level badge, card name, level-up button and amount gauge to UIFrontRoot's
        /// panel through Helper.ChangePanel.
        /// </summary>
        private void MoveFrontUI()
        {
            Helper.ChangePanel(MonoSingleton<UIMgr>.Instance.UIFrontRoot.GetComponent<UIPanel>(), spLevelBG.gameObject);
            Helper.ChangePanel(MonoSingleton<UIMgr>.Instance.UIFrontRoot.GetComponent<UIPanel>(), lbCardName.gameObject);
            Helper.ChangePanel(MonoSingleton<UIMgr>.Instance.UIFrontRoot.GetComponent<UIPanel>(), btnLevelup.gameObject);
            Helper.ChangePanel(MonoSingleton<UIMgr>.Instance.UIFrontRoot.GetComponent<UIPanel>(), sliderAmount.gameObject);
        }

        /// <summary>
        /// Moves the same four widgets back to the UIPanel on this dialog's own object.
        /// </summary>
        private void ResetFrontUI()
        {
            Helper.ChangePanel(gameObject.GetComponent<UIPanel>(), spLevelBG.gameObject);
            Helper.ChangePanel(gameObject.GetComponent<UIPanel>(), lbCardName.gameObject);
            Helper.ChangePanel(gameObject.GetComponent<UIPanel>(), btnLevelup.gameObject);
            Helper.ChangePanel(gameObject.GetComponent<UIPanel>(), sliderAmount.gameObject);
        }

        /// <summary>
        /// Destroys the pawn and both displayed dice, and also the preview dice. The dice slots are
        /// nulled; the pawn field is not changed here.
        /// </summary>
        private void ReleaseObject()
        {
            if (pawn != null)
                GameObject.Destroy(pawn.gameObject);

            for (int i = 0; i < dices.Length; ++i)
            {
                if (dices[i] == null)
                    continue;

                Destroy(dices[i].gameObject);
                dices[i] = null;
            }
            ReleasePreViewDice();
        }

        /// <summary>
        /// Destroys the preview dice and nulls their slots, so Update stops looping the roll.
        /// </summary>
        private void ReleasePreViewDice()
        {
            for (int i = 0; i < previewDices.Length; ++i)
            {
                if (previewDices[i] == null)
                    continue;

                Destroy(previewDices[i].gameObject);
                previewDices[i] = null;
            }
        }

        /// <summary>
        /// Switches to preview mode, turns on DiceCamera and starts the preview roll.
        /// </summary>
        public void OnBtnDicePreView()
        {
            goPreviewObjs.SetActive(true);
            goAbilitiesObjs.SetActive(false);
            MonoSingleton<LobbyScene>.Instance.DiceCamera.gameObject.SetActive(true);

            StartCoroutine(ShowDicePreView());
        }

        /// <summary>
        /// Leaves preview mode. StopAllCoroutines also stops any other coroutine running on this
        /// dialog, such as Load.
        /// </summary>
        public void OnBtnStopDicePreView()
        {
            ReleasePreViewDice();
            goPreviewObjs.SetActive(false);
            goAbilitiesObjs.SetActive(true);
            MonoSingleton<LobbyScene>.Instance.DiceCamera.gameObject.SetActive(false);

            StopAllCoroutines();
        }

        /// <summary>
        /// Loads two preview dice of the shown dice ID, puts them on the DicePreview layer, places
        /// them and starts the first roll with no delay.
        /// </summary>
        IEnumerator ShowDicePreView()
        {
            mIsLoading = true;
            MonoSingleton<UIMgr>.Instance.ShowProgess(true);

            yield return StartCoroutine(LoadDice(previewDices, itemData.ID, 0));
            yield return StartCoroutine(LoadDice(previewDices, itemData.ID, 1));

            // Each preview die's IsFinishRoll is reset to false before the first roll.
            previewDices[0].IsFinishRoll = false;
            previewDices[1].IsFinishRoll = false;

            previewDices[0].SetLayer(LayerMask.NameToLayer("DicePreview"));
            previewDices[1].SetLayer(LayerMask.NameToLayer("DicePreview"));

            // Must run after both dice exist; it skips null slots.
            SetDiceDirection();

            // Update starts every later roll, with the one-second delays.
            StartCoroutine(ShowDices(new int[] { Random.Range(1, 5), Random.Range(1, 5) }, -1, 0f, 0f));

            mIsLoading = false;
            MonoSingleton<UIMgr>.Instance.ShowProgess(false);
        }

        /// <summary>
        /// Places the two preview dice side by side, with the roll direction pointing back along
        /// +z.
        /// </summary>
        void SetDiceDirection()
        {
            Vector3 pawnToDice = new Vector3(0f, 0f, -1f);

            for (int i = 0; i < previewDices.Length; ++i)
            {
                Dice dice = previewDices[i];
                if (dice == null)
                    continue;

                // Example: dir starts at (0, 0, -5), so dir.x is 0 and becomes -1 for die 0 and 1
                // for die 1; with y 1.19 and the offset (1.5, 0, -1.5), the dice sit at (0.5,
                // 1.19, -6.5) and (2.5, 1.19, -6.5). The z branch is not reached with this
                // direction.
                Vector3 dir = pawnToDice * 5f;
                if (dir.x == 0f)
                {
                    dir.x = -1;
                    if (i == 1)
                        dir.x = 1;
                }
                else if(dir.z == 0f)
                {
                    dir.z = -1;
                    if (i == 1)
                        dir.z = 1;
                }

                dir.y = 1.19f;

                dice.transform.position = dir + previewDiceOffsetPos;
                dice.InitialPos = dir + previewDiceOffsetPos;
                dice.Dir = -pawnToDice;
            }
        }

        /// <summary>
        /// Waits remainTime, resets and hides the dice, waits waitTime, then rolls each die toward
        /// its value. Setting DiceState to StartRoll lets Update detect the end of the roll.
        /// </summary>
        IEnumerator ShowDices(int[] dicesValue, int chanceCardId, float remainTime, float waitTime)
        {
            yield return new WaitForSeconds(remainTime);

            ResetDices();

            yield return new WaitForSeconds(waitTime);

            DiceState = Player.eState.StartRoll;
            for (int i = 0; i < previewDices.Length; ++i)
            {
                previewDices[i].InitPos(null, i, dicesValue[i]);

                // A value of -2 puts the die straight into its end state instead of rolling it.
                if (dicesValue[i] == -2)
                {
                    previewDices[i].EndDice();
                }
                else
                {
                    previewDices[i].StartRoll();
                }
            }
        }

        /// <summary>
        /// Puts each preview die back at its start position and deactivates it before the next
        /// roll.
        /// </summary>
        private void ResetDices()
        {
            for (int i = 0; i < previewDices.Length; ++i)
            {
                previewDices[i].InitPos(null, i);
                previewDices[i].Active(false);
            }
        }
        #endregion UI Btn

        /// <summary>
        /// Handles the user level-up event: it opens the level-up window, refreshes the labels
        /// without rolling, and clears bSendUserLevelUp so the dialog can close again.
        /// </summary>
        public void OnUserLvUp()
        {
            UIUserLevelUpWindow ui = MonoSingleton<UIMgr>.Instance.PushUI<UIUserLevelUpWindow>("UIUserLevelUpWindow", "Prefab/UI/Scene/Lobby/UIUserLevelUpWindow.prefab");
            ui.SetShow();
            UpdateUserInfo();
            bSendUserLevelUp = false;
        }

        /// <summary>
        /// Jumps to the end of a card level-up instead of waiting for UpdateLevelUp: it starts the
        /// particle if it has not started yet, stops the sound, rebuilds the card, and schedules
        /// the user level-up check.
        /// </summary>
        public void SkipAnim()
        {
            if( bAnimPlaying )
            {
                // Clearing bAnimPlaying before OnInit lets InitUI set up the level-up controls,
                // and makes the pending UpdateLevelUp return at once.
                UpdateUserInfo(true);
                bAnimPlaying = false;

                if (!bPlayPaticle)
                    PlayExpPaticle();

                if (playSound != null)
                    playSound.Stop();

                OnInit();
                // This second call passes false, so the labels are set with InitValue rather than
                // MoveToTime.
                UpdateUserInfo();
                Invoke("CheckUserLevelUp", 1f);
            }
        }

        /// <summary>
        /// Advances the lobby tutorial; StopExpGetAnim calls it during the SecondPlayTutorial_End
        /// step.
        /// </summary>
        public void EndLevelUp()
        {
            MonoSingleton<LobbyScene>.Instance.OnClickNextTutorialBtn();
        }

        /// <summary>
        /// Runs the same checks and request as a press of the level-up button.
        /// </summary>
        public void TutorialLevelUp()
        {
            OnLevelUp();
        }
    }
}
