/*
 * Lays out, scrolls and renders a list of prefab-based items. The add methods instantiate a
 * content type's prefab under m_ParentItem, register its background child with the click list and
 * give it a rising ID. UpdateScrollViewItems places every visible item in rows of up to
 * m_MaxColumns, shifted by the scroll offset. Update moves that offset while a touch swipes inside
 * the touch area, and FixedUpdate eases it back toward its limits when nothing touches. During the
 * first fixed steps, FixedUpdate also adds an orthographic camera that draws the item layer into a
 * render texture. Item clicks and drag starts go out as messages carrying IDs.
 */
using UnityEngine;
using static enums;
using System.Collections.Generic;
using System;

namespace UI
{
	public class CScrollViewer : MonoBehaviour
	{
		#region PUBLIC VARIABLES
		public enums._DIRECTION m_ScrollDirection = enums._DIRECTION.Vertical;
		public bool m_Snapback = true;
		
		public CGenericClickList m_ClickList;
		public GameObject m_ParentItem;
		public CSpriteQuad m_TouchArea;
		/// <summary>
		/// Items per row before layout wraps; headers, and an entry right before a header, also end
		/// their row.
		/// </summary>
		public int m_MaxColumns = 2;
		
		/// <summary>
		/// Visible size of the scroll area, taken in Start from the touch area's original quad
		/// size; snap back compares the content extent against it.
		/// </summary>
		[HideInInspector]
		public UnityEngine.Vector2 m_ActualScrollArea = UnityEngine.Vector2.zero;
		/// <summary>
		/// Extent of the laid-out content along the scroll axis, rewritten by every
		/// UpdateScrollViewItems pass.
		/// </summary>
		[HideInInspector]
		public UnityEngine.Vector2 m_MaxScrollViewArea = UnityEngine.Vector2.zero;
		/// <summary>
		/// Scroll offset added to every item's local position. At Start its inspector value becomes
		/// the rest position, and it is then replaced by the touch area's world position.
		/// </summary>
		public UnityEngine.Vector3 m_OffsetPosition = UnityEngine.Vector3.zero;
		
		/// <summary>
		/// store the last clicked item
		/// </summary>
		[HideInInspector]
		public CScrollViewItem m_LastClickedItem = null;
		
		/// <summary>
		/// the item that's currently being dragged
		/// </summary>
		[HideInInspector]
		public CScrollViewItem m_ItemBeingDragged = null;
		public CScrollViewCameraData m_CameraData = new CScrollViewCameraData();
		/// <summary>
		/// Clicks send "newID,previousID", drag starts send the item's ID, and drag release sends
		/// no arguments.
		/// </summary>
		public ComponentMessenger.MessageData m_OnItemClickedMessage = new ComponentMessenger.MessageData();
		public ComponentMessenger.MessageData m_OnItemDragStartMessage = new ComponentMessenger.MessageData();
		public ComponentMessenger.MessageData m_OnItemDragReleaseMessage = new ComponentMessenger.MessageData();
		
		/// <summary>
		/// Type lookups take the first entry whose m_Type matches.
		/// </summary>
		public List<CScrollViewContentType> m_ContentTypes = new List<CScrollViewContentType>();
		/// <summary>
		/// List order is layout order; each entry's m_ItemType must be set, as the add methods do,
		/// before a layout pass reads it.
		/// </summary>
		public List<CScrollViewItem> m_Items = new List<CScrollViewItem>();
		#endregion
		
		#region PRIVATE VARIABLES
		/// <summary>
		/// World position of m_ParentItem at Start; every row begins at its x.
		/// </summary>
		private UnityEngine.Vector3 m_StartPosition = UnityEngine.Vector3.zero;
		/// <summary>
		/// Layout cursor, rewound by StartToAddContent and advanced by each visible item.
		/// </summary>
		private UnityEngine.Vector3 m_CurrentPosition = UnityEngine.Vector3.zero;
		/// <summary>
		/// Items placed so far in the current row.
		/// </summary>
		private int m_InternalColumnCount = 0;
		/// <summary>
		/// Rest position for snap back. Scrolling below it is pulled back, and so is scrolling past
		/// it plus the content's overflow beyond the view.
		/// </summary>
		private UnityEngine.Vector3 m_StoredScrollPosition = UnityEngine.Vector3.zero;
		/// <summary>
		/// World point of the first touch in the previous frame, so a drag moves the offset by the
		/// distance the touch moved since then.
		/// </summary>
		private UnityEngine.Vector3 m_PreviousTouchPosition = UnityEngine.Vector3.zero;

		private Camera m_InternalCamera = null;
		/// <summary>
		/// Number of fixed steps that force the touch area active and make sure the camera exists.
		/// </summary>
		private int m_SetupFramesLeft = 5;
		/// <summary>
		/// Next ID to hand out; only ClearAssetObjects resets it, together with emptying m_Items,
		/// so IDs stay unique within the list.
		/// </summary>
		private int m_AssetID = 0;
		
		/// <summary>
		/// Distance at which an easing pull counts as arrived.
		/// </summary>
		private float m_BiasCheck = 0.05f;
		#endregion
		
		/// <summary>
		/// Start this instance.
		/// Should only be set if the camera is setup correctly
		/// </summary>
		private void Start()
		{
			// Needs m_ParentItem and m_TouchArea with its quad data in place. The stored rest
			// position must be read before m_OffsetPosition is overwritten two lines below.
			m_StartPosition = m_ParentItem.transform.position;
			m_ActualScrollArea = m_TouchArea.m_InternalQuadData.m_OriginalSize;
			
			m_StoredScrollPosition = m_OffsetPosition;
			
			m_OffsetPosition = m_TouchArea.m_InternalQuadData.m_GameObject.transform.position;
		}
		
		/// <summary>
		/// Processes the generic clicks.
		/// </summary>
		public void ProcessGenericClicks()
		{
			
		}
		
		/// <summary>
		/// Update this instance.
		/// </summary>
		private void Update()
		{
			// With no active touch, any drag in progress ends here, and the release message goes
			// out once because the dragged item is cleared with it.
			if (CGame_Controller.Instance.Touch == null)
			{
				if (m_ItemBeingDragged != null)
				{
					m_ItemBeingDragged = null;
					m_OnItemDragReleaseMessage.Send(null);
				}
				return;
			}
			
			// The first frame of a touch (still Pressing) only records its point, so a new touch
			// does not jump by the distance from where the last one ended.
			if (Util.IsClickWithinArea(CGame_Controller.Instance.ConvertedPos[0], m_TouchArea.m_InternalQuadData.m_GameObject) &&
			    CGame_Controller.Instance.Touch.m_PrevState == CGame_Controller._STATE.Swiping)
			{
				// Only the scroll axis moves; e.g. a touch going from y 100 to 112 in vertical
				// mode raises the offset by 12 and relays out at once.
				UnityEngine.Vector3 _moved = CGame_Controller.Instance.ConvertedPos[0] - m_PreviousTouchPosition;
				
				if (m_ScrollDirection == enums._DIRECTION.Vertical)
				{
					m_OffsetPosition.y += _moved.y;
				}
				else if (m_ScrollDirection == enums._DIRECTION.Horizontal)
				{
					m_OffsetPosition.x += _moved.x;
				}
				
				UpdateScrollViewItems();
			}
			
			// Stored on every touched frame, inside the area or not, so the next frame's delta
			// covers one frame only.
			m_PreviousTouchPosition = CGame_Controller.Instance.ConvertedPos[0];
		}
		
		/// <summary>
		/// Checks the vertical snap back.
		/// </summary>
		private void CheckVerticalSnapBack()
		{
			// Eases the offset back by 40% of the remaining gap per call. Example: rest y 0, view
			// height 100 and content height 300 give an upper limit of 200, and an offset of 250
			// moves to 230, then 218, then 210.8.
			bool _add = false;
			if (m_MaxScrollViewArea.y > m_ActualScrollArea.y)
			{
				float _difference = Mathf.Abs(m_ActualScrollArea.y - m_MaxScrollViewArea.y);
				
				float _checkAmount = m_StoredScrollPosition.y + _difference;
				
				if (m_OffsetPosition.y  > _checkAmount)
				{
					float _leftOverDiff = _checkAmount - m_OffsetPosition.y;
					// Within m_BiasCheck of the limit, the offset jumps onto it before the last
					// small step is added; the zero test keeps an exact hit out of this branch.
					if (_leftOverDiff != 0 && _leftOverDiff >= -m_BiasCheck && _leftOverDiff <= m_BiasCheck)
					{
						m_OffsetPosition.y = _checkAmount;
					}
					
					m_OffsetPosition.y += (_leftOverDiff * 0.4f);
					UpdateScrollViewItems();
					// Marks that the upper limit applied, so the lower checks are skipped for this
					// call.
					_add = true;
				}
			}
			
			if (!_add)
			{
				// Below the rest position the offset is pulled up toward it; once within the bias,
				// the rest position takes the current offset instead.
				if (m_OffsetPosition.y < m_StoredScrollPosition.y)
				{
					float _leftOverDiff = m_StoredScrollPosition.y - m_OffsetPosition.y;
					if (_leftOverDiff != 0 && _leftOverDiff >= -m_BiasCheck && _leftOverDiff <= m_BiasCheck)
					{
						m_StoredScrollPosition.y = m_OffsetPosition.y;
					}
					
					m_OffsetPosition.y += (_leftOverDiff * 0.4f);
					UpdateScrollViewItems();
				}
				else if (m_MaxScrollViewArea.y < m_ActualScrollArea.y && m_OffsetPosition.y > m_StoredScrollPosition.y)
				{
					// Content shorter than the view leaves nothing to scroll, so any offset above
					// rest is pulled back down the same way.
					float _leftOverDiff = m_StoredScrollPosition.y - m_OffsetPosition.y;
					if (_leftOverDiff != 0 && _leftOverDiff >= -m_BiasCheck && _leftOverDiff <= m_BiasCheck)
					{
						m_StoredScrollPosition.y = m_OffsetPosition.y;
					}
					
					m_OffsetPosition.y += (_leftOverDiff * 0.4f);
					UpdateScrollViewItems();
				}
			}
		}

		/// <summary>
		/// Checks the horizontal snap back.
		/// </summary>
		private void CheckHorizontalSnapBack()
		{
			// Mirrors the vertical version along x. The overflow limit is compared on magnitudes,
			// and the rest position acts as an upper bound on the offset.
			bool _add = false;
			if (m_MaxScrollViewArea.x > m_ActualScrollArea.x)
			{
				float _difference = Mathf.Abs(m_ActualScrollArea.x - m_MaxScrollViewArea.x);
				
				float _checkAmount = Mathf.Abs(m_StoredScrollPosition.x) + _difference;
				
				if (Mathf.Abs(m_OffsetPosition.x) > _checkAmount)
				{
					float _leftOverDiff = Mathf.Abs(m_OffsetPosition.x) - _checkAmount;
					if (_leftOverDiff != 0 && _leftOverDiff >= -m_BiasCheck && _leftOverDiff <= m_BiasCheck)
					{
						m_OffsetPosition.x = -_checkAmount;
					}
					
					m_OffsetPosition.x += (_leftOverDiff * 0.4f);
					UpdateScrollViewItems();
					_add = true;
				}
			}
			
			if (!_add)
			{
				if (m_OffsetPosition.x > m_StoredScrollPosition.x)
				{
					float _leftOverDiff = m_StoredScrollPosition.x - m_OffsetPosition.x;
					if (_leftOverDiff != 0 && _leftOverDiff >= -m_BiasCheck && _leftOverDiff <= m_BiasCheck)
					{
						m_StoredScrollPosition.x = m_OffsetPosition.x;
					}
					
					m_OffsetPosition.x += (_leftOverDiff * 0.4f);
					UpdateScrollViewItems();
				}
				else if (m_MaxScrollViewArea.x < m_ActualScrollArea.x && m_OffsetPosition.x < m_StoredScrollPosition.x)
				{
					float _leftOverDiff = m_StoredScrollPosition.x - m_OffsetPosition.x;
					if (_leftOverDiff != 0 && _leftOverDiff >= -m_BiasCheck && _leftOverDiff <= m_BiasCheck)
					{
						m_StoredScrollPosition.x = m_OffsetPosition.x;
					}
					
					m_OffsetPosition.x += (_leftOverDiff * 0.4f);
					UpdateScrollViewItems();
				}
			}
		}
		
		/// <summary>
		/// Checks the snap back.
		/// </summary>
		private void CheckSnapBack()
		{
			// Directions other than vertical and horizontal get no snap back.
			if (m_ScrollDirection == enums._DIRECTION.Vertical)
			{
				CheckVerticalSnapBack();
			}
			else if (m_ScrollDirection == enums._DIRECTION.Horizontal)
			{
				CheckHorizontalSnapBack();
			}
		}
		
		/// <summary>
		/// Snaps back while untouched, follows the touch area and sets up the camera in the first frames.
		/// </summary>
		private void FixedUpdate()
		{
			// Snap back runs only while nothing touches, so it never works against a swipe.
			if (m_Snapback == true && CGame_Controller.Instance.Touch == null)
			{
				CheckSnapBack();
			}
			
			if (m_TouchArea.gameObject.activeSelf)
			{
				// Keeps this object, and so the camera added to it, centred on the touch area in x
				// and level with its origin in y, at z 0.
				UnityEngine.Bounds _bounds = m_TouchArea.m_InternalQuadData.m_Renderer.bounds;
				UnityEngine.Vector3 _origin = m_TouchArea.m_InternalQuadData.m_GameObject.transform.position;
				transform.position = new Vector3(_bounds.center.x, _origin.y, 0f);
			}
			
			if (m_SetupFramesLeft > 0)
			{
				// Counts down over the first five fixed steps; each of them re-activates the touch
				// area.
				m_SetupFramesLeft--;
				m_TouchArea.gameObject.SetActive(true);
				
				if (m_InternalCamera == null)
				{
					// Added once; the null check keeps the later setup steps from adding more
					// cameras.
					m_InternalCamera = gameObject.AddComponent<Camera>();
					m_InternalCamera.clearFlags = CameraClearFlags.SolidColor;
					m_InternalCamera.backgroundColor = new Color(1f, 1f, 1f, 0f);
					m_InternalCamera.orthographic = true;
					m_InternalCamera.orthographicSize = m_CameraData.m_OrthoSize;
					m_InternalCamera.depth = 2;
					// Draws only the layer numbered m_CameraLayerID (25 by default) into the
					// render texture; the clear colour has zero alpha, so areas nothing covers
					// stay transparent.
					m_InternalCamera.cullingMask = 1 << m_CameraData.m_CameraLayerID;
					m_InternalCamera.farClipPlane = 500f;
					// A negative near plane lets the orthographic camera draw objects on both
					// sides of its own z.
					m_InternalCamera.nearClipPlane = -500f;
					m_InternalCamera.renderingPath = RenderingPath.VertexLit;
					m_InternalCamera.useOcclusionCulling = false;
					m_InternalCamera.hdr = false;
					m_InternalCamera.targetTexture = m_CameraData.m_ScrollViewTexture;	
				}
			}
		}
		#region PUBLIC FUNCTIONS
		/// <summary>
		/// Starts to add content.
		/// </summary>
		public void StartToAddContent()
		{
			// Rewinds the layout cursor to the parent's start and opens a new row;
			// UpdateScrollViewItems calls this at the start of every pass.
			m_CurrentPosition = m_StartPosition;
			m_InternalColumnCount = 0;
		}
		
		/// <summary>
		/// Clears the asset objects.
		/// </summary>
		public void ClearAssetObjects()
		{
			// Destroys each item's instantiated root and empties the list; IDs restart at 0
			// afterwards.
			int _itemCount = m_Items.Count;
			
			for (int i = 0; i < _itemCount; ++i)
			{
				Destroy(m_Items[i].m_ActualObject);
			}
			
			m_Items.Clear();
			m_AssetID = 0;
		}

		/// <summary>
		/// Gets the content item.
		/// </summary>
		/// <returns>The content item.</returns>
		/// <param name="_itemname">Itemname.</param>
		/// <param name="_text">Text.</param>
		public CScrollViewItem GetContentItem(string _itemname, string _text)
		{
			// Text matching ignores case, while _itemname must equal m_Name exactly. Returns the
			// first item, in list order, with an entry of that name whose font's first string
			// equals the text, or null if there is none. Each entry with that name needs a
			// non-null m_Object.
			_text = _text.ToLower();
			
			CScrollViewItem _item = null;
			
			for (int i = 0; i < m_Items.Count; ++i)
			{
				_item = m_Items[i];
				for (int j = 0; j < _item.m_Items.Count; ++j)
				{
					if (_item.m_Items[j].m_Name == _itemname)
					{
						CBaseBitmapFont _font = _item.m_Items[j].m_Object.GetComponent<CBaseBitmapFont>();
						
						if (_font != null && _font.Strings.Count >0 && _font.Strings[0].m_Text.ToLower() == _text)	
						{
								return _item;
						}
					}
				}
			}
			
			return null;
		}
		
		
		/// <summary>
		/// Insert the specified list item after the specified item.
		/// </summary>
		/// <param name="_scrollviewitem">Scrollview item where the list item is to be added.</param>
		/// <param name="_type">List Item Type.</param>
		public CScrollViewItem InsertAfter(CScrollViewItem _scrollviewitem, UI._ScrollViewContentType _type)
		{
			CScrollViewContentType _content = null;
			
			int i;
			for (i = 0; i < m_ContentTypes.Count; ++i)
			{
				if (m_ContentTypes[i].m_Type == _type)
				{
					_content = m_ContentTypes[i];
					break;
				}
			}
			
			// _type must appear in m_ContentTypes; otherwise _content stays null and this line
			// throws.
			GameObject _go = GameObject.Instantiate(_content.m_Object, Vector3.zero, Quaternion.identity) as GameObject;
			_go.SetActive(true);
			
			// Only the first child whose name contains "background", in any case, is registered
			// with the click list; if no child matches, nothing is registered.
			for (i = 0; i < _go.transform.childCount; ++i)
			{
				if (_go.transform.GetChild(i).name.IndexOf("background", System.StringComparison.OrdinalIgnoreCase) != -1)
				{
					m_ClickList.Add(_go.transform.GetChild(i).gameObject);
					break;
				}
			}
			
			bool _done = false;
			// The prefab's root must carry a CScrollViewItem, since the next line uses it.
			CScrollViewItem _newItem = _go.GetComponent<CScrollViewItem>();
			_newItem.m_ActualObject = _go;
			
			// Inserts right after _scrollviewitem, or appends when it is null or not in the list.
			// Nothing is relaid out here, so UpdateScrollViewItems must run to position the new
			// item.
			for (i = 0; i < m_Items.Count; ++i)
			{
				if (m_Items[i] == _scrollviewitem)
				{
					m_Items.Insert(i + 1, _newItem);
					_done = true;
					break;
				}
			}

			if (!_done)
			{
				m_Items.Add(_newItem);
			}
			
			_go.transform.SetParent(m_ParentItem.transform);

			_newItem.m_ItemType = _content;
			_newItem.m_ScrollViewer = this;
			// IDs rise by one per created item (0, 1, 2, ...), so an inserted item's ID says
			// nothing about its list position.
			_newItem.m_ID = m_AssetID;
			m_AssetID++;
			
			return _newItem;
		}
		
		/// <summary>
		/// Adds the content item.
		/// </summary>
		public CScrollViewItem AddContentItem(UI._ScrollViewContentType _type)
		{
			// Same steps as InsertAfter, except the item is always appended. _type must appear in
			// m_ContentTypes and the prefab root must carry a CScrollViewItem, or the instantiate
			// or the assignments below throw.
			CScrollViewContentType _content = null;
			
			int i;
			for (i = 0; i < m_ContentTypes.Count; ++i)
			{
				if (m_ContentTypes[i].m_Type == _type)
				{
					_content = m_ContentTypes[i];
					break;
				}
			}
			
			GameObject _go = GameObject.Instantiate(_content.m_Object, Vector3.zero, Quaternion.identity) as GameObject;
			_go.SetActive(true);
			
			for (i = 0; i < _go.transform.childCount; ++i)
			{
				if (_go.transform.GetChild(i).name.IndexOf("background", System.StringComparison.OrdinalIgnoreCase) != -1)
				{
					m_ClickList.Add(_go.transform.GetChild(i).gameObject);
					break;
				}
			}
			
			m_Items.Add(_go.GetComponent<CScrollViewItem>());
			_go.transform.SetParent(m_ParentItem.transform);
			m_Items[m_Items.Count - 1].m_ActualObject = _go;
			m_Items[m_Items.Count - 1].m_ItemType = _content;
			m_Items[m_Items.Count - 1].m_ScrollViewer = this;
			m_Items[m_Items.Count - 1].m_ID = m_AssetID;
			m_AssetID++;
			
			return m_Items[m_Items.Count - 1];
		}
		
		/// <summary>
		/// Modifies the scroll view text.
		/// </summary>
		/// <param name="_item">Item.</param>
		/// <param name="_dataname">Dataname.</param>
		/// <param name="_text">Text.</param>
		public void ModifyScrollViewText(ref CScrollViewItem _item, string _dataname, string _text)
		{
			// The name is lowercased before it is compared with m_Name, so only entries stored in
			// lowercase can match. Every Font entry with that name gets the text, not only the
			// first; the ref parameter is never reassigned.
			_dataname = _dataname.ToLower();
			
			for (int i = 0; i < _item.m_Items.Count; ++i)
			{
				if (_item.m_Items[i].m_Name == _dataname && _item.m_Items[i].m_Type == CScrollViewItem._Type.Font)
				{
					CBaseBitmapFont _font = _item.m_Items[i].m_Object.GetComponent<CBaseBitmapFont>();
					
					if (_font != null)
					{
						_font.Text(_text);
					}
				}
			}
		}
		
		/// <summary>
		/// Enables the object within scroll view item.
		/// </summary>
		/// <param name="_item">Item.</param>
		/// <param name="_dataname">Dataname.</param>
		/// <param name="_value">If set to <c>true</c> _value.</param>
		public void EnableObjectWithinScrollViewItem(ref CScrollViewItem _item, string _dataname, bool _value)
		{
			// Unlike the text and graphic setters, entries of any type match, and every match is
			// set.
			_dataname = _dataname.ToLower();
			
			for (int i = 0; i < _item.m_Items.Count; ++i)
			{
				if (_item.m_Items[i].m_Name == _dataname)
				{
					_item.m_Items[i].m_Object.SetActive(_value);
				}
			}
		}
		
		/// <summary>
		/// Gets the value from text.
		/// </summary>
		/// <returns>The value from text.</returns>
		/// <param name="_item">Item.</param>
		/// <param name="_dataname">Dataname.</param>
		public string GetValueFromText(ref CScrollViewItem _item, string _dataname)
		{
			// Returns m_DefaultText of the first Font entry with that name that has a font
			// component, or an empty string when there is none.
			_dataname = _dataname.ToLower();
			
			for (int i = 0; i < _item.m_Items.Count; ++i)
			{
				if (_item.m_Items[i].m_Name == _dataname && _item.m_Items[i].m_Type == CScrollViewItem._Type.Font)
				{
					CBaseBitmapFont _font = _item.m_Items[i].m_Object.GetComponent<CBaseBitmapFont>();
					
					if (_font != null)
					{
						return _font.m_DefaultText;
					}
				}
			}

			return string.Empty;
		}
		
		/// <summary>
		/// Modifies the scroll view graphic.
		/// </summary>
		/// <param name="_item">Item.</param>
		/// <param name="_dataname">Dataname.</param>
		/// <param name="_resource">Resource.</param>
		public void ModifyScrollViewGraphic(ref CScrollViewItem _item, string _dataname, string _resource)
		{
			// Each Graphic entry with a CSpriteQuad gets the new file name, and its quad is
			// deleted and regenerated so the new resource is shown.
			_dataname = _dataname.ToLower();
			
			for (int i = 0; i < _item.m_Items.Count; ++i)
			{
				if (_item.m_Items[i].m_Name == _dataname && _item.m_Items[i].m_Type == CScrollViewItem._Type.Graphic)
				{
					CSpriteQuad _quad = _item.m_Items[i].m_Object.GetComponent<CSpriteQuad>();
					
					if (_quad != null)
					{
						_quad.m_Misc.m_Filename = _resource;
						_quad.DeleteObject();
						_quad.Generate();
					}
				}
			}
		}
		
		/// <summary>
		/// Updates the scroll view items.
		/// </summary>
		public void UpdateScrollViewItems()
		{
			// Walks m_Items in order. A collapsed header hides every following non-header item up
			// to the next header, headers are always shown, and hidden items take no space.
			// Visible items fill rows left to right at cursor plus scroll offset. A row ends when
			// it holds m_MaxColumns items, after a header, or before a header. Example with
			// m_MaxColumns 2: a header of size (200, 50) then one entry of size (100, 80) puts the
			// header at the start and the entry 50 lower, giving a vertical extent of 130.
			StartToAddContent();
			int _itemCount = m_Items.Count;
			bool _hideItem = false;
			CScrollViewItem _item = null;
			CScrollViewItem _nextItem = null;
			
			UnityEngine.Vector2 _offsetSize = UnityEngine.Vector2.zero;
			
			for (int i = 0; i < _itemCount; ++i)
			{
				_item = m_Items[i];
				_nextItem = null;
				
				if (i < (_itemCount - 1))
				{
					_nextItem = m_Items[i + 1];
				}
				
				// Every item is activated first, so items under a header that was just expanded
				// show again without a separate step.
				_item.gameObject.SetActive(true);
				if (_hideItem == true && _item.m_ItemType.m_Type != UI._ScrollViewContentType.Header)
				{
					_item.gameObject.SetActive(false);
				}
				
				if (_item.m_ItemType.m_Type == UI._ScrollViewContentType.Header)
				{
					_item.gameObject.SetActive(true);
					_hideItem = false;

					if (_item.m_Expanded == false)
					{
						_hideItem = true;
					}
				}
				
				if (_hideItem == false ||  _item.m_ItemType.m_Type == UI._ScrollViewContentType.Header)
				{
					_item.transform.localPosition = m_CurrentPosition + m_OffsetPosition;
					m_InternalColumnCount++;
					
					bool _flipped = false;
					
					m_CurrentPosition.x += _item.m_ItemType.m_Size.x;
					_offsetSize.x += _item.m_ItemType.m_Size.x;
					
					// Wrapping drops the cursor by this item's height, so the row height comes
					// from the item that fills the row.
					if (m_InternalColumnCount >= m_MaxColumns)
					{
						m_InternalColumnCount = 0;
						m_CurrentPosition.x = m_StartPosition.x;
						m_CurrentPosition.y -= _item.m_ItemType.m_Size.y;
						_flipped = true;
						_offsetSize.y -= _item.m_ItemType.m_Size.y;
					}
					
					// After a header, the next item starts a new row below it.
					if (_item.m_ItemType.m_Type == UI._ScrollViewContentType.Header)
					{
						m_InternalColumnCount = 0;
						m_CurrentPosition.x = m_StartPosition.x;
						m_CurrentPosition.y -= _item.m_ItemType.m_Size.y;
						_offsetSize.y -= _item.m_ItemType.m_Size.y;
					}
					
					if (_nextItem != null)
					{
						// An entry directly before a header closes its row; if that row had just
						// wrapped, the second drop is undone so no empty row appears.
						if (_item.m_ItemType.m_Type != UI._ScrollViewContentType.Header && 
						    _nextItem.m_ItemType.m_Type == UI._ScrollViewContentType.Header)
						{
							m_InternalColumnCount = 0;
							m_CurrentPosition.x = m_StartPosition.x;
							m_CurrentPosition.y -= _item.m_ItemType.m_Size.y;
							_offsetSize.y -= _item.m_ItemType.m_Size.y;
							
							if (_flipped)
							{
								m_CurrentPosition.y += _item.m_ItemType.m_Size.y;
								_offsetSize.y += _item.m_ItemType.m_Size.y;
							}
						}
					}
					else
					{
						// The last item in the list, when visible, adds its height to the extent.
						_offsetSize.y -= _item.m_ItemType.m_Size.y;
					}
				}
			}
			
			// The vertical extent is stored as a positive height; the horizontal extent is the sum
			// of all visible widths, not one row's width.
			if (m_ScrollDirection == enums._DIRECTION.Vertical)
			{
				m_MaxScrollViewArea.y = -_offsetSize.y;
			}
			else if (m_ScrollDirection == enums._DIRECTION.Horizontal)
			{
				m_MaxScrollViewArea.x = _offsetSize.x;
			}
		}
		
		/// <summary>
		/// Starts the item drag.
		/// </summary>
		/// <param name="_item">Item.</param>
		public void StartItemDrag(CScrollViewItem _item)
		{
			// Only one drag at a time: later calls are ignored until Update clears the dragged
			// item when the touch ends.
			if (m_ItemBeingDragged == null)
			{
				m_ItemBeingDragged = _item;
				
				m_OnItemDragStartMessage.SendWithArguments(_item.m_ID.ToString());
			}
		}
		
		/// <summary>
		/// Sets the last click item.
		/// </summary>
		/// <param name="_item">Item.</param>
		public void SetLastClickItem(CScrollViewItem _item)
		{
			// The message carries the new and previous IDs, e.g. clicking item 3 after item 1
			// sends "3,1"; with no earlier click the previous ID is -1.
			int _id = -1;
			if (m_LastClickedItem != null)
			{
				_id = m_LastClickedItem.m_ID;
			}
			
			m_LastClickedItem = _item;
			
			m_OnItemClickedMessage.SendWithArguments(_item.m_ID.ToString() + "," + _id.ToString());
		}
		
		/// <summary>
		/// Gets the item with the given ID.
		/// </summary>
		/// <returns>The item, or null when no item has that ID.</returns>
		/// <param name="_id">Identifier.</param>
		public CScrollViewItem GetItemViaID(int _id)
		{
			int _count = m_Items.Count;
			
			for (int i = 0; i < _count; ++i)
			{
				if (m_Items[i].m_ID == _id)
				{
					return m_Items[i];
				}
			}
			
			return null;
		}
		#endregion
	}
}
