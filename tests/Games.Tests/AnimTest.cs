using System.Collections.Generic;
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
	/// The scene of SceneTest with Data/Anim as its resources, its atlas loaded as the editor loads
	/// it, CFontManager with the "test" font and a probe. Start() activates it.
	/// </summary>
	public abstract class AnimTest : SceneTest
	{
		protected readonly CHitProbe m_Probe;

		protected AnimTest() : base("Anim")
		{
			Atlas();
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
