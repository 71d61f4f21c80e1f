using UnityEngine;

namespace DiceClient
{
    public class LoginScene : MonoSingleton<LoginScene>
    {
        public UILogin uiLogin;
        void Start()
        {
            // Replaces any Inspector-assigned uiLogin with the UI manager's current UI, then
            // starts login.
            uiLogin = UIMgr.Instance.GetCurrentUI<UILogin>();
            uiLogin.DoLogin();
        }
    }
}
