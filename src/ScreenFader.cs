/*
 * A scene-surviving singleton that fades an alpha value with DOTween: FadeToScreen raises it to 1,
 * loads the level, then after fadeTime fades it back to 0. A new request first kills the fader's
 * tweens and any pending FadeIn, and loadedScreen takes the level name after each load.
 */
using UnityEngine;
using DG.Tweening;

public class ScreenFader : MonoBehaviour {
	public static ScreenFader instance;
	public static string loadedScreen = string.Empty;
	public float fadeTime = 0.3f;
	public float alpha = 0f;

	void Awake() {
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	static ScreenFader Get() {
		if (instance == null) {
			// AddComponent runs Awake at once, which sets instance for the return below.
			new GameObject("ScreenFader").AddComponent<ScreenFader>();
		}
		return instance;
	}

	public static void FadeToScreen(string screen, bool fade = true) {
		Debug.Log("ScreenFader: FadeToScreen " + screen);
		ScreenFader fader = Get();
		DOTween.Kill(fader);
		fader.CancelInvoke("FadeIn");
		if (!fade) {
			fader.Load(screen);
			return;
		}
		DOTween.To(() => fader.alpha, a => fader.alpha = a, 1f, fader.fadeTime).SetTarget(fader).OnComplete(() => {
			fader.Load(screen);
			fader.Invoke("FadeIn", fader.fadeTime);
		});
	}

	void Load(string screen) {
		Application.LoadLevel(screen);
	}

	void OnLevelWasLoaded(int level) {
		loadedScreen = Application.loadedLevelName;
	}

	public void FadeIn() {
		DOTween.Kill(this);
		DOTween.To(() => alpha, a => alpha = a, 0f, fadeTime).SetTarget(this);
	}

	public static void PlayScreenMusic(string music) {
		SoundManager.instance.StartCoroutine(SoundManager.instance.xFadeMusic(music));
	}
}
