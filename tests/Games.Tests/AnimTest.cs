using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Games.Tests
{
	/// <summary>Records the arguments of every Hit message it receives.</summary>
	public class CHitProbe : MonoBehaviour
	{
		public List<string> m_Hits = new List<string>();
		void Hit(string _arguments) { m_Hits.Add(_arguments); }
	}

	/// <summary>
	/// A scene under an inactive root: 2D camera, Game (1024x768), CAtlasManager loaded from
	/// Data/Anim as the editor loads it, CFontManager with the "test" font, a probe. Start() activates it.
	/// </summary>
	public abstract class AnimTest : EngineTest
	{
		protected readonly GameObject m_Root;
		protected readonly Game m_Game;
		protected readonly CHitProbe m_Probe;

		protected AnimTest()
		{
			Resources.Folder = Path.Combine(AppContext.BaseDirectory, "Data", "Anim");
			m_Root = Make("Scene");
			m_Root.SetActive(false);
			Camera camera = Make("Camera2D", m_Root).AddComponent<Camera>();
			camera.orthographic = true;
			m_Game = Make("Game", m_Root).AddComponent<Game>();
			m_Game.m_Camera2DComponent = camera;
			m_Game.m_UIData.m_DesignedScreenWidth = 1024;
			m_Game.m_UIData.m_DesignedScreenHeight = 768;
			fenrolio.CAtlasManager atlas = Make("Atlas", m_Root).AddComponent<fenrolio.CAtlasManager>();
			atlas.AddSheetData((TextAsset)Resources.Load("atlas"), string.Empty);
			atlas.LoadAtlasData();
			CFontManager fonts = Make("Fonts", m_Root).AddComponent<CFontManager>();
			fonts.m_Fonts.Add(new CFontManager.CFontData { m_Name = "test", m_FontXmlFile = (TextAsset)Resources.Load("fontdata") });
			m_Probe = Make("Probe", m_Root).AddComponent<CHitProbe>();
		}

		/// <summary>Activates the scene, as Unity does once it is loaded.</summary>
		protected void Start() { m_Root.SetActive(true); }

		/// <summary>A CSpriteQuad showing the atlas image, its quad built as the editor builds it.</summary>
		protected CSpriteQuad Quad(string _name, string _image, enums._ORIGIN _anchor = enums._ORIGIN.WorldSpace)
		{
			CSpriteQuad quad = Make(_name, m_Root).AddComponent<CSpriteQuad>();
			quad.m_Misc.m_Filename = _image;
			quad.m_Anchor = _anchor;
			quad.m_InternalQuadData = new UIQuadObject();
			quad.Generate();
			return quad;
		}

		/// <summary>A label in the "test" font.</summary>
		protected CBaseBitmapFont Label(string _name)
		{
			CBaseBitmapFont label = Make(_name, m_Root).AddComponent<CBaseBitmapFont>();
			label.m_FontName = "test";
			return label;
		}

		/// <summary>The finish message a component sends to the probe.</summary>
		protected List<ComponentMessenger.MessageData> Hit(string _arguments = "")
		{
			return new List<ComponentMessenger.MessageData> { Message(m_Probe, "Hit", _arguments) };
		}

		/// <summary>A straight line from (_t0, _v0) to (_t1, _v1).</summary>
		protected static AnimationCurve Line(float _t0, float _v0, float _t1, float _v1)
		{
			float slope = (_v1 - _v0) / (_t1 - _t0);
			return new AnimationCurve(new Keyframe(_t0, _v0, slope, slope), new Keyframe(_t1, _v1, slope, slope));
		}

		/// <summary>The world box of the quad's built mesh.</summary>
		protected static Bounds Box(CSpriteQuad _quad) { return _quad.m_ActualGameObject.GetComponent<Renderer>().bounds; }

		protected static void Near(float _expected, float _actual, float _tolerance = 0.01f)
		{
			Near(new Vector3(_expected, 0, 0), new Vector3(_actual, 0, 0), _tolerance);
		}

		protected static void Near(Vector3 _expected, Vector3 _actual, float _tolerance = 0.01f)
		{
			Xunit.Assert.True(Vector3.Magnitude(_expected - _actual) <= _tolerance, "expected " + _expected + ", got " + _actual);
		}
	}
}
