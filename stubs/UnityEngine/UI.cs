// Stand-in for the Unity engine: CanvasRenderer and the uGUI pieces of UnityEngine.UI (state only, nothing is drawn).
namespace UnityEngine
{
	public class CanvasRenderer : Component
	{
		Color m_Color = Color.white;
		public Color GetColor() { return m_Color; }
		public void SetColor(Color color) { m_Color = color; }
		public float GetAlpha() { return m_Color.a; }
		public void SetAlpha(float alpha) { m_Color.a = alpha; }
	}
}

namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
		public Color pressedColor { get; set; }
		public Color disabledColor { get; set; }
		public float colorMultiplier { get; set; }
		public float fadeDuration { get; set; }

		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					normalColor = new Color32(255, 255, 255, 255), highlightedColor = new Color32(245, 245, 245, 255),
					pressedColor = new Color32(200, 200, 200, 255), disabledColor = new Color32(200, 200, 200, 128),
					colorMultiplier = 1f, fadeDuration = 0.1f
				};
			}
		}
	}

	public class Selectable : MonoBehaviour
	{
		/// <summary>
		/// Setting colors here only stores the block, while uGUI's setter also re-applies the color
		/// transition to the target graphic.
		/// </summary>
		public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
	}

	public class Button : Selectable { }
}
