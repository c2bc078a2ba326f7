using UnityEngine;

public class GradeListUIManager : SingleTon<GradeListUIManager> {
	

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// False when no instance exists, so callers can check before the panel is loaded.
	/// </summary>
	static internal bool IsEnable(){
		if (SingleTon<GradeListUIManager>.haveInstance()) {
			return SingleTon<GradeListUIManager>.instance.GetComponent<Canvas>().enabled;
		}
		return false;
	}
	/// <summary>
	/// Hides by disabling the Canvas only; the object stays active.
	/// </summary>
	internal void Hide(){
		SingleTon<GradeListUIManager>.instance.GetComponent<Canvas> ().enabled = false;
	}
}
