/*
 * Binds one achievement group to a reusable scroll-view cell, showing the current step's name,
 * description, rewards and progress, and colouring the action button by whether that step can be
 * claimed. The data object holds the group and a click callback, and it calls the group's Update
 * once when it is constructed. UpdateData casts the cell data and then SetUI fills the labels and
 * sets isAchieve. OnBtnClick checks isAchieve before it passes the data object to the callback.
 */
using UnityEngine;
using DiceClient;
using static DiceClient.GameData;

namespace DiceClient
{
    public class UIAchievementItemData : IReuseCellData
    {
        public int m_Index;
        public delegate void CallBackOnClick(UIAchievementItemData data);
        public CallBackOnClick callBackSelectBtn;
        public AchievementGroup achiveGroup;

        public UIAchievementItemData(AchievementGroup _achiveGroup, CallBackOnClick callBack)
        {
            achiveGroup = _achiveGroup;
            // Update runs once per data object, before any cell reads curAchiveData or
            // curConditionCnt.
            achiveGroup.Update();
            callBackSelectBtn = callBack;
        }

        public int Index
        {
            get
            {
                return this.m_Index;
            }
            set
            {
                this.m_Index = value;
            }
        }
    }

    public class UIAchievementItem : UIReuseScrollViewCell
    {
        [HideInInspector]
        public UIAchievementItemData itemData = null;

        public GameObject goComplete;
        public UIGradeWidget gradeWidget;
        public UILabel lbName;
        public UILabel lbDec;
        public UILabel lbExp;
        public UILabel lbDia;
        public UISlider sliderAchive;
        public UILabel lbSlider;

        public UIButton btnGet;
        public UISprite spBtnBG;
        public UILabel lbBtn;
        private bool isAchieve;

        public override void UpdateData(IReuseCellData CellData)
        {
            // A data object of another type gives null here, and the cell then keeps what it
            // showed before.
            this.itemData = CellData as UIAchievementItemData;

            if (itemData == null)
                return;

            SetUI();
        }

        private void SetUI()
        {
            lbName.text = itemData.achiveGroup.name;
            lbName.ToBold();
            lbDec.text = itemData.achiveGroup.curAchiveData.Dec;
            lbDec.ToBold();
            lbExp.text = itemData.achiveGroup.curAchiveData.RewardExp.ToString("n0");
            lbExp.ToBold();
            lbDia.text = itemData.achiveGroup.curAchiveData.RewardDia.ToString("n0");
            lbDia.ToBold();

            // The cast to float comes before the division so integer division does not truncate.
            // For example, 3 of 5 gives 0.6, where int division would give 0. A ConditionCount of
            // 0 gives infinity or NaN instead of throwing.
            float slider = (float)itemData.achiveGroup.curConditionCnt / itemData.achiveGroup.curAchiveData.ConditionCount ;
            sliderAchive.value = slider;
            lbSlider.text = string.Format("{0}/{1}", itemData.achiveGroup.curConditionCnt.ToString("n0"), itemData.achiveGroup.curAchiveData.ConditionCount.ToString("n0"));
            lbSlider.ToBold();

            // Progress of 1 or more, such as 5/5 or 7/5, marks the step as claimable. isAchieve is
            // the flag OnBtnClick reads.
            if (slider >= 1)
            {
                spBtnBG.spriteName = "button_rounded_green_normal";
                lbBtn.effectColor = Helper.GetColor(56, 84, 14, 255);
                isAchieve = true;
            }
            else
            {
                spBtnBG.spriteName = "button_rounded_gray_normal";
                lbBtn.effectColor = Helper.GetColor(60, 60, 60, 255);
                isAchieve = false;
            }

            // This runs after the progress check, so a completed group always ends with the grey
            // button and isAchieve false, whatever its progress.
            if (itemData.achiveGroup.bComplete == true)
            {
                goComplete.SetActive(true);
                spBtnBG.spriteName = "button_rounded_gray_normal";
                lbBtn.effectColor = Helper.GetColor(60, 60, 60, 255);
                isAchieve = false;
            }
            else
            {
                goComplete.SetActive(false);
            }

            // The grade is one less than curStep, so curStep 1 sets grade 0.
            gradeWidget.SetGrade(itemData.achiveGroup.curStep - 1);
        }

        public void OnBtnClick()
        {
            if (itemData == null)
                return;

            // Clicks on the grey button are ignored, so the callback fires only for a step that is
            // claimable and not completed.
            if (isAchieve == false)
                return;

            if (itemData.callBackSelectBtn != null)
            {
                itemData.callBackSelectBtn(itemData);
            }
        }
    }
}
