/*
 * Map description popup with a title, subtext and map sprite; its close button pops the top UI.
 */
using UnityEngine;

namespace DiceClient
{
    public class UIPopupMapDescription : MonoBehaviour
    {
        public UILabel lbTitle;
        public UILabel lbSubDesc;
        public UISprite spMap;

        public void Init()
        {
   
        }

        public void OnBtnClose()
        {
            MonoSingleton<UIMgr>.Instance.PopUI();
        }
    }
}
