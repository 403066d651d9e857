/*
 * Animates a page turn from one value, percent, where 1 is the resting page and 0 is the end of a
 * forward turn. Every frame, Update turns percent into positions and rotations for the back-page
 * holders and the next-page mask, and into shadow alpha. Dragging sets percent from the pointer.
 * TurnPage, TurnBackPage, Curl and CurlBack instead tween it with DOTween and run a stored
 * callback when the tween finishes. Curl then hands percent to a looping idle sequence, and each
 * of those four calls kills that loop first so it stops writing percent.
 */
using UnityEngine;
using DG.Tweening;

public class PageTurn : MonoBehaviour {

	private const int showX = -310;
	private const int hideX = 0;
	
	public bool dragging;
	public bool turning;

	public float previousPercent = 1;
	/// <summary>
	/// Clamped to 0..1 every frame in Update, whether it was written by dragging, by a tween or by
	/// other code through this public field.
	/// </summary>
	public float percent = 1;
	/// <summary>
	/// Target for Curl; the idle loop then moves between this value and 0.02 below it, e.g. 0.95
	/// and 0.93.
	/// </summary>
	public float curlPercent = 0.95f;

	public Transform currentPageHolder;
	public Transform nextPageHolder;
	public Transform prevPageHolder;
	
	private tk2dCamera backPageCamera2D;
	private Transform backPageHolder;
	private Transform backPageInnerHolder;
	private Transform backPage;
	private tk2dUIMask backPageMaskMain;
	private tk2dUIMask backPageMaskBottom;
	private tk2dUIMask backPageMaskLeft;
	private tk2dSlicedSprite backPageBack;
	private tk2dSlicedSprite backPageShadow;
	private Color backPageShadowColor;

	private Transform nextPageMaskHolder;
	private tk2dUIMask nextPageMaskMain;
	private tk2dSlicedSprite nextPageShadow;
	private Color nextPageShadowColor;

	private System.Action curlCallback;
	private System.Action curlBackCallback;

	private System.Action<int> turnPageCallback;
	private int turnToPageIndex;

	/// <summary>
	/// AdjustForAspect overwrites this with the 2D camera's screen-extent width, so 2048 applies
	/// only before Start.
	/// </summary>
	private float pageWidth = 2048;

	/// <summary>
	/// Keeps Update from touching the cached references before Start has filled them.
	/// </summary>
	private bool started;

	public void Start()
	{
		// Every lookup uses fixed child names; a renamed or missing child makes Find return null
		// and the next call on it throws.
		backPageCamera2D = transform.Find("BackPage").Find("BackPageCamera").GetComponent<tk2dCamera>();
		backPageHolder = transform.Find("BackPage/BackPageHolder");
		backPageInnerHolder = backPageHolder.Find("BackPageInnerHolder");
		backPage = backPageInnerHolder.Find("BackPage");
		backPageShadow = backPageHolder.Find("BackPageShadow").GetComponent<tk2dSlicedSprite>();
		// Shadow colours are captured once so Update scales the original alpha each frame instead
		// of compounding fades.
		backPageShadowColor = backPageShadow.color;

		backPageMaskMain = backPageHolder.Find("BackPageMaskMain").GetComponent<tk2dUIMask>();
		backPageMaskBottom = backPage.Find("BackPageMaskBottom").GetComponent<tk2dUIMask>();
		backPageMaskLeft = backPage.Find("BackPageMaskLeft").GetComponent<tk2dUIMask>();
		backPageBack = backPage.Find("BackPageBack").GetComponent<tk2dSlicedSprite>();

		nextPageMaskHolder = transform.Find("NextPage/NextPageMaskHolder");
		nextPageMaskMain = nextPageMaskHolder.Find("NextPageMaskMain").GetComponent<tk2dUIMask>();
		nextPageShadow = nextPageMaskHolder.Find("NextPageShadow").GetComponent<tk2dSlicedSprite>();
		nextPageShadowColor = nextPageShadow.color;
		
		// Must follow the lookups above, because it sizes the masks and sprites they return.
		AdjustForAspect();
		
		started = true;
	}

	private void AdjustForAspect()
	{
        // Masks and sprites are rebuilt to the camera's visible extents, so the curl covers the
        // whole screen at any aspect ratio.
        Vector2 size = new Vector2(backPageCamera2D.ScreenExtents.width, backPageCamera2D.ScreenExtents.height);
        pageWidth = size.x;
		
		backPageMaskMain.size = size;
		backPageMaskMain.Build();
		
		backPageMaskBottom.size= size;
		backPageMaskBottom.Build();
		Vector3 backPageMaskBottom_pos = backPageMaskBottom.transform.localPosition;
		// The bottom and left masks are offset by one full width and height, e.g. to (-2048,
		// -1536) for a 2048x1536 view.
		backPageMaskBottom_pos.x = -size.x;
		backPageMaskBottom_pos.y = -size.y;
		backPageMaskBottom.transform.localPosition = backPageMaskBottom_pos;
		
		backPageMaskLeft.size = size;
		backPageMaskLeft.Build();
		backPageMaskBottom_pos = backPageMaskLeft.transform.localPosition;
		backPageMaskBottom_pos.x = -size.x;
		backPageMaskBottom_pos.y = -size.y;
		backPageMaskLeft.transform.localPosition = backPageMaskBottom_pos;
		
		backPageBack.dimensions = size;
		backPageShadow.dimensions = new Vector2(size.x,backPageShadow.dimensions.y);

        nextPageMaskMain.size = size;
		nextPageMaskMain.Build();
        Vector3 p = nextPageMaskMain.transform.localPosition;
        p.x = -size.x*3;
        p.y = -size.y*1.5f;
		nextPageMaskMain.transform.localPosition = p;
        nextPageShadow.dimensions = new Vector2(size.x, nextPageShadow.dimensions.y);
	}
	
	public void Update()
	{
		if (started)
		{
			// While the page sits fully turned, an attached AudioSource is held at its start.
			if (percent == 0 && audio)
			{
				audio.time = 0;
			}
			
			if (dragging)
			{
                // Pointer x divided by screen width: at x 768 on a 1024-wide screen, percent
                // becomes 0.75.
                percent = (Input.mousePosition.x) / (Screen.width);
			}
			
			percent = Mathf.Clamp01(percent);
			
			// At percent 0.5 with pageWidth 2048, the back page sits at x -1024 inside a holder at
			// x 1024, and both holders rotate -22.5 degrees.
			backPage.localPosition = new Vector3(-pageWidth*(1-percent),backPage.localPosition.y,backPage.localPosition.z);
			backPageHolder.localPosition = new Vector3(pageWidth*percent,backPage.localPosition.y,backPage.localPosition.z);
			backPageHolder.localRotation = Quaternion.Euler(new Vector3(0,0,-45*percent));
			backPageInnerHolder.localRotation = Quaternion.Euler(new Vector3(0,0,-45*percent));
			
			nextPageMaskHolder.localPosition = new Vector3(pageWidth*percent,nextPageMaskHolder.localPosition.y,nextPageMaskHolder.localPosition.z);
			nextPageMaskHolder.localRotation = Quaternion.Euler(new Vector3(0,0,-45*percent));
			
			// Shadows fade in over the first 7.5 percent: at percent 0.03 the alpha is 0.4 of the
			// stored value, and from 0.075 upward it is full.
			float alpha = Mathf.Clamp01(percent / 0.075f);
			Color color = backPageShadowColor;
			color.a *= alpha;
			backPageShadow.color = color;
			Color color2 = nextPageShadowColor;
			color2.a *= alpha;
			nextPageShadow.color = color2;
			
			previousPercent = percent;
		}
	}

	/// <summary>
	/// Puts content and every descendant, inactive ones included, on the holder's layer, then
	/// reparents it to the holder's origin.
	/// </summary>
	public void SetContent(Transform holder, Transform content)
    {
    	content.gameObject.layer = holder.gameObject.layer;

		foreach (Transform child in content.GetComponentsInChildren<Transform>(true))
		{
			child.gameObject.layer = holder.gameObject.layer;
		}
		
		content.parent = holder;
		content.localPosition = Vector3.zero;
	}

	public void TurnPage(System.Action<int> callback, int index)
	{
		turning = true;
		dragging = false;
		turnPageCallback = callback;
		turnToPageIndex = index;
		
		StopCurlIdle();
		
		// The duration equals the current percent, so a page already at 0.4 finishes in 0.4
		// seconds.
		DOTween.To(()=>percent, x=>percent=x, 0, percent).SetEase(Ease.OutQuad).OnComplete(TurnPageHandler);
		
		SoundManager.instance.PlaySound("sfx_UI_page_flip_01");
		SoundManager.instance.StopLoopingSounds();
	}

	public void TurnBackPage(System.Action<int> callback, int index)
	{
		turning = true;
		dragging = false;
		turnPageCallback = callback;
		turnToPageIndex = index;

		StopCurlIdle();

		// Always a one-second tween back to 1, however far the page had turned.
		DOTween.To(() => percent, x => percent = x, 1, 1).SetEase(Ease.OutQuad).OnComplete(TurnPageHandler);

		SoundManager.instance.PlaySound("sfx_UI_page_flip_01");
		SoundManager.instance.StopLoopingSounds();
	}
	
	/// <summary>
	/// Completion handler for both turn directions: invokes the stored callback with the stored
	/// index, then clears turning.
	/// </summary>
	private void TurnPageHandler()
	{
		if (turnPageCallback != null)
		{
			turnPageCallback(turnToPageIndex);
		}
		
		turning = false;
	}
	
	public void Curl(System.Action callback)
	{
		curlCallback = callback;
		StopCurlIdle();
		// Curl never sets turning, but its handler clears it and starts the idle loop.
		DOTween.To(()=>percent, x=>percent=x, curlPercent, 0.5f).SetEase(Ease.OutQuad).OnComplete(CurlHandler);
	}
	
	public void CurlBack(System.Action callback)
	{
		curlBackCallback = callback;
		StopCurlIdle();
		// Completion only runs the callback; it neither restarts the idle loop nor changes
		// turning.
		DOTween.To(() => percent, x => percent = x, 0, 0.5f).SetEase(Ease.OutQuad).OnComplete(CurlBackHandler);
	}

	private void CurlBackHandler()
	{
		if (curlBackCallback != null)
		{
			curlBackCallback ();
		}
	}
	
	private void CurlHandler()
	{
		turning = false;
		StartCurlIdle();
		
		if (curlCallback != null)
		{
			curlCallback();
		}
	}
	
	public static float ForwardPercentOfNoReturn = 0.85f;
	public static float BackwardPercentOfNoReturn = 0.15f;
	
	private DG.Tweening.Sequence curlSequence;
	
	private void StopCurlIdle()
	{
		if (curlSequence != null)
		{
			curlSequence.Kill();
		}
	}
	
	/// <summary>
	/// Replaces any running loop. Each cycle waits 2 seconds, eases percent to curlPercent-0.02
	/// over 1.5 seconds, then back over 1.5 seconds, and it repeats endlessly until killed.
	/// </summary>
	private void StartCurlIdle()
	{
		if (curlSequence != null)
		{
			curlSequence.Kill();
		}
		
		curlSequence = DOTween.Sequence();
		curlSequence.AppendInterval(2);
		curlSequence.Append(DOTween.To(()=>percent, x=>percent=x, curlPercent-0.02f, 1.5f).SetEase(Ease.InOutQuad));
		curlSequence.Append(DOTween.To(()=>percent, x=>percent=x, curlPercent, 1.5f).SetEase(Ease.InOutQuad));
		curlSequence.SetLoops(-1);
		curlSequence.Play();
	}
}
