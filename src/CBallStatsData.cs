/*
 * Shows one ball's stats: UpdateGraphics picks a coloured ball sprite and a number sprite from a
 * ball id, UpdateValues writes the actual and drawn counts as bitmap-font text, and Destroy starts
 * the fade component's "off" fade instead of removing anything.
 */
using UnityEngine;

public class CBallStatsData : MonoBehaviour
{
	public CSpriteQuad m_Ball;
	public CSpriteQuad m_Number;
	public CBaseBitmapFont m_ActualNumber;
	public CBaseBitmapFont m_DrawnNumber;
	public CLegacyArrayFade m_FadeOut;
	
	public CBallStatsData()
	{
		
	}
	
	/// <summary>
	/// Ids map to colours in bands of ten, and the else-if chain stops at the first true test, so
	/// the shared edges go to the earlier band: 10 is white and 20 is cyan. An id outside 0 to 100
	/// leaves the ball sprite unchanged but still sets the number sprite, so 105 asks for
	/// "105.png".
	/// </summary>
	public void UpdateGraphics( int _ballId )
	{
		// Determine ball sprite.
		if ( _ballId >= 0 && _ballId < 11 )
		{
			m_Ball.UpdateResource( "large_white_ball.png" );
		}
		else if ( _ballId >= 10 && _ballId < 21 )
		{
			m_Ball.UpdateResource( "large_cyan_ball.png" );
		}	
		else if ( _ballId >= 20 && _ballId < 31 )
		{
			m_Ball.UpdateResource( "large_pink_ball.png" );
		}	
		else if ( _ballId >= 30 && _ballId < 41 )
		{
			m_Ball.UpdateResource( "large_green_ball.png" );
		}	
		else if ( _ballId >= 40 && _ballId < 51 )
		{
			m_Ball.UpdateResource( "large_yellow_ball.png" );
		}	
		else if ( _ballId >= 50 && _ballId < 61 )
		{
			m_Ball.UpdateResource( "large_blue_ball.png" );
		}	
		else if ( _ballId >= 60 && _ballId < 71 )
		{
			m_Ball.UpdateResource( "large_red_ball.png" );
		}	
		else if ( _ballId >= 70 && _ballId < 81 )
		{
			m_Ball.UpdateResource( "large_orange_ball.png" );
		}
		else if ( _ballId >= 80 && _ballId < 91 )
		{
			m_Ball.UpdateResource( "large_grey_ball.png" );
		}	
		else if( _ballId >= 90 && _ballId <= 100 )
		{
			m_Ball.UpdateResource( "large_black_ball.png" );
		}
	
		// Determine number sprite - ball number
		m_Number.UpdateResource( _ballId.ToString() + ".png" );
	}
	
	public void UpdateValues( int _actual, int _drawn )
	{
		// -1 hides the actual count, but its text is still set below, so the hidden field holds
		// "-1".
		if ( _actual == -1 )
		{
			m_ActualNumber.gameObject.SetActive( false );
		}
		else
		{
			m_ActualNumber.gameObject.SetActive( true );
		}
	
		m_ActualNumber.Text( _actual.ToString(), true );
		m_DrawnNumber.Text( _drawn.ToString(), true );
	}
	
	public void Destroy()
	{
		m_FadeOut.Fade( "off" );
	}
}
