using System;
using System.IO;
using fenrolio;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
	/// <summary>
	/// A 2D scene as Unity would load it: an inactive root holding an orthographic camera, the
	/// controller (made before Game, so input is read before clicks), Game with its click list and
	/// the atlas manager, whose test atlas the host loads as the editor would.
	/// </summary>
	public abstract class SceneTest : EngineTest
	{
		protected readonly GameObject m_Root;
		protected readonly CGame_Controller m_Controller;
		protected readonly Game m_Game;
		protected readonly CGenericClickList m_ClickList;
		protected readonly CAtlasManager m_Atlas;

		protected SceneTest() : this("Sprites")
		{
			m_Atlas = Atlas();
		}

		/// <summary>The scene without an atlas, its resources read from Data/_folder.</summary>
		protected SceneTest(string _folder)
		{
			Resources.Folder = Path.Combine(AppContext.BaseDirectory, "Data", _folder);
			m_Root = Make("Root");
			m_Root.SetActive(false);
			Camera camera = Make("Camera2D", m_Root).AddComponent<Camera>();
			camera.orthographic = true;
			camera.transform.position = new Vector3(0, 0, -10);
			m_Controller = Make("Controller", m_Root).AddComponent<CGame_Controller>();
			m_ClickList = Make("ClickList", m_Root).AddComponent<CGenericClickList>();
			m_Game = Make("Game", m_Root).AddComponent<Game>();
			m_Game.m_Camera2DComponent = camera;
			m_Game.m_UIData.m_DesignedScreenWidth = 1024;
			m_Game.m_UIData.m_DesignedScreenHeight = 768;
			m_Game.m_GlobalClickList = m_ClickList;
		}

		/// <summary>The atlas manager with the folder's atlas, loaded as the editor loads it.</summary>
		protected CAtlasManager Atlas()
		{
			CAtlasManager atlas = Make("Atlas", m_Root).AddComponent<CAtlasManager>();
			atlas.AddSheetData((TextAsset)Resources.Load("atlas", typeof(TextAsset)), string.Empty);
			atlas.LoadAtlasData();
			return atlas;
		}

		/// <summary>A sprite of an atlas image, built as the editor builds it when the image is chosen.</summary>
		protected CSpriteQuad Sprite(string _name, string _image, Vector3 _position)
		{
			return Sprite(_name, m_Root, _image, _position);
		}

		protected CSpriteQuad Sprite(string _name, GameObject _parent, string _image, Vector3 _position)
		{
			GameObject go = Make(_name, _parent);
			go.transform.position = _position;
			CSpriteQuad quad = go.AddComponent<CSpriteQuad>();
			quad.m_Misc.m_Filename = _image;
			quad.Generate();
			return quad;
		}

		/// <summary>Activates the scene and runs the given number of frames.</summary>
		protected void Play(int _frames = 1)
		{
			m_Root.SetActive(true);
			Engine.Frames(_frames);
		}

		protected static void Near(Vector3 _expected, Vector3 _actual)
		{
			Vector3 d = _expected - _actual;
			Assert.True(Math.Abs(d.x) + Math.Abs(d.y) + Math.Abs(d.z) < 0.001f, "expected " + _expected + ", got " + _actual);
		}

		protected static Bounds BoundsOf(CSpriteQuad _quad)
		{
			return _quad.m_ActualGameObject.GetComponent<Renderer>().bounds;
		}
	}

	public class SpriteTests : SceneTest
	{
		private static Vector2[] UVs(CSpriteQuad _quad)
		{
			return _quad.m_ActualGameObject.GetComponent<MeshFilter>().sharedMesh.uv;
		}

		[Fact]
		public void SpriteBuildsFromAtlasImageAndSwapsIt()
		{
			CSpriteQuad btn = Sprite("Btn", "BTN", new Vector3(100, 50, 0));
			Play(10);

			Bounds b = BoundsOf(btn);
			Assert.Equal(new Vector3(100, 50, 0), b.center);
			Assert.Equal(new Vector3(64, 32, 0), b.size);
			// Atlas UV (0,0,0.25,0.125) with V flipped: top-left of the quad at V 1, bottom-right at 0.875.
			Assert.Equal(new Vector2(0, 1), UVs(btn)[0]);
			Assert.Equal(new Vector2(0.25f, 0.875f), UVs(btn)[2]);
			Texture sheet = btn.m_ActualGameObject.GetComponent<Renderer>().sharedMaterial.mainTexture;
			Assert.Equal(256, sheet.width);

			Message(btn, "UpdateResource", "ui/ball_red.png").Send(null);
			Assert.Equal(new Vector3(30, 30, 0), BoundsOf(btn).size);
			Assert.Equal(0.25f, UVs(btn)[0].x, 3);
			Message(btn, "UpdateResource", "missing.png").Send(null);
			Assert.Equal("ui/ball_red.png", btn.m_Misc.m_Filename);
		}

		[Fact]
		public void AtlasLoadsSheetsAndImagesAndFindsThem()
		{
			m_Atlas.LoadAtlasData();
			Assert.Equal(3, m_Atlas.m_ImageData.Count);
			Assert.Equal(3, m_Atlas.m_AtlasData[0].m_TotalImages);
			Assert.Equal("Sheet_1", m_Atlas.m_MaterialData[0].m_Material.name);

			CImageData btn = m_Atlas.Get("Btn.PNG", false);
			Assert.Equal("btn.png", btn.m_Filename);
			Assert.Equal(new Vector4(0, 0.875f, 0.25f, 1), btn.m_MetaData.m_UV);
			Assert.Null(m_Atlas.Get("ball_red.png", false));
			Assert.Equal("ui/ball_red.png", m_Atlas.Get("ball_red", true).m_Filename);
			Assert.True(m_Atlas.DoesImageExist("TALL.png"));
			Assert.False(m_Atlas.DoesImageExist("tall"));
			Assert.Equal(2, m_Atlas.GetImageIDFromFilename("tall.png"));
			Assert.Equal("ui/ball_red.png", m_Atlas.FindImageViaSheetPosition(new Vector2(94, 30), 0).m_Filename);

			// Another atlas added and loaded as documented: IDs from filenames reach the new images.
			m_Atlas.AddSheetData((TextAsset)Resources.Load("atlas", typeof(TextAsset)), string.Empty);
			m_Atlas.LoadSheetData();
			Assert.Equal(6, m_Atlas.m_ImageData.Count);
			CImageData tall = m_Atlas.GetImageDataFromID(m_Atlas.GetImageIDFromFilename("tall.png"));
			Assert.Equal(0, m_Atlas.GetMaterialIDFromImageMaterial(tall.m_SheetData.m_Material));
		}

		[Fact]
		public void BuildsWithoutImageMaterialOrQuadDataDoNotThrow()
		{
			// An image the atlas lacks: the build logs and leaves no quad.
			CSpriteQuad gone = Sprite("Gone", "missing.png", Vector3.zero);
			Assert.Null(gone.m_ActualGameObject);

			// A sheet without a material still gives the quad its size.
			m_Atlas.Get("btn.png", false).m_SheetData.m_Material = null;
			CSpriteQuad bare = Sprite("Bare", "btn", Vector3.zero);
			Assert.Equal(new Vector3(64, 32, 0), BoundsOf(bare).size);

			// Quad data lost while its object exists: the next inspector update builds it again.
			bare.m_InternalQuadData = null;
			bare.UpdateObjectFromInspector();
			Assert.Equal(new Vector3(64, 32, 0), BoundsOf(bare).size);
		}

		[Theory]
		[InlineData(enums._ORIGIN.TopLeft, enums._ORIGIN.TopLeft, 0, -512 + 32, 384 - 16)]
		[InlineData(enums._ORIGIN.BottomRight, enums._ORIGIN.Center, 0, 512, -384)]
		[InlineData(enums._ORIGIN.TopCenter, enums._ORIGIN.TopCenter, 0, 0, 384 - 16)]
		[InlineData(enums._ORIGIN.BottomCenter, enums._ORIGIN.BottomCenter, 10, 10, -384 + 16 + 10)]
		[InlineData(enums._ORIGIN.WorldSpace, enums._ORIGIN.BottomLeft, 10, 100 + 32, 50 + 16)]
		public void AnchorAndOriginPlaceTheQuad(enums._ORIGIN _anchor, enums._ORIGIN _origin, float _offset, float _x, float _y)
		{
			CSpriteQuad btn = Sprite("Btn", "btn", new Vector3(100, 50, 0));
			btn.m_Anchor = _anchor;
			btn.m_Origin = _origin;
			btn.m_Transforms.m_OffsetPosition = new Vector3(_offset, _offset, 0);
			Play();
			Assert.Equal(new Vector3(_x, _y, 0), BoundsOf(btn).center);
		}

		[Fact]
		public void InspectorValuesShapeTheQuad()
		{
			CSpriteQuad btn = Sprite("Btn", "btn", Vector3.zero);
			btn.m_Transforms.m_Rotation = 90;
			btn.m_Transforms.m_ScaleOverride = 2;
			btn.m_Transforms.m_AddToSize = new Vector2(0, 8);
			btn.m_ColourAndMaterial.m_Colour = new Color(1, 0, 0, 0.8f);
			btn.m_ColourAndMaterial.m_MaxAlpha = 0.5f;
			CSpriteQuad tall = Sprite("Tall", "tall.png", Vector3.zero);
			tall.m_UVSettings.m_Override = new Vector4(0, 0, 1, 1);
			tall.m_UVSettings.m_Padding = new Vector4(0.1f, 0.2f, 0.3f, 0.4f);
			Play(6);

			// (64, 32 + 8) * 2, turned a quarter.
			Near(new Vector3(80, 128, 0), BoundsOf(btn).size);
			Color colour = btn.m_ActualGameObject.GetComponent<MeshFilter>().sharedMesh.colors[0];
			Assert.Equal(new Color(1, 0, 0, 0.5f), colour);
			// Message arguments are dotted decimals in any locale.
			UseCommaDecimals();
			Message(btn, "SetAlpha", "0.25").Send(null);
			Assert.Equal(0.25f, btn.m_ActualGameObject.GetComponent<MeshFilter>().sharedMesh.colors[3].a);
			// A new scale is drawn from the next frame: (64, 40) at half size, turned a quarter.
			btn.SetScale(0.5f);
			Engine.Frame();
			Near(new Vector3(20, 32, 0), BoundsOf(btn).size);

			// Packed at 90 degrees: trim 16x48 shows as 48x16.
			Assert.Equal(new Vector3(48, 16, 0), BoundsOf(tall).size);
			// The override (0,0,1,1) gives V 0 at the top and -1 at the bottom; padding insets left, bottom, right, top.
			Vector2[] uv = UVs(tall);
			Near(new Vector3(0.1f, -0.4f, 0), uv[0]);
			Near(new Vector3(0.7f, -0.8f, 0), uv[2]);
			// A rebuild that keeps the UVs (Reset) does not pad them again.
			Message(tall, "Reset").Send(null);
			Near(new Vector3(0.1f, -0.4f, 0), UVs(tall)[0]);
		}

		[Fact]
		public void ShowHideAndRefreshRebuild()
		{
			CSpriteQuad btn = Sprite("Btn", "btn", Vector3.zero);
			Play(6);
			Message(btn, "Show", "hide").Send(null);
			Engine.Frame();
			Assert.False(btn.m_ActualGameObject.activeSelf);
			Message(btn, "Show", "show").Send(null);
			Engine.Frame();
			Assert.True(btn.m_ActualGameObject.activeSelf);

			GameObject old = btn.m_ActualGameObject;
			btn.m_Misc.m_Filename = "tall";
			btn.m_Transforms.m_ScaleOverride = 0.5f;
			m_Atlas.RefreshGameObjects();
			Assert.True(old == null);
			Assert.Equal(new Vector3(24, 8, 0), BoundsOf(btn).size);
			Assert.Single(btn.GetComponentsInChildren<MeshRenderer>());
		}
	}
}
