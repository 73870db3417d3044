using UnityEngine;
using Xunit;

namespace Games.Tests
{
	/// <summary>
	/// Labels of the test font: A is 10 wide, B 8, C 6, all 12 high; a space is as wide as A.
	/// </summary>
	public class BitmapTextTests : SceneTest
	{
		public BitmapTextTests()
		{
			CFontManager fonts = Make("Fonts", m_Root).AddComponent<CFontManager>();
			CFontManager.CFontData font = new CFontManager.CFontData();
			font.m_Name = "TestFont";
			font.m_FontXmlFile = (TextAsset)Resources.Load("fontdata_test");
			fonts.m_Fonts.Add(font);
		}

		private CBaseBitmapFont Label(string _text, Vector3 _position = default(Vector3))
		{
			CBaseBitmapFont label = Make("Label", m_Root).AddComponent<CBaseBitmapFont>();
			label.transform.position = _position;
			label.m_FontName = "testfont";
			label.m_DefaultText = _text;
			return label;
		}

		private static Mesh MeshOf(CBaseBitmapFont _label)
		{
			return _label.m_ActualGameObject.GetComponent<MeshFilter>().sharedMesh;
		}

		/// <summary>Bottom-left corner of the _index-th glyph drawn, in the label's space.</summary>
		private static Vector3 Glyph(CBaseBitmapFont _label, int _index)
		{
			return MeshOf(_label).vertices[_index * 4];
		}

		[Fact]
		public void LabelLaysOutItsTextAndSetTextChangesIt()
		{
			CBaseBitmapFont label = Label("AB", new Vector3(100, 50, 0));
			// The font file's decimals read the same in a comma-decimal locale.
			UseCommaDecimals();
			Play(6);

			Assert.Equal(new Vector3(100, 50, 0), label.m_ActualGameObject.transform.position);
			Assert.Equal(new Vector3(-9, -6, 0), Glyph(label, 0));
			Assert.Equal(new Vector3(1, -6, 0), Glyph(label, 1));
			Assert.Equal(new Vector3(9, 6, 0), MeshOf(label).vertices[6]);
			// Glyph A's uv (0,0,0.25,0.25) with V flipped.
			Assert.Equal(new Vector2(0, 0.75f), MeshOf(label).uv[0]);
			Assert.Equal(64, label.m_ActualGameObject.GetComponent<Renderer>().sharedMaterial.mainTexture.width);

			Message(label, "SetText", "CAB").Send(null);
			Assert.Equal(12, MeshOf(label).vertices.Length);
			Assert.Equal(new Vector3(-12, -6, 0), Glyph(label, 0));
			Assert.Equal(24, label.m_PixelStringWidth);

			// Emptied, the label draws nothing.
			Message(label, "SetText", "").Send(null);
			Assert.Empty(MeshOf(label).vertices);
		}

		[Theory]
		[InlineData(CBaseBitmapFont._Alignment.LEFT, 0)]
		[InlineData(CBaseBitmapFont._Alignment.CENTER, -10)]
		[InlineData(CBaseBitmapFont._Alignment.RIGHT, -20)]
		public void AlignmentAndPaddingPlaceTheGlyphs(CBaseBitmapFont._Alignment _alignment, float _left)
		{
			CBaseBitmapFont label = Label("AB");
			label.m_Alignment = _alignment;
			label.m_Padding = 2;
			Play(6);
			// A (10) and its padding (2), then B (8) with none after the last letter: 20 wide.
			Assert.Equal(_left, Glyph(label, 0).x);
			Assert.Equal(_left + 12, Glyph(label, 1).x);
		}

		[Fact]
		public void BarsAndWordWrapBreakLines()
		{
			CBaseBitmapFont bars = Label("AB|CA");
			bars.m_Alignment = CBaseBitmapFont._Alignment.LEFT;
			bars.m_DefaultLetterHeight = 14;
			CBaseBitmapFont wrapped = Label("AB CA BB AAA ABC CCC");
			wrapped.m_MaxWordWrapWidth = 100;
			// Empty lines (a lone space, two bars in a row), a tag after them, the default line height.
			CBaseBitmapFont blank = Label("A| |B||[#255,0,0#]C");
			blank.m_UnmodifiedText = blank.m_DefaultText;
			// Padded, a word wider than the wrap keeps a line of its own.
			CBaseBitmapFont wide = Label("AB CCCCCCCCCCCCCCC");
			wide.m_MaxWordWrapWidth = 100;
			wide.m_Padding = 2;
			Play(6);

			Assert.Equal(new[] { "AB", "CA" }, bars.Strings.ConvertAll(s => s.m_Text));
			Assert.Equal(new Vector3(0, -20, 0), Glyph(bars, 2));
			Assert.Equal(new[] { "AB CA BB", "AAA ABC CCC" }, wrapped.Strings.ConvertAll(s => s.m_Text));
			Assert.Equal(70, wrapped.Strings[0].m_PixelWidth);
			Assert.Equal(-46, Glyph(wrapped, 6).x);
			Assert.Equal(new[] { "AB", "CCCCCCCCCCCCCCC" }, wide.Strings.ConvertAll(s => s.m_Text));

			Assert.Equal(new[] { "A", "", "B", "", "C" }, blank.Strings.ConvertAll(s => s.m_Text));
			// C, the third glyph, sits four lines of 12 down and takes the tag's colour; B does not.
			Assert.Equal(new Vector3(-3, -54, 0), Glyph(blank, 2));
			Assert.Equal(Color.white, MeshOf(blank).colors[4]);
			Assert.Equal(new Color(1, 0, 0, 1), MeshOf(blank).colors[8]);
		}

		[Fact]
		public void ColourTagsColourTheTextAfterThem()
		{
			CBaseBitmapFont label = Label("A[#255,0,0#]B [#0,255,0#]C");
			label.m_UnmodifiedText = label.m_DefaultText;
			Play(6);

			// The space draws no glyph, so C is the third glyph and still takes its own tag.
			Assert.Equal("AB C", label.m_DefaultText);
			Color[] colours = MeshOf(label).colors;
			Assert.Equal(Color.white, colours[0]);
			Assert.Equal(new Color(1, 0, 0, 1), colours[4]);
			Assert.Equal(new Color(0, 1, 0, 1), colours[8]);

			// SetText with a longer tagged text colours it by its own tags.
			Message(label, "SetText", "C[#0,0,255#]AB A").Send(null);
			colours = MeshOf(label).colors;
			Assert.Equal(16, colours.Length);
			Assert.Equal(Color.white, colours[0]);
			Assert.Equal(new Color(0, 0, 1, 1), colours[12]);
		}

		[Fact]
		public void AtKeysShowTheLocalisedString()
		{
			CLocalization localization = Make("Localization", m_Root).AddComponent<CLocalization>();
			localization.m_ForcedLanguage = SystemLanguage.French;
			Make("Strings", m_Root).AddComponent<CLocalizedStrings>().m_LocalizationData = (TextAsset)Resources.Load("strings");
			CBaseBitmapFont label = Label("@hello");
			label.m_Alignment = CBaseBitmapFont._Alignment.LEFT;
			Play(6);

			Assert.Equal("CA", label.m_DefaultText);
			Assert.Equal(new Vector3(6, -6, 0), Glyph(label, 1));
		}

		[Theory]
		[InlineData(enums._ORIGIN.TopLeft, -512 + 10, 384 - 20)]
		[InlineData(enums._ORIGIN.BottomCenter, 10, -384 - 20)]
		[InlineData(enums._ORIGIN.RightCenter, 512 - 10, 20)]
		[InlineData(enums._ORIGIN.ScreenPosition, 10, -20)]
		public void AnchorsPlaceTheLabelOnTheScreenEdges(enums._ORIGIN _anchor, float _x, float _y)
		{
			CBaseBitmapFont label = Label("AB", new Vector3(1, 2, 0));
			label.m_Anchor = _anchor;
			label.m_OffsetPosition = new Vector3(10, -20, 0);
			Play(6);
			Assert.Equal(new Vector3(_x + 1, _y + 2, 0), label.m_ActualGameObject.transform.position);
		}
	}
}
