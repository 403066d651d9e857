/*
 * A typed code panel. Show clears the code, centres the panel on the main camera and pops it in.
 * While it is active, A–Z and 0–9 keys add characters up to maxLength and Backspace removes the
 * last. Return or OK hides the panel and passes the code to the current character's CheckCode. The
 * button handlers are attached only while the panel is enabled.
 */
using UnityEngine;
using DG.Tweening;

public class CodeInput : MonoBehaviour {
	public tk2dTextMesh codeText;
	public tk2dUIItem okButton;
	public tk2dUIItem cancelButton;
	public int maxLength = 12;
	private string code = string.Empty;

	/// <summary>
	/// The panel starts hidden, and Show is what activates it.
	/// </summary>
	void Awake() {
		gameObject.SetActive(false);
	}

	void OnEnable() {
		okButton.OnClick += Submit;
		cancelButton.OnClick += Hide;
	}

	void OnDisable() {
		okButton.OnClick -= Submit;
		cancelButton.OnClick -= Hide;
	}

	public void Show() {
		code = string.Empty;
		codeText.text = code;
		gameObject.SetActive(true);
		transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, transform.position.z);
		// From() makes the tween run from (0, 0, 1) up to the panel's current scale.
		transform.DOScale(new Vector3(0, 0, 1), 0.5f).From().SetEase(Ease.OutBack);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	void Submit() {
		Hide();
		if (GameScrollArea.currCharacter != null) {
			GameScrollArea.currCharacter.CheckCode(code);
		}
	}

	void Update() {
		// KeyCode.ToString gives the letter name, so KeyCode.A types "A".
		for (KeyCode key = KeyCode.A; key <= KeyCode.Z; key++) {
			if (Input.GetKeyDown(key)) Type(key.ToString());
		}
		for (KeyCode key = KeyCode.Alpha0; key <= KeyCode.Alpha9; key++) {
			// Subtracting Alpha0 gives the digit, so Alpha7 types "7".
			if (Input.GetKeyDown(key)) Type(((int)(key - KeyCode.Alpha0)).ToString());
		}
		if (Input.GetKeyDown(KeyCode.Backspace) && code.Length > 0) {
			code = code.Substring(0, code.Length - 1);
			codeText.text = code;
		}
		if (Input.GetKeyDown(KeyCode.Return)) {
			Submit();
		}
	}

	void Type(string letter) {
		if (code.Length < maxLength) {
			code += letter;
			codeText.text = code;
		}
	}
}
