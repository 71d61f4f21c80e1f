/*
 * Mailbox dialog. OnInit fills a reusable grid with a sorted copy of the player's mail, and server
 * replies arrive through the events subscribed in Start. Clicking unread mail first asks the
 * server to mark it read and opens it when OnMailRead comes back; read mail opens directly.
 * Take-all runs as a coroutine that sends read and then take requests in batches of ten. It waits
 * for each reply through the mIsResMailRead and mIsResMailTake flags and merges all rewards into
 * lGetAllItem for one reward display at the end.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;

namespace DiceClient
{
    public class UIPostMgr : UIDialog
    {
        public UIReuseScrollView scrollView;
        public UIReuseGrid grid;
        public UILabel lbEmptyPost;
        public UIButton btnGetAll;
        public UILabel lbGold;   
        public UILabel lbDia;

        public UIPanel panelSelectPost;
        public UIPostItem selectedPost;

        /// <summary>
        /// True from OnBtnGetAll until the coroutine finishes or the dialog hides. While it is set,
        /// read and take replies only raise the response flags instead of opening or closing mail.
        /// </summary>
        bool mIsGetAll = false;
        /// <summary>
        /// Rewards from every take reply of one run, merged by item ID.
        /// </summary>
        List<UserInfo.sInvenInfo> lGetAllItem = new List<UserInfo.sInvenInfo>();
        bool mIsResMailRead = false;
        bool mIsResMailTake = false;

        void Start()
        {
            Events.Subscribe(EventEnum.OnUpdateMailTable, OnUpdateMailTable);
            Events.Subscribe<long[]>(EventEnum.OnMailRead, OnMailRead);
            Events.Subscribe<long[], UserInfo.sInvenInfo[]>(EventEnum.OnMailItemTake, OnMailItemTake);
            Events.Subscribe(EventEnum.OnMailDelete, OnMailDelete);

            Events.Subscribe<sMailInfo>(EventEnum.OnClickMailItem, OnClickMailItem);
        }

        public void SetShow()
        {
            OnInit();
            OnShow();
        }

        public override void OnInit()
        {
            base.OnInit();

            // The item prefab is instantiated and the grid initialised only on the first call;
            // later calls reuse them.
            if (grid.m_ScrollViewPrefab == null)
            {
                GameObject go = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/UI/Scene/Lobby/UIItems/UIPostItem.prefab", true);
                grid.m_ScrollViewPrefab = go;
                grid.InitData(null);
            }

            scrollView.ResetPosition();

            grid.ClearItem(false);

            // Sorting a new list leaves the order of MyInfo.listMailInfo untouched; the display
            // order comes from sMailInfo.CompareTo.
            List<sMailInfo> listMail = new List<sMailInfo>(MonoSingleton<GameMgr>.Instance.MyInfo.listMailInfo);
            listMail.Sort((sMailInfo x, sMailInfo y) =>
                {
                    return x.CompareTo(y);
                });
            for (int i = 0; i < listMail.Count; i++)
            {
                var data = new UIPostItemData(listMail[i], null);
                grid.AddItem(data, false);
            }
            grid.UpdateAllCellData();


            // The empty label and the get-all button follow the player's mail count, so an empty
            // mailbox hides get-all.
            if (MonoSingleton<GameMgr>.Instance.MyInfo.listMailInfo.Count == 0)
            {
                lbEmptyPost.gameObject.SetActive(true);
                btnGetAll.gameObject.SetActive(false);
            }
            else
            {
                lbEmptyPost.gameObject.SetActive(false);
                btnGetAll.gameObject.SetActive(true);
            }

            scrollView.gameObject.SetActive(true);
            panelSelectPost.gameObject.SetActive(false);
        }

        public override void SetImmedUserInfo()
        {

        }

        public override void OnBtnClose()
        {
            base.OnBtnClose();
        }

        public override void OnFinishedPopupHide()
        {
            base.OnFinishedPopupHide();

            // A take-all that the close cut short ends with it, so the next opening can take all.
            mIsGetAll = false;
            MonoSingleton<UIMgr>.Instance.PopUI();
        }

        void OnUpdateMailTable()
        {
            grid.UpdateAllCellData();
        }

        void OnMailRead(long[] idx)
        {
            UIPostItemData dataPostItem = null;
            for (int i = 0; i < idx.Length; i++)
            {
                // Takes the grid entry for the first listed index that matches; with no match,
                // dataPostItem stays null.
                dataPostItem = (UIPostItemData)grid.DataList.Find(delegate(IReuseCellData x) { return ((UIPostItemData)x).mMailInfo.idx == idx[i]; });
                if (dataPostItem != null)
                    break;
            }
            
            // During take-all the reply only releases the coroutine's wait; otherwise the matched
            // mail is opened.
            if (mIsGetAll)
            {
                mIsResMailRead = true;
            }
            else
            {
                if (dataPostItem == null)
                    return;

                ShowSelectedPost(dataPostItem.mMailInfo);
            }
        }

        void OnMailItemTake(long[] idx, UserInfo.sInvenInfo[] items)
        {
            if (mIsGetAll)
            {
                mIsResMailTake = true;

                for (int i = 0; i < items.Length; i++)
                {
                    // Merges by item ID, so replies of 100 and then 50 of the same ID leave one
                    // entry of 150.
                    UserInfo.sInvenInfo findItem = lGetAllItem.Find(delegate(UserInfo.sInvenInfo x) { return x.ID == items[i].ID; });
                    if (findItem != null)
                    {
                        findItem.cnt += items[i].cnt;
                    }
                    else
                    {
                        lGetAllItem.Add(new UserInfo.sInvenInfo(items[i].ID, items[i].cnt));
                    }
                }
            }
            else
            {
                // A single take closes the opened mail, which rebuilds the list, and shows the
                // received items at once.
                HideSelectedPost();

                MonoSingleton<LobbyScene>.Instance.OnTimeBoxOpen(-1, items);
            }
        }

        void OnMailDelete()
        {
            HideSelectedPost();
        }

        void OnClickMailItem(sMailInfo mail)
        {
            if ((mail.state & sMailInfo.READ) == 0)
            {
                // The request uses the same ten-slot array as the take-all batches, with the
                // unused slots left at 0.
                long[] idxs = new long[10];
                idxs[0] = mail.idx;
                MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqMailRead(idxs);
            }
            else
            {
                ShowSelectedPost(mail);
            }
        }

        public void ShowSelectedPost(sMailInfo mail)
        {
            scrollView.gameObject.SetActive(false);
            btnGetAll.gameObject.SetActive(false);

            panelSelectPost.gameObject.SetActive(true);
            UIPostItemData data = new UIPostItemData(mail, null);
            data.bSelect = true;
            selectedPost.UpdateData(data);
        }

        public void HideSelectedPost()
        {
            scrollView.gameObject.SetActive(true);
            btnGetAll.gameObject.SetActive(true);

            panelSelectPost.gameObject.SetActive(false);

            // OnInit rebuilds the list and resets the get-all button from the mail count,
            // overriding the activation set just above.
            OnInit();
        }

        public void OnBtnGetAll()
        {
            // The merged reward list is emptied before each get-all run; a run still waiting keeps it.
            if (mIsGetAll)
                return;
            mIsGetAll = true;
            lGetAllItem.Clear();
            StartCoroutine(IEGetAllPost());
        }

        IEnumerator IEGetAllPost()
        {
            // Both lists are taken from the grid before any request is sent, so the take batches
            // use the mail as it stood at the start.
            List<IReuseCellData> lReadablePost = grid.DataList.FindAll(delegate (IReuseCellData x) { return ((UIPostItemData)x).mMailInfo.IsReadable() == true; });
            List<IReuseCellData> lTakablePost = grid.DataList.FindAll(delegate (IReuseCellData x) { return ((UIPostItemData)x).mMailInfo.isTakableItem() == true; });

            // Rounds up to batches of ten. For example, 23 readable mails give (23+9)/10 = 3
            // batches, and the last holds 3 indices and 7 zeros. With no readable mail there is no
            // read request.
            int readableBundleCnt = (lReadablePost.Count + 9) / 10;

            List<List<long>> llReadablePost = new List<List<long>>();
            for (int i = 0; i < readableBundleCnt; i++)
                llReadablePost.Add(new List<long>());

            int postIdx = 0;
            for (int cnt = 0; cnt < readableBundleCnt; cnt++)
            {
                for (int dataCnt = 0; dataCnt < 10; dataCnt++)
                {
                    if (postIdx < lReadablePost.Count)
                    {
                        llReadablePost[cnt].Add(((UIPostItemData)lReadablePost[postIdx++]).mMailInfo.idx);
                    }
                    else
                    {
                        llReadablePost[cnt].Add(0);
                  
                    }
                }
            }

            for (int i = 0; i < readableBundleCnt; i++)
            {
                MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqMailRead(llReadablePost[i].ToArray());
                // One request at a time: the next batch is sent only after OnMailRead sets the
                // flag, which is then cleared for the next wait.
                while (!mIsResMailRead)
                    yield return null;
                mIsResMailRead = false;
            }




            // The same ten-per-batch rounding and zero padding applies to takable mail.
            int takableBundleCnt = (lTakablePost.Count + 9) / 10;

            List<List<long>> llTakablePost = new List<List<long>>();
            for (int i = 0; i < takableBundleCnt; i++)
                llTakablePost.Add(new List<long>());

            postIdx = 0;
            for (int cnt = 0; cnt < takableBundleCnt; cnt++)
            {
                for (int dataCnt = 0; dataCnt < 10; dataCnt++)
                {
                    if (postIdx < lTakablePost.Count)
                    {
                        llTakablePost[cnt].Add(((UIPostItemData)lTakablePost[postIdx++]).mMailInfo.idx);
                    }
                    else
                    {
                        llTakablePost[cnt].Add(0);

                    }
                }
            }

            for (int i = 0; i < takableBundleCnt; i++)
            {
                MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqMailItemTake(llTakablePost[i].ToArray());
                while (!mIsResMailTake)
                    yield return null;
                mIsResMailTake = false;
            }

            // Cleared before OnInit so that the rebuilt list and later replies get normal
            // handling; the merged rewards are shown only if any arrived.
            mIsGetAll = false;

            OnInit();

            if (lGetAllItem.Count > 0)
            {
                MonoSingleton<LobbyScene>.Instance.OnTimeBoxOpen(-1, lGetAllItem.ToArray());
            }
        }
    }
}
