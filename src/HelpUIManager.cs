using UnityEngine;

/// <summary>
/// Help panel with no work on slide start or finish; only supplies the sliding object and top type.
/// </summary>
public class HelpUIManager : SingleTon<HelpUIManager>, ISlideHandler {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public GameObject GetSlidingObject(){
		return gameObject;
	}
	
	public int GetTopType(){
		return 1;
	}
	
	public void SlidingStart(bool slideIn){
	}
	public void SlidingFinish(bool slideIn){
	}
}
