/*
 * Tests run FateAnimator on a small hand-written JSON with two library symbols and two sequences
 * that share the same layers. Idle is 30 frames and Tap is 12 frames with a Hit trigger at frame
 * 6. Make builds the animator on a new GameObject with a three-sprite collection and calls
 * Rebuild. Layers then appear as children named index-name. Steps advances the engine in fixed
 * steps of 0.03 seconds, so expected positions and event frames can be worked out exactly.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FateTests : World
{
	/// <summary>
	/// Lists the keyframe fields shared by every frame here: full alpha, visible, unit scale, no
	/// skew, loop mode loop, first frame 0.
	/// </summary>
	const string Key = "\"alpha\":1,\"visible\":true,\"scaleX\":1,\"scaleY\":1,\"skewX\":0,\"skewY\":0,\"loop\":\"loop\",\"firstFrame\":0";
	/// <summary>
	/// The tween's control points lie on y = x, so blending is linear.
	/// </summary>
	const string Linear = "\"tween\":[{\"x\":0,\"y\":0},{\"x\":0.33,\"y\":0.3333333},{\"x\":0.66,\"y\":0.6666667},{\"x\":1,\"y\":1}]";
	/// <summary>
	/// Body keyframes at frames 0 and 10 take x from 0 to 100, y from 0 to 50, and the red tint
	/// from 0 to 1. The arm has a single keyframe at (10, 20).
	/// </summary>
	const string Layers = "\"layers\":[{\"name\":\"body\",\"frames\":[{\"frameIndex\":0,\"id\":1,\"x\":0,\"y\":0,\"tintColor\":\"#FF0000\",\"tintPercent\":0," + Linear + "," + Key + "},"
		+ "{\"frameIndex\":10,\"id\":1,\"x\":100,\"y\":50,\"tintColor\":\"#FF0000\",\"tintPercent\":1," + Key + "}]},"
		+ "{\"name\":\"arm\",\"frames\":[{\"frameIndex\":0,\"id\":2,\"x\":10,\"y\":20," + Key + "}]}]";
	/// <summary>
	/// Library id 1 is body with two sprite frames and id 2 is arm with one. They match the sprite
	/// names body-0001, body-0002 and arm-0001.
	/// </summary>
	const string Json = "{\"library\":[{\"id\":1,\"name\":\"body\",\"frames\":2,\"offsetX\":0,\"offsetY\":0},{\"id\":2,\"name\":\"arm\",\"frames\":1}],\"sequences\":["
		+ "{\"name\":\"Idle\",\"fps\":30,\"frames\":30," + Layers + "},"
		+ "{\"name\":\"Tap\",\"fps\":30,\"frames\":12,\"triggers\":[{\"name\":\"Hit\",\"frame\":6}]," + Layers + "}]}";

	static FateAnimator Make(string json)
	{
		FateAnimator a = new GameObject("Anim").AddComponent<FateAnimator>();
		a.jsonText = new TextAsset(json);
		a.spriteCollectionData = tk2dSpriteCollectionData.Create("fate", "body-0001", "body-0002", "arm-0001");
		a.Rebuild();
		return a;
	}

	static void Steps(int n) { for (int i = 0; i < n; i++) Engine.Step(0.03f); }

	[Fact]
	public void PlaysLoopsTriggersTintsAndHidesLayers()
	{
		Engine.Reset();
		FateAnimator a = Make(Json);
		List<string> events = new List<string>();
		a.AnimationEventTriggered = (anim, seq, trigger) => events.Add(seq.name + ":" + trigger.name + "@" + Time.frameCount);
		a.AnimationCompleted = (anim, seq) => events.Add(seq.name + " done@" + Time.frameCount);

		a.Play("Idle", FateLoopType.Loop);
		Steps(5);
		Transform body = a.transform.Find("0-body"), arm = a.transform.Find("1-arm");
		// Five steps make 0.15 s, or frame 4.5 at 30 fps. That gives x = 4.5 / 10 × 100 = 45 and y
		// = -(0.45 × 50) = -22.5, since y is flipped.
		Assert.Equal(45f, body.localPosition.x, 3);
		Assert.Equal(-22.5f, body.localPosition.y, 3);
		// The arm, layer 1, sits at z 0.01 with its y flipped.
		Assert.Equal(new Vector3(10f, -20f, 0.01f), arm.localPosition);
		Color tint = body.GetComponent<tk2dSprite>().color;
		// A 45% red tint brings green from 1 down to 0.55.
		Assert.Equal(0.55f, tint.g, 3);
		Assert.Equal(1f, tint.r, 3);
		Assert.Equal("body-0001", body.GetComponent<FateSprite>().GetCurrentSpriteDef().name);
		// Ten more steps make 0.45 s, frame 13.5. That is past the last keyframe, so the body
		// holds at x 100 in full red.
		Steps(10);
		Assert.Equal(new Color(1f, 0f, 0f, 1f), body.GetComponent<tk2dSprite>().color);
		Assert.Equal(100f, body.localPosition.x, 3);
		Steps(19);
		Assert.True(a.IsPlayingSequence("Idle"));
		// 34 steps make 1.02 s. The 30-frame Idle lasts 1 s, so time wraps to 0.02, which is frame
		// 0.6 and x 6.
		Assert.Equal(0.02f, a.currentSequenceTime, 3);
		Assert.Equal(6f, body.localPosition.x, 3);

		a.SetLayerVisibility("arm", false);
		Assert.False(arm.gameObject.activeSelf);
		Assert.True(body.gameObject.activeSelf);
		a.SetLayerVisibility("arm", true);
		Assert.True(arm.gameObject.activeSelf);

		int start = Time.frameCount;
		a.Play("Tap");
		Steps(15);
		// Tap lasts 12 / 30 = 0.4 s and Hit falls at 0.2 s. Step 7 (0.21 s) is the first to pass
		// the trigger, and step 14 (0.42 s) the first to pass the end.
		Assert.Equal(new[] { "Tap:Hit@" + (start + 7), "Tap done@" + (start + 14) }, events);
		Assert.False(a.IsPlaying());
	}

	[Fact]
	public void LayerWithoutKeyframesIsDroppedWithWarning()
	{
		Engine.Reset();
		List<string> warnings = new List<string>();
		// logMessageReceived is static, so the finally block removes the handler.
		Application.LogCallback log = (text, stack, type) => { if (type == LogType.Warning) warnings.Add(text); };
		Application.logMessageReceived += log;
		try
		{
			// The ghost layer has no frames key, so it is dropped with a warning. Arm is left as
			// the only child and keeps its index-1 name.
			FateAnimator a = Make("{\"library\":[{\"id\":2,\"name\":\"arm\",\"frames\":1}],\"sequences\":[{\"name\":\"Idle\",\"fps\":30,\"frames\":30,"
				+ "\"layers\":[{\"name\":\"ghost\"},{\"name\":\"arm\",\"frames\":[{\"frameIndex\":0,\"id\":2,\"x\":10,\"y\":20," + Key + "}]}]}]}");
			a.Play("Idle");
			Steps(2);
			Assert.Contains("Removing layer [ghost] because it has no frames. Make sure the Flash layer contains a symbol.", warnings);
			Assert.Equal(1, a.transform.childCount);
			Assert.Equal("1-arm", a.transform.GetChild(0).name);
			Assert.Equal(new Vector3(10f, -20f, 0.01f), a.transform.GetChild(0).localPosition);
		}
		finally
		{
			Application.logMessageReceived -= log;
		}
	}
}
