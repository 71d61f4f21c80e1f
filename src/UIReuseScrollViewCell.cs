using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// A cell of a UIReuseGrid, showing the row whose Index it carries.
	/// </summary>
	public class UIReuseScrollViewCell : MonoBehaviour
	{
		public int Index { get; set; }

		public virtual void UpdateData(IReuseCellData CellData)
		{
		}
	}
}
