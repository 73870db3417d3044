/*
 * Tracks a single-touch swipe as a state machine and raises start, update and release events.
 * Update reads the touch from CGame_Controller: a press while None or CalcInertia starts a drag,
 * which records a start point, follows the first entry of ConvertedPos each frame and, once the
 * touch is gone, keeps the length of the last frame's movement. FixedUpdate then pushes the
 * position on with a damped inertia until the direction's length drops to 0.01 or below, resets,
 * and only then fires the release event. UpdatePositions serves both phases, applying axis locks
 * and deriving distance, direction and offset.
 */
using UnityEngine;

public class CSwiper : MonoBehaviour
{
	public enum _DragState
	{
		None,
		Started,
		Dragging,
		Released,
		CalcInertia
	};

	private static CSwiper m_Instance = null;
	public _DragState m_DragState = _DragState.None;
	
	public bool m_LockX = false;
	public bool m_LockY = false;
	public bool m_LockZ = false;
	public bool m_Invert = false;
	
	public float m_InertiaDamping = 0.0f;
	public float m_TimeDragged = 0.0f;
	public float m_TotalMovedDistance = 0.0f;
	/// <summary>
	/// Length of the last dragging frame's movement, which scales every inertia step.
	/// </summary>
	private float m_TotalDistanceMovedInternal = 0.0f;
	
	public Vector3 m_StartPosition = Vector3.zero;
	public Vector3 m_CurrentPosition = Vector3.zero;
	public Vector3 m_Direction = Vector3.zero;
	public Vector2 m_AbsoluteDistanceDragged = Vector2.zero;

	private Vector3 m_PreviousPosition = Vector3.zero;
	private Vector3 m_OffsetStartPosition = Vector3.zero;
	private Vector3 m_OffsetPosition = Vector3.zero;
	
	public static CSwiper Instance
	{
		get{ return m_Instance; }
	}

	public event CPanPinchZoomController.StartSwipe m_StartSwipeEvent;
	public event CPanPinchZoomController.UpdateSwipe m_UpdateSwipeEvent;
	public event CPanPinchZoomController.ReleaseSwipe m_ReleaseSwipeEvent;
	
	void Start()
	{
		m_Instance = this;
		m_OffsetStartPosition = Vector3.zero;
		m_OffsetPosition = Vector3.zero;
	}
	
	void FixedUpdate()
	{
		switch( m_DragState )
		{
			case _DragState.CalcInertia:
			{
				m_PreviousPosition = m_CurrentPosition;
				
				// First reduce swipe distance based upon time whilst swiping
				// Cap swipe speed based upon time.
				float timecap = 1.0f - m_TimeDragged;
				// With m_TimeDragged at 0.25 s the cap is 0.75, so each step moves the direction
				// times the last-frame distance times 2.25; a drag of 1 s or longer gives zero and
				// no inertia movement.
				timecap = Mathf.Clamp( timecap, 0.0f, 1.0f );
				
				// Calculate outward inertia distance movement.
				m_CurrentPosition += m_Direction * ( m_TotalDistanceMovedInternal * ( timecap * 3.0f ) );
				
				// Damp inertia.
				m_Direction *= m_InertiaDamping;
				
				// Update Internal Position and Directions
				UpdatePositions();

				if ( m_UpdateSwipeEvent != null )
				{
					m_UpdateSwipeEvent( m_AbsoluteDistanceDragged, false );
				}
				
				// Determine finishing.
				m_TotalMovedDistance = Vector3.Magnitude( m_Direction );
				if ( m_TotalMovedDistance >= -0.01f &&
					 m_TotalMovedDistance <= 0.01f )
				{
					// Stop.
					m_StartPosition = Vector3.zero;
					m_CurrentPosition = Vector3.zero;
					m_Direction = Vector3.zero;
					m_AbsoluteDistanceDragged = Vector3.zero;

					m_TotalMovedDistance = 0.0f;
					m_TotalDistanceMovedInternal = 0.0f;
					
					m_DragState = _DragState.None;
					
					// The release event fires here, after inertia ends, not when the finger lifts.
					if ( m_ReleaseSwipeEvent != null )
					{
						m_ReleaseSwipeEvent();
					}
				}
			}
			break;
		}
	}

	/// <summary>
	/// Only the current position and state are cleared; start, direction and offsets keep their
	/// values.
	/// </summary>
	public void Reset()
	{
		m_CurrentPosition = Vector2.zero;
		m_DragState = _DragState.None;
	}

	void Update()
	{
		switch( m_DragState )
		{	
			case _DragState.Started:
			{
				// Start and current take the same point, so distance and direction are measured
				// from here.
				m_StartPosition = CGame_Controller.Instance.ConvertedPos[0];
				m_CurrentPosition = CGame_Controller.Instance.ConvertedPos[0];
				// Carries the offset built up by earlier drags into this one.
				m_OffsetStartPosition = m_OffsetPosition;
				
				m_Direction = Vector3.zero;
				m_DragState = _DragState.Dragging;

				m_AbsoluteDistanceDragged = Vector2.zero;
				
				// Reset Time.
				m_TimeDragged = 0.0f;
				
				if ( m_StartSwipeEvent != null )
				{
					m_StartSwipeEvent();
				}
			}
			break;
			
			case _DragState.Dragging:
			{
				// A null Touch ends the drag; the inertia distance is taken on the next Update, in
				// the Released case.
				if ( CGame_Controller.Instance.Touch == null )
				{
					// Record old offset position.
					if ( !m_Invert )
					{
						// Folds this drag's displacement into the offset start, reversed when
						// m_Invert is set.
						m_OffsetStartPosition += m_CurrentPosition - m_StartPosition;
					}
					else
					{
						m_OffsetStartPosition += m_StartPosition - m_CurrentPosition;
					}

					// Touch Released.
					m_DragState = _DragState.Released;
				}
				else
				{
					// Still dragging.
					m_TimeDragged += Time.deltaTime;
					
					// Store old position
					m_PreviousPosition = m_CurrentPosition;
					
					// Update to new position
					m_CurrentPosition = CGame_Controller.Instance.ConvertedPos[0];
					
					// Update internall positions.
					UpdatePositions();

					if ( m_UpdateSwipeEvent != null )
					{
						m_UpdateSwipeEvent( m_AbsoluteDistanceDragged, false );
					}
				}
			}
			break;
			
			case _DragState.Released:
			{
				// Store distance moved for inertia.
				m_TotalDistanceMovedInternal = Vector3.Magnitude( m_PreviousPosition - m_CurrentPosition );
				
				// Change state to use itnertia in update calculated in fixed update.
				m_DragState = _DragState.CalcInertia;
			}
			break;
		}

		// Checked after the switch, so a new press is handled on the next Update; a press during
		// inertia stops it and begins a fresh drag.
		if ( CGame_Controller.Instance != null )
		{
			if ( CGame_Controller.Instance.Touch != null )
			{
				if ( CGame_Controller.Instance.Touch.m_PrevState == CGame_Controller._STATE.Pressing )
				{
					if ( m_DragState == _DragState.None ||
						m_DragState == _DragState.CalcInertia )
					{
						m_DragState = _DragState.Started;
					}
				}
			}
		}
	}
	
	private void UpdatePositions()
	{
		// Locks zero the axis before the positions are worked out, so that axis never adds to
		// distance or direction.
		if ( m_LockX )
		{
			m_StartPosition.x = 0.0f;
			m_CurrentPosition.x = 0.0f;
			m_PreviousPosition.x = 0.0f;
			m_Direction.x = 0.0f;
		}
		
		if ( m_LockY )
		{
			m_StartPosition.y = 0.0f;
			m_CurrentPosition.y = 0.0f;
			m_PreviousPosition.y = 0.0f;
			m_Direction.y = 0.0f;
		}
		
		if ( m_LockZ )
		{
			m_StartPosition.z = 0.0f;
			m_CurrentPosition.z = 0.0f;
			m_PreviousPosition.z = 0.0f;
			m_Direction.z = 0.0f;
		}
		
		// Update Absolute distance dragged
		m_AbsoluteDistanceDragged.x = m_CurrentPosition.x - m_StartPosition.x;
		m_AbsoluteDistanceDragged.y = m_CurrentPosition.y - m_StartPosition.y;
		
		// Update total distance travelled
		m_TotalMovedDistance = Vector3.Magnitude( m_StartPosition - m_CurrentPosition );
		
		// During inertia the direction from the drag is kept and only damped in FixedUpdate, and
		// the offset does not move.
		if ( m_DragState != _DragState.CalcInertia )
		{
			// Update Direction
			if ( !m_Invert )
			{
				m_OffsetPosition = m_OffsetStartPosition + ( m_CurrentPosition - m_StartPosition );
				// Normalize gives a unit vector, or zero when the touch did not move this frame.
				m_Direction = Vector3.Normalize( ( m_CurrentPosition - m_PreviousPosition ) );
			}
			else
			{
				m_OffsetPosition = m_OffsetStartPosition + ( m_StartPosition - m_CurrentPosition );
				m_Direction = Vector3.Normalize( ( m_PreviousPosition - m_CurrentPosition ) );
			}
		}
	}
	
	public bool isDragging()
	{
		if ( m_DragState == _DragState.Dragging )
		{
			return true;
		}
		
		return false;
	}
}
