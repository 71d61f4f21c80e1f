/*
 * Popup where the player types a nickname. SetShow clears the input, sets the help text, activates
 * the object, and slides the window from y -500 to -124 while the backdrop fades to 75% black over
 * 0.4 seconds. Register trims and checks the name, then sends it to the lobby server. The reply
 * arrives through the OnUserNameSet event subscribed in Start. On success the popup deactivates at
 * once and raises OnNickNameInsertClose.
 */
using UnityEngine;
using DiceClient;
using DG.Tweening;

namespace DiceClient
{
    public class UIInsertNickNamePopup : MonoBehaviour
    {
        public GameObject goWnd;
        public UISprite spBlack;

        public UIInput inputNickName;
        public UILabel lbInsertNameHelpMsg;

        string helpMsg = string.Empty;
        private float initYPos = -500;
        private float endYPos = -124;

        private Color initColor = new Color(0, 0, 0, 0.0f);
        private Color destColor = new Color(0, 0, 0, 0.75f);

        private float duration = 0.4f;

        private Ease openEase = DG.Tweening.Ease.OutBack;
        private Ease closeEase = DG.Tweening.Ease.InBack;

        private int MAX_NICKNAME_LENGTH = 12;

        private void Start()
        {
            // Start runs only after the object first becomes active, so replies are handled only
            // from then on.
            Events.Subscribe<ushort>(EventEnum.OnUserNameSet, ResInsetName);
        }

        
        public void SetShow(string _helpMsg)
        {
            inputNickName.value = string.Empty;
            helpMsg = _helpMsg;
            Set();
            spBlack.color = initColor;
            TweenColor.Begin(spBlack.gameObject, duration, destColor);

            Vector3 pos = goWnd.transform.localPosition;
            pos.y = initYPos;
            goWnd.transform.localPosition = pos;

            goWnd.transform.DOLocalMoveY(endYPos, duration).SetEase(openEase);
        }


        public void Set()
        {
            SetUI();
        }

        public void SetUI()
        {
            gameObject.SetActive(true);
            lbInsertNameHelpMsg.text = helpMsg;
        }

        public void OnBtnInsertNickNameRegister()
        {
            // The trimmed text is written back so the input shows exactly what is checked and
            // sent. For example, "  ab " becomes "ab".
            inputNickName.value = inputNickName.value.Trim();
            if (inputNickName.value == string.Empty)
            {
                lbInsertNameHelpMsg.text = NJGLocalization.Get("ui_nickname_needname");
                return;
            }

            // The limit counts C# chars, so 12 are accepted and 13 are rejected.
            if (inputNickName.value.Length > MAX_NICKNAME_LENGTH)
            {
                lbInsertNameHelpMsg.text = NJGLocalization.Get("ui_nickname_limitcount_warning");
                return;
            }

            MonoSingleton<ServerProxyMgr>.Instance.LobbyServerProxy.ReqUserNameSet(inputNickName.value);
        }

        public void ResInsetName(ushort errorCode)
        {
            // Any non-zero code shows the same-name message.
            if (errorCode == 0)
            {
                // Only at SecondPlayTutorial_End does a success also advance the lobby tutorial.
                if (MonoSingleton<GameMgr>.Instance.MainTutorial == GameMgr.eMainTutorial.SecondPlayTutorial_End)
                {
                    MonoSingleton<LobbyScene>.Instance.OnClickNextTutorialBtn();
                }

                OnBtnCloseDirect();
            }
            else
            {
                lbInsertNameHelpMsg.text = NJGLocalization.Get("ui_nickname_samename");
            }
        }      

        public void OnBtnClose()
        {
            spBlack.color = destColor;
            TweenColor.Begin(spBlack.gameObject, duration, initColor);
            // Plays the open animation in reverse. The object is deactivated only when the move
            // tween completes.
            goWnd.transform.DOLocalMoveY(initYPos, duration).SetEase(closeEase).OnComplete(()=> { OnFinishedPopupHide(); });
        }

        private void OnBtnCloseDirect()
        {
            OnFinishedPopupHide();
            // UIInsertNickname subscribes its OnBtnClose to this event, so a typed name that
            // succeeds also closes that dialog.
            Events.Invoke(EventEnum.OnNickNameInsertClose);
        }

        public void OnFinishedPopupHide()
        {
            this.gameObject.SetActive(false);
        }
    }
}
