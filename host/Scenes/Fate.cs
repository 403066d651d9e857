// Blank Fate animators for the scenes: a small Fate JSON (sequences, triggers, layers, no art) that FateAnimator's own Rebuild parses.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static partial class Scenes
{
	// Fate(go, "Idle:30:loop:play", "Tap:12@6=Hit", "#puddle") = sequence "Name[:frames at 30 fps, default 30][:loop][:play][@frame=Trigger...]" (the first, or the one marked loop/play, is the default), "#layer[=symbol]" a shown layer drawing "<symbol>-0001" (default: one hidden blank layer); call before Engine.Prefab.
	public static FateAnimator Fate(GameObject go, params string[] specs)
	{
		// An existing animator is reused, so calling Fate again on the same object rebuilds it
		// from the new specs.
		FateAnimator a = go.GetComponent<FateAnimator>() ?? go.AddComponent<FateAnimator>();
		// Specs beginning with '#' become layers with the '#' removed; all others are sequences.
		List<string> layers = specs.Where(s => s.StartsWith("#")).Select(s => s.Substring(1)).ToList();
		string[] seqs = specs.Where(s => !s.StartsWith("#")).ToArray();
		StringBuilder json = new StringBuilder("{\"library\":[");
		for (int i = 0; i < layers.Count; i++)
			json.Append(i > 0 ? "," : "").Append("{\"id\":").Append(i + 1).Append(",\"name\":").Append(Quote(layers[i].Contains("=") ? layers[i].Split('=')[1] : layers[i])).Append(",\"frames\":1}");
		json.Append("],\"sequences\":[");
		int defaultIndex = 0;
		bool loop = false, play = false;
		for (int i = 0; i < seqs.Length; i++)
		{
			string[] parts = seqs[i].Split('@');
			string[] head = parts[0].Split(':');
			// A missing or non-integer frame count falls back to 30, so "Idle:loop" has 30 frames
			// and "Tap:12@6=Hit" has 12.
			int frames = head.Length > 1 && int.TryParse(head[1], out int n) ? n : 30;
			// A later spec marked loop or play replaces an earlier one; with none marked the first
			// sequence is the default, played once and not started automatically.
			if (head.Contains("loop") || head.Contains("play"))
			{
				defaultIndex = i;
				loop = head.Contains("loop");
				play = head.Contains("play");
			}
			json.Append(i > 0 ? "," : "").Append("{\"name\":").Append(Quote(head[0])).Append(",\"fps\":30,\"frames\":").Append(frames).Append(",\"triggers\":[");
			for (int t = 1; t < parts.Length; t++)
			{
				string[] trigger = parts[t].Split('=');
				// The text before '=' is written into the JSON unquoted as the frame, so "6=Hit"
				// gives a trigger named Hit at frame 6.
				json.Append(t > 1 ? "," : "").Append("{\"name\":").Append(Quote(trigger[1])).Append(",\"frame\":").Append(trigger[0]).Append('}');
			}
			json.Append("],\"layers\":[");
			// With no layers, each sequence gets one layer named "blank" that points to id 0,
			// which matches no library entry.
			int count = Mathf.Max(layers.Count, 1);
			for (int l = 0; l < count; l++)
			{
				string name = layers.Count > 0 ? layers[l].Split('=')[0] : "blank";
				int id = layers.Count > 0 ? l + 1 : 0;
				json.Append(l > 0 ? "," : "").Append("{\"name\":").Append(Quote(name)).Append(",\"frames\":[{\"frameIndex\":0,\"id\":").Append(id)
					.Append(",\"loop\":\"single\",\"firstFrame\":0,\"alpha\":1,\"visible\":true,\"x\":0,\"y\":0,\"scaleX\":1,\"scaleY\":1,\"skewX\":0,\"skewY\":0}]}");
			}
			json.Append("]}");
		}
		json.Append("]}");
		a.jsonText = new TextAsset(json.ToString());
		// A sprite collection named after the object is created only when none is assigned yet.
		if (a.spriteCollectionData == null)
			a.spriteCollectionData = tk2dSpriteCollectionData.Create(go.name);
		// The defaults are assigned after Rebuild parses the JSON, and SetSequenceToDefault then
		// applies them.
		a.Rebuild();
		a.defaultSequenceIndex = defaultIndex;
		a.defaultLoopType = loop ? FateLoopType.Loop : FateLoopType.Once;
		a.playAutomatically = play;
		a.SetSequenceToDefault();
		return a;
	}

	static string Quote(string s) { return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""; }

	public static string DescribeFate(FateAnimator a)
	{
		// A sequence with an empty name reports nothing, so Scenes.Describe leaves no anim= entry
		// for that object.
		if (string.IsNullOrEmpty(a.currentSequence.name))
			return null;
		return "anim=" + a.currentSequence.name + (a.IsPlaying() ? "" : "(paused)");
	}
}
