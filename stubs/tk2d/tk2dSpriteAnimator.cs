// Stand-in for 2D Toolkit's tk2dSpriteAnimator, tk2dSpriteAnimation, tk2dSpriteAnimationClip and tk2dSpriteAnimationFrame: clips advance frame by frame at their fps, fire frame triggers and AnimationCompleted.
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
	public bool triggerEvent;
}

[Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, LoopSection, Once, PingPong, RandomLoop, Single }

	public string name = "";
	public float fps = 30f;
	public int loopStart;
	public WrapMode wrapMode = WrapMode.Loop;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];

	tk2dSpriteAnimationClip() { }
	public tk2dSpriteAnimationClip(string name, float fps, int frameCount, WrapMode wrapMode)
	{
		this.name = name;
		this.fps = fps;
		this.wrapMode = wrapMode;
		frames = new tk2dSpriteAnimationFrame[frameCount];
		for (int i = 0; i < frameCount; i++)
			frames[i] = new tk2dSpriteAnimationFrame();
	}
}

/// <summary>
/// In 2D Toolkit the animation library is a MonoBehaviour on a prefab, but here it derives straight
/// from UnityEngine.Object, so it is made with new and holds only its clips.
/// </summary>
public class tk2dSpriteAnimation : UnityEngine.Object
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public tk2dSpriteAnimationClip GetClipByName(string name) { return Array.Find(clips, c => c.name == name); }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimation Library;
	public int DefaultClipId;
	public bool playAutomatically;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

	tk2dSpriteAnimationClip currentClip;
	float clipTime;
	int frame = -1;
	bool playing;

	public tk2dSpriteAnimationClip CurrentClip { get { return currentClip; } }
	tk2dSpriteAnimationClip DefaultClip { get { return Library != null && DefaultClipId >= 0 && DefaultClipId < Library.clips.Length ? Library.clips[DefaultClipId] : null; } }
	public bool Playing { get { return playing; } }

	public tk2dSpriteAnimationClip GetClipByName(string name) { return Library != null ? Library.GetClipByName(name) : null; }

	void Start()
	{
		if (playAutomatically)
			Play(DefaultClip);
	}

	public void Play() { Play(currentClip ?? DefaultClip); }
	public void Play(string name) { Play(GetClipByName(name)); }
	public void Play(tk2dSpriteAnimationClip clip)
	{
		if (clip == null || clip == currentClip && playing)
			return;
		PlayFrom(clip, 0);
	}
	public void PlayFromFrame(int startFrame) { PlayFrom(currentClip ?? DefaultClip, startFrame); }

	void PlayFrom(tk2dSpriteAnimationClip clip, int startFrame)
	{
		if (clip == null)
			return;
		currentClip = clip;
		playing = true;
		clipTime = startFrame;
		frame = -1;
		Show(Frame(startFrame));
	}

	public void Stop() { playing = false; }
	public void StopAndResetFrame()
	{
		Stop();
		if (currentClip != null && currentClip.frames.Length > 0)
			Show(0);
	}

	int Frame(int step)
	{
		int n = currentClip.frames.Length;
		switch (currentClip.wrapMode)
		{
			case tk2dSpriteAnimationClip.WrapMode.Loop:
			case tk2dSpriteAnimationClip.WrapMode.RandomLoop:
				return step % n;
			case tk2dSpriteAnimationClip.WrapMode.LoopSection:
				return step < n ? step : currentClip.loopStart + (step - currentClip.loopStart) % (n - currentClip.loopStart);
			case tk2dSpriteAnimationClip.WrapMode.PingPong:
				int k = n > 1 ? step % (2 * n - 2) : 0;
				return k < n ? k : 2 * n - 2 - k;
			case tk2dSpriteAnimationClip.WrapMode.Single:
				return 0;
			default:
				return Mathf.Min(step, n - 1);
		}
	}

	void Show(int i)
	{
		if (i == frame || currentClip.frames.Length == 0)
			return;
		frame = i;
		tk2dSpriteAnimationFrame f = currentClip.frames[i];
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		if (f.spriteCollection != null && sprite != null)
			sprite.SetSprite(f.spriteCollection, f.spriteId);
		if (f.triggerEvent && AnimationEventTriggered != null && playing)
			AnimationEventTriggered(this, currentClip, i);
	}

	void Update()
	{
		if (!playing || currentClip == null || currentClip.frames.Length == 0)
			return;
		tk2dSpriteAnimationClip clip = currentClip;
		int from = (int)clipTime;
		clipTime += Time.deltaTime * clip.fps;
		int to = (int)clipTime, n = clip.frames.Length;
		bool single = clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single, once = single || clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once;
		for (int step = from + 1; step <= to && playing && clip == currentClip; step++)
		{
			if (once && step >= (single ? 1 : n))
			{
				playing = false;
				if (AnimationCompleted != null)
					AnimationCompleted(this, clip);
				break;
			}
			Show(Frame(step));
		}
	}
}
