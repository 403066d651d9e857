// The scenes the host builds when the app loads a screen: blank placeholders with just the objects, components, names, prefabs, sprites and animations the scripts look up.
// Each scene is a method named after it, in the file of its area under Scenes/.
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	public static bool Load(string name)
	{
		MethodInfo build = typeof(Scenes).GetMethod(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
		if (build == null)
			return false;
		build.Invoke(null, null);
		return true;
	}

	public static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	public static T Page<T>(string name) where T : StoryPage { return Add<T>(Obj(name)); }

	public static GameObject Box(string name, Transform parent, float x, float y, float w, float h, bool item = false, float z = 0f)
	{
		GameObject go = Obj(name, parent, x, y, z);
		Add<BoxCollider2D>(go).size = new Vector2(w, h);
		if (item)
			Add<tk2dUIItem>(go);
		return go;
	}

	public static string Describe(Component c)
	{
		if (c is tk2dBaseSprite sprite && sprite.CurrentSprite != null)
			return "sprite=" + sprite.CurrentSprite.name;
		if (c is tk2dTextMesh text)
			return "text=\"" + text.text.Replace("\n", " ") + "\"";
		if (c is tk2dSpriteAnimator anim && anim.Playing)
			return "clip=" + anim.CurrentClip.name;
		if (c is StatusBar bar)
			return "percent=" + bar.percent.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
		if (c is FateAnimator fate)
			return DescribeFate(fate);
		if (c is ParticleSystem ps && ps.isPlaying)
			return "particles";
		if (c is AudioSource audio && audio.isPlaying)
			return "playing=" + audio.clip.name;
		if (c is Renderer r && !r.enabled)
			return "hidden";
		return null;
	}
}
