/*
 * Shows one popup loaded from resources in front of the main camera, scales it in, waits, then
 * hides it. A tap on its black box ends the wait early. Static fields hold the popup, its sequence
 * and the mode, so calling Show while it is open hides it instead. Hiding opens the game or story
 * screen half a second later, chosen by the mode.
 */
using UnityEngine;
using DG.Tweening;

public class DorbenorPopup : MonoBehaviour {

    static Sequence tweenSequence;
    static RoundOver popup;
    static bool gameMode;

    static float delay = 4;

    public static void Show (bool theMode)
    {
        if (popup == null)
        {
            popup = (Instantiate(Resources.Load("DorbenorPopup")) as GameObject).GetComponent<RoundOver>();
            popup.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -150);
            GameObject box = popup.ShowBlackBox();
            box.AddComponent<tk2dUIItem>().OnDown += HandleOnDown;



            GameObject logo = popup.transform.FindChild("Dorbenor").gameObject;
            logo.transform.DOScale(new Vector3(0, 0, 1), 1).From().SetEase(Ease.OutElastic).SetDelay(0.35f);


            if (tweenSequence != null)
                tweenSequence.Kill();
            tweenSequence = DOTween.Sequence();
            tweenSequence.Append(popup.transform.DOScale(new Vector3(0, 0, 1), 1).From().SetEase(Ease.OutBounce));
            tweenSequence.AppendInterval(delay);
            tweenSequence.OnComplete(Hide);
            tweenSequence.Play();

            gameMode = theMode;
            // The first show waits 4 seconds and every later one waits 2.
            delay = 2;
        }
        else
            Hide();

    }

    public static void Hide ()
    {
        if (popup != null)
            popup.HideBlackBox();

        if (gameMode)
            GameScrollArea.instance.Invoke("GoToGame", 0.5f);
        else
            GameScrollArea.instance.Invoke("GoToStory", 0.5f);

        popup = null;
    }

    static void HandleOnDown ()
    {
        // Killing the sequence first keeps its OnComplete from calling Hide a second time.
        if (tweenSequence != null)
            tweenSequence.Kill();
        Hide();
    }
}
