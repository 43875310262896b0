using UnityEngine;
using LitJson;

public class myBtn : MonoBehaviour
{
	public bool isLeft;
	private MenuSys MS;

	void Awake()
	{
		MS = GetComponentInParent<MenuSys> ();
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Needs a Collider on this object; isLeft picks the page direction.
	/// </summary>
	void OnMouseDown ()
	{
		if (isLeft == true) {
			MS.PageLeft ();
		} else {
			MS.PageRight ();
		}
	}
}
