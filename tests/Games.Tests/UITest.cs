using System;
using System.IO;
using fenrolio;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
	/// <summary>
	/// Base of the UI tests: a scene root (inactive until Activate) holding an orthographic camera,
	/// CGame_Controller, Game with its click list, and, on demand, the atlas and font managers
	/// loaded from Data/UI as the editor would.
	/// </summary>
	public abstract class UITest : EngineTest
	{
		protected readonly GameObject m_Root;
		protected readonly Game m_Game;
		protected readonly CGenericClickList m_ClickList;

		protected UITest()
		{
			Resources.Folder = Path.Combine(AppContext.BaseDirectory, "Data", "UI");
			m_Root = Make("Scene");
			m_Root.SetActive(false);
			Camera camera = Make("Camera", m_Root).AddComponent<Camera>();
			camera.orthographic = true;
			Make("Controller", m_Root).AddComponent<CGame_Controller>();
			GameObject game = Make("Game", m_Root);
			m_ClickList = game.AddComponent<CGenericClickList>();
			m_Game = game.AddComponent<Game>();
			m_Game.m_Camera2DComponent = camera;
			m_Game.m_UIData.m_DesignedScreenWidth = 1024;
			m_Game.m_UIData.m_DesignedScreenHeight = 768;
			m_Game.m_GlobalClickList = m_ClickList;
		}

		/// <summary>The atlas manager with Data/UI/atlas.xml loaded, as the editor leaves it.</summary>
		protected CAtlasManager Atlas()
		{
			CAtlasManager atlas = Make("Atlas", m_Root).AddComponent<CAtlasManager>();
			atlas.AddSheetData((TextAsset)Resources.Load("atlas", typeof(TextAsset)), string.Empty);
			atlas.LoadAtlasData();
			return atlas;
		}

		/// <summary>The font manager with one font, "font", from Data/UI/fontdata.xml.</summary>
		protected CFontManager Fonts()
		{
			CFontManager fonts = Make("Fonts", m_Root).AddComponent<CFontManager>();
			CFontManager.CFontData font = new CFontManager.CFontData();
			font.m_Name = "font";
			font.m_FontXmlFile.name = "fontdata";
			fonts.m_Fonts.Add(font);
			return fonts;
		}

		/// <summary>An atlas sprite at a world position, built as the editor builds it.</summary>
		protected CSpriteQuad Sprite(string _name, GameObject _parent, string _image, Vector3 _position)
		{
			GameObject go = Make(_name, _parent);
			go.transform.position = _position;
			CSpriteQuad quad = go.AddComponent<CSpriteQuad>();
			quad.m_Misc.m_Filename = _image;
			quad.Generate();
			return quad;
		}

		/// <summary>A bitmap label in the font "font".</summary>
		protected CBaseBitmapFont Label(string _name, GameObject _parent, string _text)
		{
			CBaseBitmapFont label = Make(_name, _parent).AddComponent<CBaseBitmapFont>();
			label.m_FontName = "font";
			label.m_DefaultText = _text;
			return label;
		}

		/// <summary>Activates the scene and runs its first frames.</summary>
		protected void Activate()
		{
			m_Root.SetActive(true);
			Engine.Frames(6);
		}

		/// <summary>Vectors equal to within a hundredth.</summary>
		protected static void Near(Vector3 _expected, Vector3 _actual)
		{
			Assert.True(Vector3.Magnitude(_expected - _actual) < 0.01f, "expected " + _expected + ", got " + _actual);
		}

		/// <summary>Finger 0 at screen pixel X,Y in the given phase for one frame.</summary>
		protected static void Finger(TouchPhase _phase, float _x, float _y)
		{
			Touch touch = new Touch();
			touch.fingerId = 0;
			touch.phase = _phase;
			touch.position = new Vector2(_x, _y);
			touch.tapCount = 1;
			Engine.SetTouches(touch);
			Engine.Frame();
		}
	}
}
