using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// A grid that shows its data list in cells made from m_ScrollViewPrefab, one cell per row, laid
	/// out in a line. Cells are kept and reused when the list is rebuilt.
	/// </summary>
	public class UIReuseGrid : MonoBehaviour
	{
		public UIReuseScrollView m_ReuseScrollView;
		/// <summary>
		/// The cell template, given at run time; InitData parks it, hidden, under the grid.
		/// </summary>
		[System.NonSerialized]
		public GameObject m_ScrollViewPrefab;
		public float cellWidth = 200f;
		private readonly List<UIReuseScrollViewCell> cells = new List<UIReuseScrollViewCell>();

		public List<IReuseCellData> DataList { get; set; } = new List<IReuseCellData>();

		/// <summary>
		/// The cells showing a row, in row order.
		/// </summary>
		public UIReuseScrollViewCell[] CellListData { get; set; } = new UIReuseScrollViewCell[0];

		public void InitData(CallBack onInit = null)
		{
			m_ScrollViewPrefab.transform.SetParent(transform, false);
			m_ScrollViewPrefab.SetActive(false);
			if (onInit != null)
				onInit();
		}

		/// <param name="update">Whether the cells are refreshed at once.</param>
		public void AddItem(IReuseCellData data, bool update = false)
		{
			data.Index = DataList.Count;
			DataList.Add(data);
			if (update)
				UpdateAllCellData();
		}

		/// <param name="resetPosition">Whether the scroll view goes back to its start.</param>
		public void ClearItem(bool resetPosition)
		{
			DataList.Clear();
			if (resetPosition)
				m_ReuseScrollView.ResetPosition();
		}

		/// <summary>
		/// Shows every row in its cell, making cells as needed and hiding those left over.
		/// </summary>
		public void UpdateAllCellData()
		{
			for (int i = cells.Count; i < DataList.Count; i++)
				cells.Add(Instantiate(m_ScrollViewPrefab, transform).GetComponent<UIReuseScrollViewCell>());
			for (int i = 0; i < cells.Count; i++)
			{
				cells[i].gameObject.SetActive(i < DataList.Count);
				if (i >= DataList.Count)
					continue;
				cells[i].transform.localPosition = new Vector3(i * cellWidth, 0f, 0f);
				cells[i].Index = DataList[i].Index;
				cells[i].UpdateData(DataList[i]);
			}
			CellListData = cells.GetRange(0, DataList.Count).ToArray();
		}

		public void ForceUpdate()
		{
			UpdateAllCellData();
		}

		/// <summary>
		/// The cell showing row index, or null.
		/// </summary>
		public UIReuseScrollViewCell GetCell(int index)
		{
			foreach (UIReuseScrollViewCell cell in CellListData)
			{
				if (cell.Index == index)
					return cell;
			}
			return null;
		}

		public UIReuseScrollViewCell GetScrViewCell(int index)
		{
			return GetCell(index);
		}
	}
}
