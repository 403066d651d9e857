// Stand-in for UnityEngine GUI, GUILayout, Gizmos, QualitySettings, TextAsset and UnityEngine.UI.Image (Unity 4.6 engine): OnGUI is never called, so GUI calls only answer defaults.
using System.Text;

namespace UnityEngine
{
	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;
	}

	public sealed class GUILayoutOption { }

	public static class GUILayout
	{
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static string TextArea(string text, params GUILayoutOption[] options) { return text; }
		/// <summary>
		/// Always false, so no click is reported; in Unity it is true on the frame the button is
		/// clicked.
		/// </summary>
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static void Space(float pixels) { }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public static class QualitySettings
	{
		public static int GetQualityLevel() { return 0; }
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		TextAsset() { }
		public TextAsset(string text) { this.text = text; }
	}
}

namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		public Color color = Color.white;
	}
}
