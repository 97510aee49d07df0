// Stand-in for the parts of Unity's UI (UnityEngine.UI) that the game's scripts call. Nothing is
// drawn: a Text holds its string and an Image its placeholder sprite, for the start to show.
using UnityEngine;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public Material material = new Material();
	}

	public class CanvasScaler : Behaviour
	{
		public float matchWidthOrHeight;
	}
}
