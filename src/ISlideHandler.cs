using UnityEngine;

/// <summary>
/// 탭 화면 이동: StateManager slides a tab's object in or out and tells the tab when the slide
/// starts and when it ends.
/// </summary>
public interface ISlideHandler
{
	GameObject GetSlidingObject();
	void SlidingStart(bool slideIn);
	void SlidingFinish(bool slideIn);
}
