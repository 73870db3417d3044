using UnityEngine;

namespace Games.Tests
{
	/// <summary>
	/// Base of the UI tests: the scene of SceneTest with Data/UI as its resources; atlas and fonts
	/// on demand, loaded and built as the editor leaves them.
	/// </summary>
	public abstract class UITest : SceneTest
	{
		protected UITest() : base("UI")
		{
		}

		/// <summary>One font, "font", from fontdata.xml.</summary>
		protected void Fonts()
		{
			CFontManager.CFontData font = new CFontManager.CFontData();
			font.m_Name = "font";
			font.m_FontXmlFile.name = "fontdata";
			Make("Fonts", m_Root).AddComponent<CFontManager>().m_Fonts.Add(font);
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
