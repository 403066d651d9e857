/*
 * Makes a draggable cookie cutter. Pressing its tk2d UI item grabs it: the cutter records its
 * offset from the mouse, scales up and moves forward, and Update then makes it follow the mouse.
 * On release it checks two things: every point of its polygon collider must sit over the "Dough"
 * layer, and its trigger counters must show no overlapping cookie outline. If both hold, it spawns
 * a hidden outline, cookie and frosting under the cookie tray. That outline is revealed the next
 * time this cutter is pressed.
 */
using UnityEngine;
using DG.Tweening;

public class CookieCutter : MonoBehaviour
{
    private PositionAssistant posAssist;

    private GameObject cookieOutline;

    /// <summary>
    /// Scale the cutter tweens to while held; Update tweens it back to 1 on release.
    /// </summary>
    private float grabSize = 1.1f;
    public bool inHand = false;
    /// <summary>
    /// Cutter position minus the mouse world position at grab time, so the cutter keeps the same
    /// relative spot under the cursor while dragged.
    /// </summary>
    private Vector2 mousePosOffset;
    private Vector2 prevMousePos;
    private tk2dUIItem uiItem;
    private float freezeDelay = 0f;

    //cut

    private float cutTweenSpeed = 0.1f;
    private bool inBoardZone = false;
    private bool isPlaced = false;

    //ref

    FateAnimator animator;

    private GameObject outlineObj;

    private Vector2 mousePos;

#region Touch Triggers
    /// <summary>
    /// Numbers of trigger colliders currently overlapped; each overlapping collider adds one, so
    /// touching three dough triggers gives 3.
    /// </summary>
    private int cookieTouchCount = 0;
    private int doughTouchCount = 0;
#endregion

    void Awake()
    {
        posAssist = GetComponent<PositionAssistant>();
        // Looked up once; CutCookie clones this prefab on every successful cut.
        cookieOutline = BakeryGame.instance.prefabs.Find("CookieOutline");
    }

    public void ResetSelf()
    {
        posAssist.SetStart ();
        // Dropping the pending outline reference means ShowOutline can no longer reveal an outline
        // cut before the reset.
        outlineObj = null;
    }

    void OnEnable()
    {
        uiItem = GetComponent<tk2dUIItem>();
        if (uiItem != null)
        {
            // The handler is added here and removed in OnDisable, so a disabled cutter ignores
            // presses.
            uiItem.OnDownUIItem += HandleOnDownUIItem;
        }
    }

    void OnDisable()
    {
        if (uiItem != null)
        {
            uiItem.OnDownUIItem -= HandleOnDownUIItem;
        }
    }
	
	void Start()
	{
        ResetSelf();
	}

	private void GrabWithMouse()
	{
        Vector3 l_localPosition = transform.localPosition;
        Vector2 l_mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Example: cutter at (100, 50) and mouse at (90, 40) give offset (10, 10); a later mouse
        // at (200, 0) places the cutter at (210, 10).
        mousePosOffset = new Vector2(l_localPosition.x - l_mousePosition.x, l_localPosition.y - l_mousePosition.y);
        prevMousePos = l_mousePosition;
        inHand = true;
        // Local z -5 keeps the held cutter one unit below the -4 given to cut outlines.
        Utilities_ZB.SetZLocal(gameObject, -5f);

        transform.DOScale(new Vector3(grabSize, grabSize, 1f), cutTweenSpeed);
	}

	private void AlignToMouse()
	{
		if (inHand == false)
		{
			return;
		}

        mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // The position is only rewritten when the mouse has actually moved since the last frame.
        if (mousePos != prevMousePos)
        {
            transform.localPosition = new Vector3(mousePos.x + mousePosOffset.x, mousePos.y + mousePosOffset.y, transform.localPosition.z);
            prevMousePos = mousePos;
        }
	}

    private bool IsWithinColliderLayer(string layerName)
    {
        bool l_valid = true;
        // Collider points are local, so each is shifted by the cutter's local position before
        // testing.
        Vector2[] l_pointList = gameObject.GetComponent<PolygonCollider2D>().points;
        RaycastHit2D l_hit;
        Vector2 l_pos;
        // Converts the layer index to a bit mask, e.g. layer 8 gives 1 << 8 = 256.
        int l_layer = 1 << LayerMask.NameToLayer(layerName);

        // If the collider has no points the loop is skipped and the result is true.
        for (int l_n = 0; l_n < l_pointList.Length; l_n++)
        {
            l_pos = l_pointList[l_n];
            l_pos.x += transform.localPosition.x;
            l_pos.y += transform.localPosition.y;

            // A zero direction makes the raycast a point test at l_pos; the first point with no
            // collider on the layer makes the whole check false.
            l_hit = Physics2D.Raycast(l_pos, Vector2.zero, 1f, l_layer);

            if (l_hit.collider == null)
            {
                l_valid = false;
                break;
            }
        }

        return l_valid;
    }

    private void AlignFrosting(GameObject frosting)
    {
        // The frosting name comes from CutCookie, e.g. "Frosting_Heart1" becomes "Heart1" and gets
        // offset (0, 12); any shape not listed gets (0, 10). Every case uses z -1.
        string l_shapeName = frosting.name.Replace("Frosting_", string.Empty);

        switch (l_shapeName)
        {
            case "Butterfly1":
                frosting.transform.localPosition = new Vector3(0f, 0f, -1f);
                break;
            case "Heart0":
                frosting.transform.localPosition = new Vector3(0f, 15f, -1f);
                break;
            case "Heart1":
                frosting.transform.localPosition = new Vector3(0f, 12f, -1f);
                break;
            case "Star1":
                frosting.transform.localPosition = new Vector3(6f, 17f, -1f);
                break;
            case "Star0":
                frosting.transform.localPosition = new Vector3(-15f, -10f, -1f);
                break;
            case "Mustache0":
                frosting.transform.localPosition = new Vector3(-2f, 2f, -1f);
                break;
            case "Mustache1":
                frosting.transform.localPosition = new Vector3(-4f, 2f, -1f);
                break;
            default:
                frosting.transform.localPosition = new Vector3(0f, 10f, -1f);
                break;
        }
    }

    private void CutCookie()
    {
        SoundManager.instance.PlaySound("sfx_cookie_cutter_01", "SFX", "Noodle", true, true, 0f, 1f, 1f, true);

        tk2dSprite l_sprite;
        string l_spriteName;
        GameObject l_cookieOutline = (GameObject)Instantiate(cookieOutline);
        l_cookieOutline.transform.localPosition = transform.localPosition;
        Utilities_ZB.SetZLocal(l_cookieOutline, -4f);

        // The shape is the cutter's name without "Cutter_", e.g. "Cutter_Star" gives
        // "Outline_Star", "Cookie_Star" and "Frosting_Star0" or "Frosting_Star1".
        l_spriteName = "Outline_" + gameObject.name.Replace("Cutter_", string.Empty);
        l_sprite = l_cookieOutline.GetComponent<tk2dSprite>();
        l_sprite.SetSprite(l_spriteName);
        l_sprite.color = Dough.doughColor;
        l_cookieOutline.transform.parent = BakeryGame.cookieTray.transform;

        // The outline prefab must have a child named "Cookie", or gameObject throws here.
        GameObject l_cookie = l_cookieOutline.transform.Find("Cookie").gameObject;
        l_spriteName = "Cookie_" + gameObject.name.Replace("Cutter_", string.Empty);
        // The integer Random.Range excludes its upper bound, so the suffix is 0 or 1.
        string l_frostingShape = "Frosting_" + gameObject.name.Replace("Cutter_", string.Empty) + UnityEngine.Random.Range(0, 2);

        l_sprite = l_cookie.GetComponent<tk2dSprite>();
        l_sprite.SetSprite(l_spriteName);
        l_sprite.color = Dough.doughColor;
        l_sprite.renderer.enabled = false;
        Utilities_ZB.SetZLocal(l_cookie, 2f);

        //frosting
        GameObject l_frosting = (GameObject)Instantiate(l_cookie);
        l_sprite = l_frosting.GetComponent<tk2dSprite>();
        l_sprite.SetSprite(l_frostingShape);
        l_sprite.color = BakeryGame.instance.frostingColor[UnityEngine.Random.Range(0, BakeryGame.instance.frostingColor.Length)];
        l_sprite.color = new Color(l_sprite.color.r, l_sprite.color.g, l_sprite.color.b, 1f);
        l_frosting.renderer.enabled = false;
        l_frosting.transform.parent = l_cookieOutline.transform;
        l_frosting.name = l_frostingShape;
        AlignFrosting(l_frosting);

        // All three renderers stay hidden now; the outline is kept in outlineObj and shown by
        // ShowOutline on the next press.
        l_cookieOutline.renderer.enabled = false;

        outlineObj = l_cookieOutline;

        BakeryGame.cookieCount++;

        // Once the count reaches maxCookies, all cutters are hidden.
        if (BakeryGame.cookieCount >= BakeryGame.instance.maxCookies)
        {
            BakeryGame.HideCookieCutters();
        }
    }
	
	void Update()
    {
        if (inHand == true)
        {
            AlignToMouse();

            if (Input.GetMouseButtonUp(0))
            {
                bool l_cutSuccess = false;
                // Clearing inHand first stops AlignToMouse from moving the cutter after release.
                inHand = false;

                //cut a cookie if fully within the dough and not touching another cookie
                if (IsWithinColliderLayer("Dough") == true && IsTouchingAnyCookie() == false)
                {
                    CutCookie();

                    l_cutSuccess = true;

                    BakeryGame.instance.AddStatusComplete(0.01f);
                }

                //grow back to normal size if not touching dough or a cookie was cut
                if (IsTouchingAnyDough() == false || l_cutSuccess == true)
                {
                    transform.DOScale(new Vector3(1f, 1f, 1f), cutTweenSpeed);
                }
            }
        }
    }

	private void HandleOnDownUIItem(tk2dUIItem item)
    {
        // The press position becomes the PositionAssistant start position before the grab begins.
        posAssist.startLocalPosition = transform.localPosition;
        GrabWithMouse();
        ShowOutline();
    }

    public void ShowOutline()
    {
        if (outlineObj == null)
        {
            return;
        }

        // Reveals the outline from the previous cut and clears the reference so it is revealed
        // only once.
        outlineObj.renderer.enabled = true;
        outlineObj = null;
    }

#region Touch Triggers
    void OnTriggerEnter2D(Collider2D collider)
    {
        // Names are matched by substring; a collider named "DoughTrigger" (as PlaceDoughTriggers
        // names them) counts as dough, and a name holding both words counts as both.
        if (collider.name.Contains("Outline") == true)
        {
            cookieTouchCount += 1;
        }

        if (collider.name.Contains("Dough") == true)
        {
            doughTouchCount += 1;
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.name.Contains("Outline") == true)
        {
            cookieTouchCount -= 1;
        }

        if (collider.name.Contains("Dough") == true)
        {
            doughTouchCount -= 1;
        }
    }

    public bool IsTouchingAnyCookie()
    {
        return cookieTouchCount > 0;
    }

    public bool IsTouchingAnyDough()
    {
        return doughTouchCount > 0;
    }
#endregion
    
    public void Hide()
    {
        inHand = false;
        // Disabling the collider stops further trigger counting while the cutter tweens offscreen
        // over 0.5 s.
        gameObject.GetComponent<PolygonCollider2D>().enabled = false;
        transform.DOLocalMove(posAssist.offscreenPos, 0.5f);
    }

	public void SwipeGesture()
	{
    }
}
