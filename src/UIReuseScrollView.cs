using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The clipped panel a UIReuseGrid scrolls in.
	/// </summary>
	public class UIReuseScrollView : MonoBehaviour
	{
		public UIReuseScrollView.OnDragNotification onDrag;
		private UIPanel mPanel;

		public delegate void OnDragNotification();

		/// <summary>
		/// The panel on this object, as NGUI's scroll view requires one.
		/// </summary>
		public UIPanel panel
		{
			get
			{
				if (mPanel == null)
					mPanel = GetComponent<UIPanel>();
				if (mPanel == null)
					mPanel = gameObject.AddComponent<UIPanel>();
				return mPanel;
			}
			set { mPanel = value; }
		}

		/// <summary>
		/// Stops any spring and puts the content back at its start.
		/// </summary>
		public void ResetPosition()
		{
			SpringPanel spring = GetComponent<SpringPanel>();
			if (spring != null)
				spring.enabled = false;
			transform.localPosition = Vector3.zero;
		}

		/// <summary>
		/// NGUI's drag message.
		/// </summary>
		private void OnDrag(Vector2 delta)
		{
			if (onDrag != null)
				onDrag();
		}
	}
}
