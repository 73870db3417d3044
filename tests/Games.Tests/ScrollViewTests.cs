/*
 * Checks CScrollViewer laying out, collapsing, inserting, dragging and scrolling items copied from
 * prefabs, plus the simpler ScrollView and CItemHeader. Build makes a 200 by 50 header and a 100
 * by 80 cell prefab, each with a clickable background and a text label, and a 400 by 300 touch
 * area rendered into a texture. It also wires three messages that write click and drag events into
 * labels. CScrollViewDemo fills the list when the inactive list object is activated, and six
 * frames let it build; Layout reduces the result to ids and positions.
 */
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
	public class ScrollViewTests : UITest
	{
		private CScrollViewer m_Viewer;
		private CBaseBitmapFont m_Clicked;
		private CBaseBitmapFont m_Dragged;

		/// <summary>An item prefab: a "Background" button sending Clicked, and a "Text" label.</summary>
		private CScrollViewContentType Prefab(GameObject _parent, _ScrollViewContentType _type, string _image, Vector3 _size)
		{
			GameObject item = Make(_image, _parent);
			CScrollViewItem view = item.AddComponent<CScrollViewItem>();
			CSpriteQuad background = Sprite("Background", item, _image, Vector3.zero);
			// A tap on the background sends Clicked to the item, which reaches
			// m_OnItemClickedMessage, as the header tap test shows.
			background.m_ButtonData.m_ButtonType = _ButtonType.Single;
			background.m_ButtonData.m_ClickMessages.Add(Message(view, "Clicked"));
			CBaseBitmapFont label = Label("Text", item, "x");
			label.Generate();
			// The label is registered under the name "text", the name GetContentItem is given in
			// the first test.
			view.m_Items.Add(new CScrollViewItem.CDataItem { m_Type = CScrollViewItem._Type.Font, m_Object = label.gameObject, m_Name = "text" });
			return new CScrollViewContentType { m_Type = _type, m_Object = item, m_Size = _size };
		}

		/// <summary>
		/// A viewer over a 400x300 touch area at the origin, headers 200x50 and cells 100x80 in two
		/// columns, filled by CScrollViewDemo with h0, a, b, c, h1, d.
		/// </summary>
		private void Build()
		{
			Atlas();
			Fonts();
			Activate();
			GameObject prefabs = Make("Prefabs");
			prefabs.SetActive(false);
			GameObject list = Make("List");
			// Configured while inactive and activated once, so the viewer and demo start with
			// every field set.
			list.SetActive(false);
			m_Viewer = Make("Viewer", list).AddComponent<CScrollViewer>();
			m_Viewer.m_ClickList = m_ClickList;
			m_Viewer.m_ParentItem = Make("Content", list);
			m_Viewer.m_TouchArea = Sprite("Area", list, "area", Vector3.zero);
			m_Viewer.m_CameraData.m_ScrollViewTexture = new RenderTexture(400, 300, 0);
			m_Viewer.m_ContentTypes.Add(Prefab(prefabs, _ScrollViewContentType.Header, "header", new Vector3(200, 50, 0)));
			m_Viewer.m_ContentTypes.Add(Prefab(prefabs, _ScrollViewContentType.Default, "cell", new Vector3(100, 80, 0)));
			m_Clicked = Label("Clicked", list, "none");
			m_Dragged = Label("Dragged", list, "none");
			m_Viewer.m_OnItemClickedMessage = Message(m_Clicked, "SetText");
			m_Viewer.m_OnItemDragStartMessage = Message(m_Dragged, "SetText");
			// The release message has a fixed argument; the click and drag-start messages are
			// expected to arrive with values from the viewer ("0,-1", "0,0", an item id).
			m_Viewer.m_OnItemDragReleaseMessage = Message(m_Dragged, "SetText", "released");
			CScrollViewDemo demo = Make("Demo", list).AddComponent<CScrollViewDemo>();
			demo.m_ScrollViewer = m_Viewer;
			foreach (string text in new[] { "h0", "a", "b", "c", "h1", "d" })
			{
				_ScrollViewContentType type = text[0] == 'h' ? _ScrollViewContentType.Header : _ScrollViewContentType.Default;
				demo.m_DemoContent.Add(new CScrollViewDemoContent { m_Type = type, m_ContentName = "Text", m_Text = text });
			}
			list.SetActive(true);
			Engine.Frames(6);
		}

		/// <summary>Each item's "id:x,y", or "id:-" when hidden.</summary>
		private string Layout()
		{
			return string.Join(" ", m_Viewer.m_Items.ConvertAll(i => i.m_ID + ":" + (i.gameObject.activeSelf ? i.transform.localPosition.x + "," + i.transform.localPosition.y : "-")));
		}

		private static void Tap(float _x, float _y)
		{
			Finger(TouchPhase.Began, _x, _y);
			Finger(TouchPhase.Ended, _x, _y);
		}

		[Fact]
		public void DemoFillsRowsAndHeadersAndAHeaderTapCollapsesItsItems()
		{
			Build();
			// Headers take a full 50-high row; cells go two to an 80-high row: a and b share y
			// -50, c starts the next row at -130, h1 follows at -210 and d at -260.
			const string expanded = "0:0,0 1:0,-50 2:100,-50 3:0,-130 4:0,-210 5:0,-260";
			Assert.Equal(expanded, Layout());
			Assert.Same(m_Viewer.m_Items[2], m_Viewer.GetContentItem("text", "B"));
			// Content height is 50 + 80 + 80 + 50 + 80 = 340.
			Assert.Equal(340.0f, m_Viewer.m_MaxScrollViewArea.y);
			Camera camera = m_Viewer.GetComponent<Camera>();
			Assert.Equal(512.0f, camera.orthographicSize);
			// The viewer's camera renders only layer 25 into the scroll view texture.
			Assert.Equal(1 << 25, camera.cullingMask);
			Assert.Same(m_Viewer.m_CameraData.m_ScrollViewTexture, camera.targetTexture);

			Tap(0, 0);
			// Tapping h0 hides the items up to the next header, so h1 moves up to -50 and d to
			// -100; the content shrinks to 50 + 50 + 80 = 180.
			Assert.Equal("0:0,0 1:- 2:- 3:- 4:0,-50 5:0,-100", Layout());
			Assert.Equal("0,-1", m_Clicked.m_DefaultText);
			Assert.Equal(180.0f, m_Viewer.m_MaxScrollViewArea.y);
			// A second tap on the header restores the full layout.
			Tap(0, 0);
			Assert.Equal(expanded, Layout());
			Assert.Equal("0,0", m_Clicked.m_DefaultText);
		}

		[Fact]
		public void InsertedItemsTakeTheirPlaceAndANewID()
		{
			Build();
			// The item inserted after id 1 gets the next unused id, 6, and sits beside it in the
			// first cell row, pushing b and c down a row; inserting after null appends a header at
			// the end with id 7.
			CScrollViewItem inserted = m_Viewer.InsertAfter(m_Viewer.m_Items[1], _ScrollViewContentType.Default);
			m_Viewer.InsertAfter(null, _ScrollViewContentType.Header);
			m_Viewer.UpdateScrollViewItems();
			Assert.Equal("0:0,0 1:0,-50 6:100,-50 2:0,-130 3:100,-130 4:0,-210 5:0,-260 7:0,-340", Layout());
			Assert.Same(inserted, m_Viewer.GetItemViaID(6));
		}

		[Fact]
		public void DragSendsTheItemIDAndReleasesOnceWhenTheTouchEnds()
		{
			Build();
			// The touch begins before StartDrag; of the two StartDrag calls, only the first is
			// reported, so the text shows item 3.
			Finger(TouchPhase.Began, 480, 300);
			Message(m_Viewer.m_Items[3], "StartDrag").Send(null);
			Message(m_Viewer.m_Items[5], "StartDrag").Send(null);
			Finger(TouchPhase.Moved, 470, 300);
			Assert.Equal("3", m_Dragged.m_DefaultText);
			// Lifting the finger sends the release once; after the label is reset, another frame
			// leaves it at "none".
			Finger(TouchPhase.Ended, 470, 300);
			Assert.Equal("released", m_Dragged.m_DefaultText);
			m_Dragged.SetText("none");
			Engine.Frame();
			Assert.Equal("none", m_Dragged.m_DefaultText);
		}

		[Fact]
		public void ScrolledPastEitherEndItSnapsBack()
		{
			Build();
			// 340 of content in a 300 high view scrolls at most 40.
			m_Viewer.m_OffsetPosition = new Vector3(0, 200, 0);
			Engine.Frames(40);
			Assert.Equal(40.0f, m_Viewer.m_OffsetPosition.y, 1);
			Assert.Equal(40.0f, m_Viewer.m_Items[0].transform.localPosition.y, 1);
			m_Viewer.m_OffsetPosition = new Vector3(0, -100, 0);
			Engine.Frames(40);
			Assert.Equal(0.0f, m_Viewer.m_OffsetPosition.y, 1);

			// A touch dragged up 200 inside the area carries the items up with it, not sideways,
			// then they snap back.
			Finger(TouchPhase.Began, 150, -100);
			Finger(TouchPhase.Moved, 100, 0);
			Finger(TouchPhase.Moved, 50, 100);
			// While the finger is held the items follow its full 200 upward travel, beyond the 40
			// limit, and settle back only after release.
			Assert.Equal(200.0f, m_Viewer.m_Items[0].transform.localPosition.y, 0);
			Assert.Equal(0.0f, m_Viewer.m_Items[0].transform.localPosition.x);
			Finger(TouchPhase.Ended, 50, 100);
			Engine.Frames(40);
			Assert.Equal(40.0f, m_Viewer.m_Items[0].transform.localPosition.y, 0);
		}

		[Fact]
		public void ScrollViewAddsAndClearsItems()
		{
			ScrollView view = Make("View").AddComponent<ScrollView>();
			view.m_ContentItem = Make("Item");
			view.m_ChildObject = Make("Children");
			view.m_ChildObject.transform.position = new Vector3(5, 5, 0);
			// Each call adds one more child under m_ChildObject, placed at the given world
			// position despite the parent's (5, 5).
			view.AddGameItem(new Vector3(10, -60, 0));
			GameObject second = view.AddGameItem(new Vector3(10, 20, 0));
			Assert.Same(second.transform, view.m_ChildObject.transform.GetChild(1));
			Near(new Vector3(10, 20, 0), second.transform.position);

			// The children are gone by the end of the frame, so the count is checked after one.
			view.ClearItems();
			Engine.Frame();
			Assert.Equal(0, view.m_ChildObject.transform.childCount);
		}

		[Fact]
		public void ItemHeaderFindsTheFirstNameContainingTheQuery()
		{
			CItemHeader header = Make("Header").AddComponent<CItemHeader>();
			foreach (string name in new[] { "Title", "Score Label", "High Score" })
			{
				header.m_Data.Add(new CItemHeaderData { m_ItemName = name, m_Text = Make(name).AddComponent<Text>() });
			}
			// The match ignores case and takes the first entry in list order: "score" finds "Score
			// Label" before "High Score", and a query matching no name gives null.
			Assert.Same(header.m_Data[1], header.Get("score"));
			Assert.Same(header.m_Data[2], header.Get("HIGH"));
			Assert.Null(header.Get("lives"));
		}
	}
}
