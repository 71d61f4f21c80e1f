using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The arenas (channels), one page each, opening on the player's own; prev/next turn the page.
	/// </summary>
	public class UIArenaInfo : UIDialog
	{
		public UIArenaInfoItem arenaItem;
		public UIButton btnPrev;
		public UIButton btnNext;

		private int index;

		private List<ChannelTable.Base.Param> Arenas
		{
			get { return MonoSingleton<GameMgr>.Instance.GameTableData.ChannelData.Bases; }
		}

		public void SetShow()
		{
			index = Mathf.Max(0, Arenas.FindIndex(x => x.ChannelIndex == MonoSingleton<GameMgr>.Instance.MyInfo.Channel));
			ShowArena(false);
		}

		public void OnBtnPrev()
		{
			Turn(-1);
		}

		public void OnBtnNext()
		{
			Turn(1);
		}

		private void Turn(int step)
		{
			int next = index + step;
			if (arenaItem.isChanging || next < 0 || next >= Arenas.Count)
				return;
			index = next;
			// The page fades only when it has a widget to fade.
			ShowArena(arenaItem.GetComponent<UIWidget>() != null);
		}

		private void ShowArena(bool isFade)
		{
			arenaItem.UpdateData(new UIArenaInfoItemData(Arenas[index]), isFade);
			btnPrev.isEnabled = index > 0;
			btnNext.isEnabled = index < Arenas.Count - 1;
		}

		/// <summary>
		/// Shows the map of the arena on this page.
		/// </summary>
		public void OnBtnMapDescription()
		{
			UIPopupMapDescription popup = MonoSingleton<UIMgr>.Instance.PushUI<UIPopupMapDescription>("UIPopupMapDescription", "Prefab/UI/Scene/Lobby/UIPopupMapDescription.prefab");
			popup.Init();
			popup.lbTitle.text = string.Format(NJGLocalization.Get("ui_arena"), Arenas[index].ChannelIndex);
			popup.lbSubDesc.text = string.Format(NJGLocalization.Get("ui_map_desc"), Arenas[index].LimitMoneyMin, Arenas[index].SingleBetting);
			popup.spMap.spriteName = System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetDirectoryName(Arenas[index].MapModel));
		}

		public override void OnFinishedPopupHide()
		{
			base.OnFinishedPopupHide();
			MonoSingleton<UIMgr>.Instance.PopUI();
		}
	}
}
