using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// What an opened box (or a taken mail) gave. Closing it counts the lobby's gold and diamonds
	/// up to what the account has now, and tells LobbyScene (OnFinishBoxOpen) to bring back the
	/// dialog that the box was opened from.
	/// </summary>
	public class UIBoxOpen : UIDialog
	{
		public UILabel lbTitle;
		public UILabel lbRewards;

		/// <param name="boxID">-1 for items that came without a box, as from mail.</param>
		public void SetShow(int boxID, List<UserInfo.sInvenInfo> items)
		{
			lbTitle.text = boxID > 0 ? Helper.Bold(UIBoxMgr.GetBoxName(boxID)) : NJGLocalization.GetBold("ui_box_reward");
			lbRewards.text = string.Join("\n", items.ConvertAll(GetItemText));
		}

		public override void OnFinishedPopupHide()
		{
			base.OnFinishedPopupHide();
			MonoSingleton<UIMgr>.Instance.PopUI();
			UILobby lobby = MonoSingleton<LobbyScene>.Instance.UILobby;
			lobby.UpdateMoneyInfo(true);
			lobby.CheckGuideDot();
			Events.Invoke(EventEnum.OnFinishBoxOpen);
		}

		/// <summary>
		/// A reward as a line of text: the reward kinds of eRewardTableIndex, else a character's,
		/// dice's or foothold's pieces.
		/// </summary>
		public static string GetItemText(UserInfo.sInvenInfo item)
		{
			GameData data = MonoSingleton<GameMgr>.Instance.GameTableData;
			GoodsType type = data.GetCardType(item.ID);
			string name = item.ID.ToString();
			if (System.Enum.IsDefined(typeof(eRewardTableIndex), item.ID))
				name = NJGLocalization.Get("ui_reward_" + ((eRewardTableIndex)item.ID).ToString().ToLower());
			else if (type == GoodsType.Character)
				name = NJGLocalization.Get(data.GetCharacterByPiece(item.ID).Name);
			else if (type == GoodsType.Dice)
				name = NJGLocalization.Get(data.GetDiceByPiece(item.ID).Name);
			else if (type == GoodsType.Foothold)
				name = NJGLocalization.Get(data.GetFootholdByPiece(item.ID).Name);
			return string.Format(NJGLocalization.Get("ui_reward_item"), name, item.cnt.ToString("n0"));
		}
	}
}
