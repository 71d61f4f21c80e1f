// Stand-ins for NGUI's widgets: each keeps the state that the code sets and reads, and tells the
// console player's screen what it shows.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
}

public class UILabel : UIWidget, IScreenText
{
	[SerializeField] string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }

	string IScreenText.ScreenText { get { return "label \"" + mText + "\""; } }
}

public class UIInput : MonoBehaviour, IScreenText
{
	[SerializeField] string mValue = "";

	public string value { get { return mValue; } set { mValue = value ?? ""; } }

	string IScreenText.ScreenText { get { return "input \"" + mValue + "\""; } }
}
