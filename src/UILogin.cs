using UnityEngine;
using System.Collections;
using quicksdk;

namespace DiceClient
{
    public class UILogin : UIDialog
    {
        public static int RetryTimes = 1;
        private quicksdk.UserInfo mUserInfo = null;
        private int mChannelID = -1;
        private string mChannelVersion = string.Empty;
        private string mChannelUID = string.Empty;

        public GameObject window;
        public UIInput ipUserID;
        public GameObject goReEnterWaitPanel;

        private int nReCheckLoginTimes = 0;
        protected int mRetryTimes = 0;
        private bool KTGameCenterLogged = false;

        private void Awake()
        {
            Events.Subscribe(EventEnum.OnLoginAuth, OnLoginAuth);
            if (AppMgr.Instance.GetPublisherType() == ePublisher.QUICKSDK)
            {
                Events.Subscribe<quicksdk.UserInfo>(EventEnum.OnLoginSuccess, OnQuickSdkLoginSuccess);
            }
            else if(AppMgr.Instance.GetPublisherType() == ePublisher.GOOGLE_APPLE)
            {
                Events.Subscribe(EventEnum.OnLoginSuccess, GooglePlayLoginSuccess);
            }
        }

        private void OnDestroy()
        {
            Events.Unsubscribe(EventEnum.OnLoginAuth, OnLoginAuth);
            if (AppMgr.Instance.GetPublisherType() == ePublisher.QUICKSDK)
            {
                Events.Unsubscribe<quicksdk.UserInfo>(EventEnum.OnLoginSuccess, OnQuickSdkLoginSuccess);
            }
            else if (AppMgr.Instance.GetPublisherType() == ePublisher.GOOGLE_APPLE)
            {
                Events.Unsubscribe(EventEnum.OnLoginSuccess, GooglePlayLoginSuccess);
            }
        }

        public void DoLogin()
        {
            Debug.Log("DoLogin");

            if (MonoSingleton<AppMgr>.Instance.GetPublisherType() == ePublisher.QQ_HALL)
            {
                if (!Environment.Instance.bGetQQInfoSuccessed)
                {
                    MonoSingleton<UIMgr>.Instance.ShowProgess(true);

                    window.SetActive(false);

                    RequestQQProfile();
                }
            }
            else if (AppMgr.Instance.GetPublisherType() == ePublisher.GOOGLE_APPLE)
            {
                Social.localUser.Authenticate(success => { if (success) Events.Invoke(EventEnum.OnLoginSuccess); });
            }
            else if (AppMgr.Instance.GetPublisherType() == ePublisher.QUICKSDK)
            {
                window.SetActive(false);

                if (!MonoSingleton<GameMgr>.Instance.ReadCacheUserInfo(ref mUserInfo, ref mChannelID, ref mChannelUID))
                {
                    MonoSingleton<UIMgr>.Instance.ShowProgess(true);

                    QuickSDK.getInstance().login();
                }
                else
                {
                    OnQuickSdkLoginSuccess(mUserInfo);
                }
            }
            else
            {
                if (MonoSingleton<AppMgr>.Instance.ConfigData.standAlone)
                {
                    ipUserID.value = "LocalVersionUser";
                }
                else
                {
                    ipUserID.value = PlayerPrefs.GetString("PID", string.Empty);
                }

                window.SetActive(true);
            }
        }

        public override void OnInit()
        {
            base.OnInit();

            if (MonoSingleton<GameMgr>.Instance.ReEnterInGame)
            {
                goReEnterWaitPanel.SetActive(true);
            }
                
            else
                goReEnterWaitPanel.SetActive(false);

            window.SetActive(true);
        }

        public void OnBtnNext()
        {
            if (AppMgr.Instance.ConfigData.standAlone)
            {
                UserInfo userInfo = new UserInfo();
                userInfo.SetLoginServerInfo(123456789, "LocalVersionUser", Helper.GetSecondTime(System.DateTime.Now), -1);
                MonoSingleton<GameMgr>.Instance.SetMyInfo(userInfo);

                OnLoginAuth();
            }
            else
            {
                if (ipUserID.value == string.Empty)
                {
                    MonoSingleton<UIMgr>.Instance.ShowPopup(UIPopup.eType.OnlyOk, UIPopup.eMsgType.Notice, NJGLocalization.Get("ui_login_needid"), null, null);
                    return;
                }

                ipUserID.value = ipUserID.value.Trim();
                PlayerPrefs.SetString("PID", ipUserID.value);
                PlayerPrefs.Save();

                Request_Login_Default(ipUserID.value);
            }
        }

        public void OnBtnPrev()
        {

        }

        protected void Request_Login_QuickSDK(string username, string token, EChannel ChannelID, string productCode)
        {
            ServerProxyMgr.Instance.ConnectServer(ServerProxyMgr.eType.Login, delegate
            {
                ServerProxyMgr.Instance.LoginServerProxy.ReqLSAuth(username, token, ChannelID, productCode);
            }, null);
        }

        protected void Request_Login_QQHall(string username, string qqPID, EChannel ChannelID, bool isBlueVip, bool isBlueSuperVip, bool isBlueExpandVip, bool isBlueYearVip, short blueVipLevel)
        {
            ServerProxyMgr.Instance.ConnectServer(ServerProxyMgr.eType.Login, delegate
            {
                ServerProxyMgr.Instance.LoginServerProxy.ReqLSAuth(username, qqPID, ChannelID, isBlueVip, isBlueSuperVip, isBlueExpandVip, isBlueYearVip, blueVipLevel);
            }, null);
        }

        protected void Request_Login_Default(string username)
        {
            ServerProxyMgr.Instance.ConnectServer(ServerProxyMgr.eType.Login, delegate
            {
                ServerProxyMgr.Instance.LoginServerProxy.ReqLSAuth(username, string.Empty, EChannel.Unknown, false, false, false, false, 0);
            }, null);
        }

        public void RequestQQProfile()
        {
            string appID = "YOUR_QQ_APP_ID";
            if (string.IsNullOrEmpty(appID))
                return;

            string appKEY = "YOUR_QQ_APP_KEY";
            if (string.IsNullOrEmpty(appKEY))
                return;

            QQ.Instance.Login(appID, appKEY);

            // pid
            string pid = Environment.Instance.GetArgument("PID");
            if (!string.IsNullOrEmpty(pid))
                QQ.Instance.GetAPI().SetPID(pid);

            // profile
            QQ.Instance.GetAPI().RequestProfile();
        }

        public void Request_Login_GooglePlay()
        {
        }

        public void OnQuickSdkLoginSuccess(quicksdk.UserInfo userInfo)
        {
            mUserInfo = userInfo;
            mChannelID = QuickSDK.getInstance().channelType();
            mChannelVersion = QuickSDK.getInstance().channelVersion();
            mChannelUID = QuickSDK.getInstance().userId();

            string sKey = string.Empty;
            #if UNITY_ANDROID
            sKey = "YOUR_QUICKSDK_ANDROID_PRODUCT_CODE";
            #elif UNITY_IPHONE
            sKey = "YOUR_QUICKSDK_IOS_PRODUCT_CODE";
            #endif

            MonoSingleton<SDKStableLogic>.Instance.GetYouMengSDK().Init((EChannel)mChannelID);

            MonoSingleton<GameMgr>.Instance.CacheUserInfo(userInfo);

            Request_Login_QuickSDK(mChannelUID, mUserInfo.token, (EChannel)mChannelID, sKey);

            Debug.Log(string.Format("OnQuickSdkLoginSuccess, userInfo.uid: {0}\nuserInfo.userName: {1}\n", userInfo.uid, userInfo.userName));

        }

        public void HandleQQProfile(QQGameOpenAPI.Result result)
        {
            Environment.Instance.bGetQQInfoSuccessed = true;

            MonoSingleton<UIMgr>.Instance.ShowProgess(false);

            bool bSuccess = false;
            if (string.IsNullOrEmpty(result.Error))
            {
                IDictionary jsonData = MiniJSON.Json.Deserialize(result.Text) as IDictionary;
                if (jsonData != null)
                {
                    if (jsonData.Contains("ret"))
                    {
                        string ret = jsonData["ret"].ToString();
                        if (string.Compare(ret, "0", true) == 0)
                        {
                            // 进入游戏

                            // OpenID
                            string openID = Environment.Instance.GetArgument("ID");

                            // 手Q Pid
                            string pid = Environment.Instance.GetArgument("PID");

                            // blueVip 特殊处理
                            bool isBlueVip = (0 != string.Compare(jsonData["is_blue_vip"].ToString(), "false", true));
                            bool isBlueYearVip = (0 != string.Compare(jsonData["is_blue_year_vip"].ToString(), "false", true));
                            short blueVipLevel = short.Parse(jsonData["blue_vip_level"].ToString());
                            bool isBlueSuperVip = (0 != string.Compare(jsonData["is_super_blue_vip"].ToString(), "false", true));
                            bool isBlueExpandVip = false;

                            MonoSingleton<SDKStableLogic>.Instance.GetYouMengSDK().Init(EChannel.QQHALL);

                            Request_Login_QQHall(openID, pid, EChannel.QQHALL, isBlueVip, isBlueSuperVip, isBlueExpandVip, isBlueYearVip, blueVipLevel);
                            bSuccess = true;
                        
                            if (QQ.Instance.IsLoggedIn())
                            {
                                QQ.Instance.GetAPI().RequestBlueVipInfo();
                            }
                        }
                        else
                        {
                            string msg = string.Empty;
                            if (jsonData.Contains("msg"))
                                msg = jsonData["msg"].ToString();

                            Debug.Log(string.Format("Request QQ profile ret error({0} times), ret: {1}, msg: {2}.", mRetryTimes, ret, msg));   
                        }
                    }
                }
            }

            if (!bSuccess)
            {
                Debug.Log(string.Format("Request QQ profile failed({0} times).", mRetryTimes));
                if (!RetryRequestQQProfile())
                {
                    MonoSingleton<UIMgr>.Instance.ShowPopup(UIPopup.eType.OnlyOk, UIPopup.eMsgType.Notice, NJGLocalization.Get("ui_login_qq_profile_request_failed"), null, null);
                }
            }
        }

        public void GooglePlayLoginSuccess()
        {
            Request_Login_QQHall(UnityEngine.Social.localUser.id, string.Empty, EChannel.GooglePlay, false, false, false, false, 0);
        }

        public void OnLoginAuth()
        {
            MonoSingleton<ServerProxyMgr>.Instance.ConnectServer(ServerProxyMgr.eType.Lobby, ()=> MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqWSAuth(), null);
        }

        protected bool RetryRequestQQProfile()
        {
            mRetryTimes++;
            if (mRetryTimes < RetryTimes)
            {
                QQ.Instance.GetAPI().RequestProfile();
                return true;
            }

            return false;
        }
    }
}
