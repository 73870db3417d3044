/*
 * Feeds the left mouse button into the CGame_Controller delegates through touch slot 0. The press
 * delegate fires on every call while the button is held, and the release delegate fires with tap
 * count 0.
 */
using UnityEngine;

public class MouseInput
{
	public MouseInput()
	{
	}

	
	// Events, so we can notify other classes of an event
	public event CGame_Controller.PressingDelegate pressDelegate;
	public event CGame_Controller.ReleasedDelegate releasedDelegate;

    

    public void CheckForInput(ref CGame_Controller.CTouch touchcheck, ref System.Collections.ArrayList touches,
							  bool allowswipe)
    {
		try
		{
			touchcheck = touches[0] as CGame_Controller.CTouch;


			if (Input.GetMouseButton(0))
			{
				pressDelegate (ref touchcheck, (int)Input.mousePosition.x, (int)Input.mousePosition.y, allowswipe);
			}

			if (Input.GetMouseButtonUp(0))
			{
				touchcheck = touches[0] as CGame_Controller.CTouch;
				releasedDelegate(ref touchcheck, 0);
			}
		}
		catch
		{
			// Any exception, such as an empty touches list or an event with no subscriber, flags
			// the slot and returns with touchcheck still set. Only the normal path clears
			// touchcheck.
			if (touchcheck != null)
				touchcheck.m_bError = true;

			return;
		}

		touchcheck = null;
    }

    
}
