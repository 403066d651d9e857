/*
 * Shows an integer as text in a child text mesh and keeps a child marker beside that text's
 * rendered edge.
 */
using UnityEngine;

public class CountBox : MonoBehaviour
{
	private GameObject countX;
	private tk2dTextMesh countText;

	void Awake()
	{
		countX = transform.Find("CountX").gameObject;
		countText = transform.Find("CountText").GetComponent<tk2dTextMesh>();
		
		SetValue(0);
	}

	public void SetValue(int value)
	{
		countText.text = value.ToString();
	}

	public int GetValue()
	{
		return int.Parse(countText.text);
	}

	void Update()
	{
		// Every frame this puts the marker 50 units left of the text's left edge, so it follows
		// the number as it widens.
		countX.transform.position = new Vector3(countText.renderer.bounds.min.x - 50, countX.transform.position.y, countX.transform.position.z);
	}
}
