using System;
using System.IO;
using fenrolio;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
	/// <summary>
	/// Base of the UI tests: an inactive scene root with an orthographic camera (screen 512,384 at
	/// the world origin), CGame_Controller and Game with its click list; atlas and fonts from
	/// Data/UI on demand, loaded and built as the editor leaves them.
	/// </summary>
	public abstract class UITest : EngineTest
	{
		protected readonly GameObject m_Root;
		protected readonly CGenericClickList m_ClickList;

		protected UITest()
		{
			Resources.Folder = Path.Combine(AppContext.BaseDirectory, "Data", "UI");
			m_Root = Make("Scene");
			m_Root.SetActive(false);
			Camera camera = Make("Camera", m_Root).AddComponent<Camera>();
			camera.orthographic = true;
			Make("Controller", m_Root).AddComponent<CGame_Controller>();
			GameObject go = Make("Game", m_Root);
			m_ClickList = go.AddComponent<CGenericClickList>();
			Game game = go.AddComponent<Game>();
			game.m_Camera2DComponent = camera;
			game.m_UIData.m_DesignedScreenWidth = 1024;
			game.m_UIData.m_DesignedScreenHeight = 768;
			game.m_GlobalClickList = m_ClickList;
		}

		protected void Atlas()
		{
			CAtlasManager atlas = Make("Atlas", m_Root).AddComponent<CAtlasManager>();
			atlas.AddSheetData((TextAsset)Resources.Load("atlas", typeof(TextAsset)), string.Empty);
			atlas.LoadAtlasData();
		}

		/// <summary>One font, "font", from fontdata.xml.</summary>
		protected void Fonts()
		{
			CFontManager.CFontData font = new CFontManager.CFontData();
			font.m_Name = "font";
			font.m_FontXmlFile.name = "fontdata";
			Make("Fonts", m_Root).AddComponent<CFontManager>().m_Fonts.Add(font);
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

		protected CBaseBitmapFont Label(string _name, GameObject _parent, string _text)
		{
			CBaseBitmapFont label = Make(_name, _parent).AddComponent<CBaseBitmapFont>();
			label.m_FontName = "font";
			label.m_DefaultText = _text;
			return label;
		}

		protected void Activate()
		{
			m_Root.SetActive(true);
			Engine.Frames(6);
		}

		protected static void Near(Vector3 _expected, Vector3 _actual)
		{
			Assert.True(Vector3.Magnitude(_expected - _actual) < 0.01f, "expected " + _expected + ", got " + _actual);
		}

		/// <summary>Finger 0 over world point X,Y in the given phase for one frame.</summary>
		protected static void Finger(TouchPhase _phase, float _x, float _y)
		{
			Touch touch = new Touch();
			touch.phase = _phase;
			touch.position = new Vector2(_x + 512, _y + 384);
			Engine.SetTouches(touch);
			Engine.Frame();
		}
	}
}
