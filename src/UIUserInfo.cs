using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The player's name, level and progress to the next level.
	/// </summary>
	public class UIUserInfo : MonoBehaviour
	{
		public UILabel lbName;
		public UILabel lbLevel;
		public UISlider sliderExp;
		public UILabel lbExp;

		/// <summary>
		/// The bar shows experience within the current level; at the last level it is full and the
		/// label shows the total.
		/// </summary>
		public void UpdateInfo()
		{
			UserInfo user = MonoSingleton<GameMgr>.Instance.MyInfo;
			EXPTable table = MonoSingleton<GameMgr>.Instance.GameTableData.ExpData;
			lbName.text = Helper.Bold(user.Name);
			lbLevel.text = Helper.Bold(user.Level.ToString());

			EXPTable.Level.Param curr = table.FindLevel(user.Level);
			EXPTable.Level.Param next = table.FindLevel(user.Level + 1);
			if (next == null)
			{
				sliderExp.value = 1f;
				lbExp.text = Helper.Bold(user.Exp.ToString("n0"));
				return;
			}
			int start = curr == null ? 0 : curr.EXP;
			int need = next.EXP - start;
			int have = Mathf.Clamp(user.Exp - start, 0, need);
			sliderExp.value = have / (float)need;
			lbExp.text = Helper.Bold(string.Format("{0}/{1}", have, need));
		}
	}
}
