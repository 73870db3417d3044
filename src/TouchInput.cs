/*
 * Feeds each active touch into the CGame_Controller delegates, using the finger id as the slot in
 * touches. A press goes out on Began only for an idle or released slot. Swipe direction goes out
 * on Moved or Stationary when swiping is allowed, and a release with the tap count goes out on
 * Ended.
 */
using UnityEngine;

public class TouchInput
{
	public TouchInput()
	{
	}

	
	// Events, so we can notify other classes of an event
	public event CGame_Controller.PressingDelegate pressDelegate;
	public event CGame_Controller.PressingWithDirectionDelegate pressWithDirectionDelegate;
    
	public event CGame_Controller.ReleasedDelegate releasedDelegate;
    
	public void CheckForInput(ref CGame_Controller.CTouch touchcheck, ref System.Collections.ArrayList touches,
							  bool allowswipe)
    {
		try
		{
			int iCurrentTouch = -1;
						
			foreach (Touch tempTouch in Input.touches)
			{
				iCurrentTouch = tempTouch.fingerId;

				// Finger ids of 10 and above are skipped, so touches needs at least ten slots for
				// the ids that are used.
				if (iCurrentTouch < 10)
				{
					touchcheck = touches[iCurrentTouch] as CGame_Controller.CTouch;

					if (tempTouch.phase == TouchPhase.Began)
					{
						if (touchcheck.m_State == CGame_Controller._STATE.None
							|| touchcheck.m_State == CGame_Controller._STATE.Released)
						{
							pressDelegate(ref touchcheck, (int)tempTouch.position.x, (int)tempTouch.position.y,
							              allowswipe);
						}
					}

					if (allowswipe)
					{
						if (tempTouch.phase == TouchPhase.Moved || tempTouch.phase == TouchPhase.Stationary)
						{
							if ((touchcheck.m_State == CGame_Controller._STATE.None) ||
								touchcheck.m_State == CGame_Controller._STATE.Swiping)
							{
								pressWithDirectionDelegate(ref touchcheck, tempTouch.deltaPosition,
								                           (int)tempTouch.position.x, (int)tempTouch.position.y);

								// Marking the slot Swiping keeps later moves coming through here
								// and lets Ended send the release.
								touchcheck.m_State = CGame_Controller._STATE.Swiping;
							}
						}
					}

					if (tempTouch.phase == TouchPhase.Ended)
					{
						if ((touchcheck.m_State == CGame_Controller._STATE.None) ||
							touchcheck.m_State == CGame_Controller._STATE.Swiping)
						{
							releasedDelegate(ref touchcheck, tempTouch.tapCount);
						}
					}
				}
			}
		}
		catch
		{
			// touchcheck stays null if the failure happens before a slot is looked up, so there is
			// no slot to flag.
			if (touchcheck != null)
				touchcheck.m_bError = true;
			return;
		}

		touchcheck = null;
    }

    
}
