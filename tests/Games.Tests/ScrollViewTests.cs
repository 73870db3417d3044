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

		/// <summary>An item prefab: a "Background" sprite whose click sends Clicked, and a "Text" label.</summary>
		private GameObject Prefab(GameObject _parent, string _name, string _image)
		{
			GameObject item = Make(_name, _parent);
			CScrollViewItem view = item.AddComponent<CScrollViewItem>();
			CSpriteQuad background = Sprite("Background", item, _image, Vector3.zero);
			background.m_ButtonData.m_ButtonType = _ButtonType.Single;
			background.m_ButtonData.m_ClickMessages.Add(Message(view, "Clicked"));
			CBaseBitmapFont label = Label("Text", item, "x");
			label.Generate();
			CScrollViewItem.CDataItem data = new CScrollViewItem.CDataItem();
			data.m_Type = CScrollViewItem._Type.Font;
			data.m_Object = label.gameObject;
			data.m_Name = "text";
			view.m_Items.Add(data);
			return item;
		}

		/// <summary>
		/// A viewer over a 400x300 touch area at the origin, headers 200x50 and cells 100x80 in
		/// two columns, filled by CScrollViewDemo with h0, a, b, c, h1, d.
		/// </summary>
		private void Build()
		{
			Atlas();
			Fonts();
			Activate();
			GameObject prefabs = Make("Prefabs");
			prefabs.SetActive(false);
			GameObject list = Make("List");
			list.SetActive(false);
			m_Viewer = Make("Viewer", list).AddComponent<CScrollViewer>();
			m_Viewer.m_ClickList = m_ClickList;
			m_Viewer.m_ParentItem = Make("Content", list);
			m_Viewer.m_TouchArea = Sprite("Area", list, "area", Vector3.zero);
			m_Viewer.m_CameraData.m_ScrollViewTexture = new RenderTexture(400, 300, 0);
			m_Viewer.m_ContentTypes.Add(new CScrollViewContentType { m_Type = _ScrollViewContentType.Header, m_Object = Prefab(prefabs, "Header", "header"), m_Size = new Vector3(200, 50, 0) });
			m_Viewer.m_ContentTypes.Add(new CScrollViewContentType { m_Type = _ScrollViewContentType.Default, m_Object = Prefab(prefabs, "Cell", "cell"), m_Size = new Vector3(100, 80, 0) });
			m_Clicked = Label("Clicked", list, "none");
			m_Dragged = Label("Dragged", list, "none");
			m_Viewer.m_OnItemClickedMessage = Message(m_Clicked, "SetText");
			m_Viewer.m_OnItemDragStartMessage = Message(m_Dragged, "SetText");
			m_Viewer.m_OnItemDragReleaseMessage = Message(m_Dragged, "SetText", "released");
			CScrollViewDemo demo = Make("Demo", list).AddComponent<CScrollViewDemo>();
			demo.m_ScrollViewer = m_Viewer;
			foreach (string text in new[] { "h0", "a", "b", "c", "h1", "d" })
			{
				CScrollViewDemoContent content = new CScrollViewDemoContent();
				content.m_Type = text[0] == 'h' ? _ScrollViewContentType.Header : _ScrollViewContentType.Default;
				content.m_ContentName = "Text";
				content.m_Text = text;
				demo.m_DemoContent.Add(content);
			}
			list.SetActive(true);
			Engine.Frames(6);
		}

		/// <summary>The items' local positions and active flags, one "x,y" or "-" an item.</summary>
		private string Layout()
		{
			string layout = string.Empty;
			foreach (CScrollViewItem item in m_Viewer.m_Items)
			{
				Vector3 p = item.transform.localPosition;
				layout += item.gameObject.activeSelf ? " " + p.x + "," + p.y : " -";
			}
			return layout.Trim();
		}

		private static void Tap(float _worldX, float _worldY)
		{
			Finger(TouchPhase.Began, _worldX + 512, _worldY + 384);
			Finger(TouchPhase.Ended, _worldX + 512, _worldY + 384);
		}

		[Fact]
		public void DemoFillsRowsAndHeadersAndAHeaderTapCollapsesItsItems()
		{
			Build();
			Assert.Equal("0,0 0,-50 100,-50 0,-130 0,-210 0,-260", Layout());
			Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, m_Viewer.m_Items.ConvertAll(i => i.m_ID).ToArray());
			Assert.Same(m_Viewer.m_Items[2], m_Viewer.GetContentItem("text", "B"));
			Assert.Equal(340.0f, m_Viewer.m_MaxScrollViewArea.y);
			Camera camera = m_Viewer.GetComponent<Camera>();
			Assert.True(camera.orthographic);
			Assert.Equal(512.0f, camera.orthographicSize);
			Assert.Equal(1 << 25, camera.cullingMask);
			Assert.Same(m_Viewer.m_CameraData.m_ScrollViewTexture, camera.targetTexture);

			Tap(0, 0);
			Assert.False(m_Viewer.m_Items[0].m_Expanded);
			Assert.Equal("0,0 - - - 0,-50 0,-100", Layout());
			Assert.Equal("0,-1", m_Clicked.m_DefaultText);
			Assert.Equal(180.0f, m_Viewer.m_MaxScrollViewArea.y);

			Tap(0, 0);
			Assert.Equal("0,0 0,-50 100,-50 0,-130 0,-210 0,-260", Layout());
			Assert.Equal("0,0", m_Clicked.m_DefaultText);
		}

		[Fact]
		public void InsertedItemsTakeTheirPlaceAndANewID()
		{
			Build();
			CScrollViewItem inserted = m_Viewer.InsertAfter(m_Viewer.m_Items[1], _ScrollViewContentType.Default);
			CScrollViewItem appended = m_Viewer.InsertAfter(null, _ScrollViewContentType.Header);
			m_Viewer.UpdateScrollViewItems();

			Assert.Same(inserted, m_Viewer.m_Items[2]);
			Assert.Same(appended, m_Viewer.m_Items[7]);
			Assert.Equal(new[] { 0, 1, 6, 2, 3, 4, 5, 7 }, m_Viewer.m_Items.ConvertAll(i => i.m_ID).ToArray());
			Assert.Same(inserted, m_Viewer.GetItemViaID(6));
			Assert.Equal("0,0 0,-50 100,-50 0,-130 100,-130 0,-210 0,-260 0,-340", Layout());
		}

		[Fact]
		public void DragSendsTheItemIDAndReleasesOnceWhenTheTouchEnds()
		{
			Build();
			Finger(TouchPhase.Began, 1000, 700);
			Message(m_Viewer.m_Items[3], "StartDrag").Send(null);
			Message(m_Viewer.m_Items[5], "StartDrag").Send(null);
			Finger(TouchPhase.Moved, 990, 700);
			Assert.Equal("3", m_Dragged.m_DefaultText);
			Assert.Same(m_Viewer.m_Items[3], m_Viewer.m_ItemBeingDragged);

			Finger(TouchPhase.Ended, 990, 700);
			Assert.Equal("released", m_Dragged.m_DefaultText);
			Assert.Null(m_Viewer.m_ItemBeingDragged);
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
		}

		[Fact]
		public void ScrollViewAddsAndClearsItems()
		{
			ScrollView view = Make("View").AddComponent<ScrollView>();
			view.m_ContentItem = Make("Item");
			Make("Icon", view.m_ContentItem);
			view.m_ChildObject = Make("Children");
			view.m_ChildObject.transform.position = new Vector3(5, 5, 0);
			GameObject first = view.AddGameItem(new Vector3(10, 20, 0));
			view.AddGameItem(new Vector3(10, -60, 0));

			Assert.Equal(2, view.m_ChildObject.transform.childCount);
			Assert.Same(view.m_ChildObject.transform, first.transform.parent);
			Near(new Vector3(10, 20, 0), first.transform.position);
			Assert.Equal("Icon", first.transform.GetChild(0).name);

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
				CItemHeaderData data = new CItemHeaderData();
				data.m_ItemName = name;
				data.m_Text = Make(name).AddComponent<Text>();
				header.m_Data.Add(data);
			}
			Assert.Same(header.m_Data[1], header.Get("score"));
			Assert.Same(header.m_Data[2], header.Get("HIGH"));
			Assert.Null(header.Get("lives"));
		}
	}
}
