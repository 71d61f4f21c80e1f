/*
 * Settings dialog for effect and music volume, graphics quality, language and logout. OnInit
 * copies the current values from SoundManager and AppMgr into the widgets and then sets mInit. The
 * widget change handlers write back to PlayerPrefs and the managers only while mInit is true.
 * Hiding clears mInit and pops the dialog, and a scene load that starts while it is the current UI
 * pops it as well.
 */
using UnityEngine;
using DG.Tweening;

namespace DiceClient
{
    public class UIOptionMgr : UIDialog
    {
        public UISlider sliderEffect;
        public UISlider sliderBG;
        public UILabel lbLanguage;
        public UILabel lbPrivacy;
        public UILabel lbHelpCenter;
        public UILabel lbUserID;
        public UIToggle tgQltLow;
        public UIToggle tgQltMid;
        public UIToggle tgQltHigh;
        /// <summary>
        /// Gate for the change handlers. It is false until OnInit has filled every widget and again
        /// after a hide, so values that OnInit assigns are not saved back as user changes.
        /// </summary>
        bool mInit = false;

        /// <summary>
        /// Scene-change subscription made in Start, so it only exists once this object has been
        /// enabled, and removed when it is destroyed.
        /// </summary>
        void Start()
        {
            Events.Subscribe(EventEnum.OnChangeSceneLoadingStart, OnChangeSceneLoadingStart);
        }

        void OnDestroy()
        {
            Events.Unsubscribe(EventEnum.OnChangeSceneLoadingStart, OnChangeSceneLoadingStart);
        }

        public void SetShow()
        {
            OnInit();
            OnShow();
        }

        public override void OnInit()
        {
            base.OnInit();

            float eVol = MonoSingleton<SoundManager>.Instance.GetEffectMasterVolume();
            float bGVol = MonoSingleton<SoundManager>.Instance.GetMusicMasterVolume();

            sliderEffect.value = eVol;
            sliderBG.value = bGVol;

            // Each of the three known levels turns on exactly one toggle and turns off the other
            // two; any other level leaves the toggles as they were.
            switch (MonoSingleton<AppMgr>.Instance.QualityLevel)
            {
                case AppMgr.eQualityLevel.Low:
                    tgQltLow.value = true;
                    tgQltMid.value = false;
                    tgQltHigh.value = false;
                    break;
                case AppMgr.eQualityLevel.Middle:
                    tgQltLow.value = false;
                    tgQltMid.value = true;
                    tgQltHigh.value = false;
                    break;
                case AppMgr.eQualityLevel.High:
                    tgQltLow.value = false;
                    tgQltMid.value = false;
                    tgQltHigh.value = true;
                    break;
            }

            lbLanguage.text = NJGLocalization.GetBold("ui_gamesetting_language");
            lbUserID.text = MonoSingleton<GameMgr>.Instance.MyInfo.UID.ToString();
            Helper.ToBold(lbUserID);

            // Set last, so the handlers stay closed while the sliders and toggles above are being
            // assigned.
            mInit = true;
        }

        public override void OnFinishedPopupHide()
        {
            base.OnFinishedPopupHide();

            mInit = false;

            MonoSingleton<UIMgr>.Instance.PopUI();
        }

        public void OnChangeBGSound()
        {
            if (!mInit)
                return;
            
            // The value is stored under the MusicVolume key and saved at once, then SoundManager
            // is asked to update; the effect slider below does the same under EffectVolume.
            PlayerPrefs.SetFloat("MusicVolume", sliderBG.value);
            PlayerPrefs.Save();

            MonoSingleton<SoundManager>.Instance.UpdateOption();
        }

        public void OnChangeEffectSound()
        {
            if (!mInit)
                return;

            PlayerPrefs.SetFloat("EffectVolume", sliderEffect.value);
            PlayerPrefs.Save();

            MonoSingleton<SoundManager>.Instance.UpdateOption();
        }

        public void OnOpenLanguage()
        {
            // The language dialog is pushed through UIMgr from its prefab path and then
            // initialised and shown with SetShow.
            UILanguage uiLanguage = MonoSingleton<UIMgr>.Instance.PushUI<UILanguage>("UILanguage", "Prefab/UI/Scene/Lobby/UILanguage.prefab");
            uiLanguage.SetShow();
        }

        public void OnLogout()
        {
            // Both the lobby and game connections are dropped before the scene change, and the
            // cached login data is cleared only for the QUICKSDK publisher.
            MonoSingleton<ServerProxyMgr>.Instance.DisconnectServer(ServerProxyMgr.eType.Lobby);
            MonoSingleton<ServerProxyMgr>.Instance.DisconnectServer(ServerProxyMgr.eType.Game);

            if (MonoSingleton<AppMgr>.Instance.GetPublisherType() == ePublisher.QUICKSDK)
            {
                MonoSingleton<GameMgr>.Instance.ClearCacheUserInfo();
            }

            Umeng.GA.ProfileSignOff();
            MonoSingleton<UIMgr>.Instance.ChangeScene("Login", "Login", "Prefab/UI/Scene/Login/UILogin.prefab");

            // This logout call runs after the scene change for every publisher type, not only
            // QUICKSDK.
            quicksdk.QuickSDK.getInstance().logout ();
        }
        
        private void OnChangeSceneLoadingStart()
        {
            // Acts only when this dialog is the current UI, so a scene load while another dialog
            // is on top leaves it alone.
            if (MonoSingleton<UIMgr>.Instance.GetCurrentUI<UIOptionMgr>() != this)
                return;
            MonoSingleton<UIMgr>.Instance.PopUI();
            MonoSingleton<LobbyScene>.Instance.UILobby.OnDisableUI();
        }

        public void OnPrivacy()
        {
            // Privacy and help center both show the same localized notice.
            MonoSingleton<UIMgr>.Instance.ShowPopupMessage(NJGLocalization.GetBold("ui_message_ontheanvil"));
        }

        public void OnHelpCenter()
        {
            MonoSingleton<UIMgr>.Instance.ShowPopupMessage(NJGLocalization.GetBold("ui_message_ontheanvil"));
        }

        public void OnChangeQuality()
        {
            if (!mInit)
                return;
            
            // The toggles are checked in the order Low, Middle, High, and the first one that is on
            // wins; if none is on, nothing is saved. The chosen level goes to the PlayerPrefs
            // "Quality" key, to AppMgr and to Unity's QualitySettings as its enum integer, with
            // expensive changes applied.
            if (tgQltLow.value == true)
            {
                PlayerPrefs.SetInt("Quality", (int)AppMgr.eQualityLevel.Low);
                MonoSingleton<AppMgr>.Instance.QualityLevel = AppMgr.eQualityLevel.Low;
                QualitySettings.SetQualityLevel((int)AppMgr.eQualityLevel.Low, true);
            }
            else if (tgQltMid.value == true)
            {
                PlayerPrefs.SetInt("Quality", (int)AppMgr.eQualityLevel.Middle);
                MonoSingleton<AppMgr>.Instance.QualityLevel = AppMgr.eQualityLevel.Middle;
                QualitySettings.SetQualityLevel((int)AppMgr.eQualityLevel.Middle, true);
            }
            else if (tgQltHigh.value == true)
            {
                PlayerPrefs.SetInt("Quality", (int)AppMgr.eQualityLevel.High);
                MonoSingleton<AppMgr>.Instance.QualityLevel = AppMgr.eQualityLevel.High;
                QualitySettings.SetQualityLevel((int)AppMgr.eQualityLevel.High, true);
            }
        }
    }

}
