// Stand-ins for 2D Toolkit's sprite classes: they keep the state the code sets and reads.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
}

public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] string spriteName = "";
	[SerializeField] Color _color = Color.white;

	public Color color { get { return _color; } set { _color = value; } }

	/// <summary>Every name is in the collection.</summary>
	public bool SetSprite(string spriteName)
	{
		this.spriteName = spriteName ?? "";
		return true;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSpriteAnimationFrame
{
	public string eventInfo = "";
}

public class tk2dSpriteAnimationClip
{
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
}

/// <summary>Reports the clip it was last told to play as playing for one second.</summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
	string playing;
	float startedAt;

	public bool Playing { get { return playing != null && Time.time < startedAt + 1f; } }

	public void Play(string name)
	{
		playing = name;
		startedAt = Time.time;
	}

	public bool IsPlaying(string name) { return Playing && playing == name; }
}
