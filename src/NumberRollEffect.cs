using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// Shows a number on the label of its object, at once or counting up to it over a short time.
	/// </summary>
	public class NumberRollEffect : MonoBehaviour
	{
		public float duration = 0.5f;
		private string mAddString = string.Empty;
		private long mValue;
		private long mFrom;
		private long mTo;
		private float mTime;
		private bool mRolling;

		/// <summary>
		/// Text shown after the number, such as "/150".
		/// </summary>
		public string AddString
		{
			set
			{
				mAddString = value;
				Show(mValue);
			}
		}

		public void InitValue(long value)
		{
			mRolling = false;
			Show(value);
		}

		/// <summary>
		/// Counts from the number shown to value.
		/// </summary>
		public void MoveToTime(long value)
		{
			mFrom = mValue;
			mTo = value;
			mTime = 0f;
			mRolling = true;
		}

		private void Update()
		{
			if (!mRolling)
				return;
			mTime += Time.deltaTime;
			mRolling = mTime < duration;
			Show(mRolling ? mFrom + (long)((mTo - mFrom) * (mTime / duration)) : mTo);
		}

		private void Show(long value)
		{
			mValue = value;
			GetComponent<UILabel>().text = Helper.Bold(value.ToString("n0") + mAddString);
		}
	}
}
