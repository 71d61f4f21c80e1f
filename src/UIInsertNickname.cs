/*
 * Nickname dialog that shows server-recommended names as a short stack, lets the player pick one
 * and register it, or falls back to the typed-name popup. SetShow resets the state, and its first
 * OnInit requests names for the app language. Each OnUserNameRecommand appends names and calls
 * OnRefresh. OnRefresh moves the next name onto an item taken from the pool, drops the oldest once
 * three are shown, re-lays the stack through OnInit and selects the new item. The OnUserNameSet
 * reply, or the popup's close event, closes the dialog through OnBtnClose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DiceClient;
using DG.Tweening;

namespace DiceClient
{
    public class UIInsertNickname : UIDialog
    {
        public UIButton btnOK;
        public UIButton btnRefresh;
        public UISprite refreshIcon;
        public UIButton btnInsertNameCancel;

        public UINickNameItem[] lNickNameItem;
        /// <summary>
        /// Pool of items not currently shown. Refresh takes items from its front, and dropped items
        /// go back to its end.
        /// </summary>
        private List<UINickNameItem> lRemainNickNameItem = new List<UINickNameItem>();
        /// <summary>
        /// Every name received so far. curRecommendStringIndex points at the last one shown, or -1
        /// before any.
        /// </summary>
        List<string> lRecommendStr = new List<string>();
        /// <summary>
        /// These two queues always change together with the oldest at the front, so entry i of one
        /// belongs with entry i of the other.
        /// </summary>
        private Queue<UINickNameItem> queShowNickNameItem = new Queue<UINickNameItem>();
        private Queue<string> queShowNickName = new Queue<string>();
        float strength = 10;

        private float gapY = 126;
        public UIGrid grid;
        private UINickNameItem curItem;

        public GameObject goNickNameWnd;
        public UIInsertNickNamePopup uiInsertNickNamePopup;

        private bool mTutorial;

        int curRecommendStringIndex;

        private int maxShowNickName;
        private bool bFirst,bRefresh;

        #region DOTween Field
        private float power = 0.1f;
        private int vibrato;
        private float elasticity;
        #endregion
        private float rotCount = 2.0f;
        private float duration = 2.5f;
        private Ease rotEase = Ease.OutCirc;

        public override void OnConnectEvents()
        {
            base.OnConnectEvents();
            Events.Subscribe<string[]>(EventEnum.OnUserNameRecommand, OnUserNameRecommand);
            Events.Subscribe<ushort>(EventEnum.OnUserNameSet, ResInsetName);
            Events.Subscribe(EventEnum.OnNickNameInsertClose, OnBtnClose);
        }

        public void SetShow(bool bTutorial)
        {
            // bFirst makes the coming OnInit send the recommendation request.
            bFirst = true;
            uiInsertNickNamePopup.gameObject.SetActive(false);
            lRecommendStr.Clear();
            queShowNickName.Clear();
            queShowNickNameItem.Clear();
            mTutorial = bTutorial;
            lRemainNickNameItem.Clear();
            lRemainNickNameItem.AddRange(lNickNameItem);
            // All items start disabled and hidden, and they appear only once queued.
            for(int i=0; i< lRemainNickNameItem.Count; i++)
            {
                lRemainNickNameItem[i].SetUIDiable();
            }
            curItem = null;
            for(int i=0; i < lRemainNickNameItem.Count; i++)
            {
                lRemainNickNameItem[i].gameObject.SetActive(false);
            }

            OnInit();
            OnShow();
        }

        public override void OnInit()
        {
            base.OnInit();
            curItem = null;
            string[] str = queShowNickName.ToArray();
            UINickNameItem[] item = queShowNickNameItem.ToArray();
            // The newest item (last in the queue) sits at y 0 and each older one a gapY higher.
            // Two items are shifted up by half a gap, landing at 189 and 63, while three land at
            // 252, 126 and 0. A single item gets no spring and keeps the position OnRefresh gave
            // it.
            for (int i = 0; i < str.Length; i++)
            {
                item[i].gameObject.SetActive(true);
                item[i].Set(this, str[i]);

                if (str.Length == 2)
                {
                    SpringPosition.Begin(item[i].gameObject, new Vector3(0, (str.Length - 1 - i) * gapY + gapY/2.0f, 0), strength);
                }
                else if (str.Length != 1)
                {
                    SpringPosition.Begin(item[i].gameObject, new Vector3(0, (str.Length - 1 - i) * gapY, 0), strength);
                }
            }
            
            if(bFirst)
            {
                bFirst = false;
                // The reset to -1 makes the first refresh take lRecommendStr[0].
                curRecommendStringIndex = -1;
                ReqRecommandNickName();
            }
        }

        private void ReqRecommandNickName()
        {
            eLanguageType eLanguage;
            // All Chinese variants map to Chinese and Korean to Korean. Every other language,
            // Japanese included, maps to English.
            switch (MonoSingleton<AppMgr>.Instance.language)
            {
                case SystemLanguage.Chinese:
                    eLanguage = eLanguageType.Chinese;
                    break;
                case SystemLanguage.ChineseSimplified:
                    eLanguage = eLanguageType.Chinese;
                    break;
                case SystemLanguage.Korean:
                    eLanguage = eLanguageType.Korean;
                    break;
                case SystemLanguage.English:
                    eLanguage = eLanguageType.English;
                    break;
                case SystemLanguage.Japanese:
                    eLanguage = eLanguageType.English;
                    break;
                case SystemLanguage.ChineseTraditional:
                    eLanguage = eLanguageType.Chinese;
                    break;
                default:
                    eLanguage = eLanguageType.English;
                    break;
            }

            // The reply comes back through the OnUserNameRecommand event.
            MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserNameRecommand((sbyte)eLanguage);
        }

        public void OnBtnInsertName(string msg)
        {
            uiInsertNickNamePopup.SetShow(msg);
        }

        /// <summary>
        /// Does nothing while no name is picked: curItem is cleared on every refresh and set again
        /// only when a name is picked.
        /// </summary>
        public void OnRegister()
        {
            if (curItem == null)
                return;
            // The tutorial step is sent straight after the name request, without waiting for its
            // reply.
            MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserNameSet(curItem.nickName);

            // 2번째 튜토리얼일 경우 튜토리얼 초이스를 보낸다.
            if(MonoSingleton<GameMgr>.Instance.IsSecondGameTutorial() == true)
            {
                MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserTutorialStep((sbyte)GameMgr.eMainTutorial.InsertName);
            }
        }

        public void OnRefresh()
        {
            // The icon spins only when names are already shown, so not on the very first fill. It
            // turns twice (720 degrees added) over 2.5 seconds.
            if (queShowNickName.Count > 0)
            {
                refreshIcon.transform.DOLocalRotate(new Vector3(0, 0, 360 * rotCount), duration, RotateMode.LocalAxisAdd).SetEase(rotEase);
            }
            for (int i = 0; i < lRemainNickNameItem.Count; i++)
            {
                lRemainNickNameItem[i].SetUIDiable();
            }
            curItem = null;
            // When every received name has been used, more are requested. For example, with 5
            // names and index 4, 5 <= 5 is true. The reply appends names and calls back here.
            if(lRecommendStr.Count <= curRecommendStringIndex + 1)
            {
                ReqRecommandNickName();
            }
            else
            {
                UINickNameItem item;
                curRecommendStringIndex += 1;
                // At most three are shown. The oldest name and item leave the queues, and the item
                // springs to 3 * gapY (378) and goes back to the end of the pool.
                if (queShowNickName.Count >= 3)
                {
                    queShowNickName.Dequeue();
                    item = queShowNickNameItem.Dequeue();
                    lRemainNickNameItem.Add(item);
                    SpringPosition.Begin(item.gameObject, new Vector3(0, gapY * 3, 0), strength);
                }
                // The pool is refilled only once three names are shown, so lNickNameItem needs at
                // least three entries or this index fails.
                item = lRemainNickNameItem[0];
                lRemainNickNameItem.RemoveAt(0);
                // Effect
                item.transform.DOPunchScale(Vector3.one * power, 0.3f, vibrato, elasticity);

                // This is the start point for the spring in OnInit. With 0 or 1 item already shown
                // the new one starts at gapY (126), otherwise at 0.
                if (queShowNickName.Count <= 1)
                {
                    item.transform.localPosition = new Vector3(0, gapY * 1, 0);
                }
                else
                {
                    item.transform.localPosition = new Vector3(0, 0, 0);
                }
                queShowNickNameItem.Enqueue(item);
                queShowNickName.Enqueue(lRecommendStr[curRecommendStringIndex]);

                // OnInit lays out the stack, and bFirst is already false, so no new request is
                // sent. The new item is then selected.
                OnInit();
                OnClickNickName(item);
            }
        }

        public void OnClickNickName(UINickNameItem item)
        {
            // Only the shown items are cleared before the new selection is marked.
            UINickNameItem[] shownItems = queShowNickNameItem.ToArray();
            for (int i = 0; i < shownItems.Length; i++)
            {
                shownItems[i].SetUIDiable();
            }
            item.SetUISelect();
            curItem = item;
        }

        public void ResInsetName(ushort errorCode)
        {
            if (errorCode == 0)
            {
                // The popup's handler also listens to this event. Here the tutorial advances at
                // SecondPlayTutorial, and non-zero codes are left to the popup's message.
                if (MonoSingleton<GameMgr>.Instance.MainTutorial == GameMgr.eMainTutorial.SecondPlayTutorial)
                {
                    MonoSingleton<LobbyScene>.Instance.OnClickNextTutorialBtn();
                }

                OnBtnClose();
            }
        }

        public override void OnFinishedPopupHide()
        {
            base.OnFinishedPopupHide();
            // Clearing everything and resetting the index makes the next SetShow start from an
            // empty list with a fresh request.
            bRefresh = false;
            bFirst = false ;
            lRecommendStr.Clear();
            queShowNickName.Clear();
            queShowNickNameItem.Clear();
            curRecommendStringIndex = -1;
            curItem = null;
            MonoSingleton<UIMgr>.Instance.PopUI();
        }

        public void OnUserNameRecommand(string[] userNames)
        {
            // An empty list opens the typed-name popup and asks no more.
            if(userNames.Length == 0)
            {
                OnBtnInsertName(NJGLocalization.Get("ui_nickname_templatename_full"));
                return;
            }
            // New names are appended after earlier ones, so the index carries on from the previous
            // batch. For example, after 3 names and then 3 more, index 2 moves on to [3].
            lRecommendStr.AddRange(userNames);              
            OnRefresh();
        }
    }
}
