/*
 * Turns a mostly horizontal swipe on this object into a StateManager state change, using the
 * drag's start and end positions.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SlidingPanel : MonoBehaviour, IBeginDragHandler, IEndDragHandler 
{

	float dragBeginX;
	float dragBeginY;


	public void OnBeginDrag(PointerEventData eventData)
	{
		dragBeginX = eventData.position.x;
		dragBeginY = eventData.position.y;
		
	}
	
	public void OnEndDrag (PointerEventData eventData)
	{
		
		float dragEndX = eventData.position.x;
		float dragEndY = eventData.position.y;
		
		float subX = dragBeginX - dragEndX;
		float subY = dragBeginY - dragEndY;
		
		// Takes absolute values, so the test subX > 2*subY rejects diagonal drags in either
		// direction.
		subX = subX>0?subX:subX*-1;
		subY = subY>0?subY:subY*-1;
		
		
		// Next로 이동
		if (dragBeginX>(dragEndX+Screen.width/15)  && subX>subY*2 )
		{
			// Leftward swipe: with a width of 1500 the threshold is 1500/15 = 100 px by integer
			// division, so a drag from x 600 to 450 qualifies.
			StateManager.instance.SetStateNext (false);
			
		}
		
		// Before로 이동
		else if (dragBeginX<(dragEndX-Screen.width/15) && subX>subY*2 )
		{
			// A rightward swipe passes true instead.
			StateManager.instance.SetStateNext (true);
			
		}
		
		
	}
	
	
	
}
