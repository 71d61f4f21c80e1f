using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The language of the texts, kept in PlayerPrefs "Language" where AppMgr.language reads it.
	/// Texts are looked up when they are set, so each dialog shows the new language the next
	/// time it comes on top.
	/// </summary>
	public class UILanguage : UIDialog
	{
		public UILabel lbTitle;
		public UIToggle tgEnglish;
		public UIToggle tgKorean;
		public UIToggle tgChinese;

		public void SetShow()
		{
			SystemLanguage language = MonoSingleton<AppMgr>.Instance.language;
			tgEnglish.value = language == SystemLanguage.English;
			tgKorean.value = language == SystemLanguage.Korean;
			tgChinese.value = language == SystemLanguage.Chinese;
			lbTitle.text = NJGLocalization.GetBold("ui_gamesetting_language");
		}

		public void OnBtnEnglish()
		{
			SetLanguage(SystemLanguage.English);
		}

		public void OnBtnKorean()
		{
			SetLanguage(SystemLanguage.Korean);
		}

		public void OnBtnChinese()
		{
			SetLanguage(SystemLanguage.Chinese);
		}

		private void SetLanguage(SystemLanguage language)
		{
			PlayerPrefs.SetInt("Language", (int)language);
			PlayerPrefs.Save();
			SetShow();
		}

		public override void OnFinishedPopupHide()
		{
			base.OnFinishedPopupHide();
			MonoSingleton<UIMgr>.Instance.PopUI();
		}
	}
}
