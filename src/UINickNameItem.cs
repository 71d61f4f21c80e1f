using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// A suggested nickname; tapping it makes it the one chosen.
	/// </summary>
	public class UINickNameItem : MonoBehaviour
	{
		public string nickName;
		public UILabel lbName;
		public UISprite spBG;
		private UIInsertNickname mOwner;

		public void Set(UIInsertNickname owner, string name)
		{
			mOwner = owner;
			nickName = name;
			lbName.text = Helper.Bold(name);
		}

		public void SetUISelect()
		{
			spBG.spriteName = "nickname_select";
		}

		public void SetUIDiable()
		{
			spBG.spriteName = "nickname_normal";
		}

		public void OnBtnClick()
		{
			mOwner.OnClickNickName(this);
		}
	}
}
