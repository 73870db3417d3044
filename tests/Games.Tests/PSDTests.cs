/*
 * Checks CPSDViewer loading layer data from Data/UI/psd.xml. Build creates the viewer with an
 * "Art" parent, one data file named "psd" and two reparent rules for "hud", then activates the
 * scene. The tests load the data and compare the group hierarchy through Tree, group paths, image
 * size and per-layer records; the second test reloads, adds a duplicate file and finally points at
 * a missing one.
 */
using fenrolio;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
	public class PSDTests : UITest
	{
		/// <summary>The hierarchy under a transform as "name(child)".</summary>
		private static string Tree(Transform _t)
		{
			// Only the first child is followed at each level, so a match proves the chain but not
			// that there are no siblings; child counts are checked separately.
			return _t.childCount == 0 ? _t.name : _t.name + "(" + Tree(_t.GetChild(0)) + ")";
		}

		/// <summary>A viewer under "Art" reading Data/UI/psd.xml, the "hud" group moved under "menu".</summary>
		private CPSDViewer Build()
		{
			Atlas();
			CPSDViewer viewer = Make("Viewer", m_Root).AddComponent<CPSDViewer>();
			viewer.m_Parent = Make("Art", m_Root);
			CPSDViewer.CPSDDataFile file = new CPSDViewer.CPSDDataFile();
			file.m_AtlasData.name = "psd";
			viewer.m_PSDData.Add(file);
			viewer.m_ReparentGroups.Add(new CPSDViewer.CReparent { m_Child = "hud", m_NewParent = "menu" });
			// The second rule names a parent that does not exist; loading must not report an
			// error, and hud stays where the first rule put it.
			viewer.m_ReparentGroups.Add(new CPSDViewer.CReparent { m_Child = "hud", m_NewParent = "nowhere" });
			Activate();
			return viewer;
		}

		[Fact]
		public void LoadBuildsTheGroupTreeAndLayerList()
		{
			CPSDViewer viewer = Build();
			Assert.DoesNotContain("Error", ConsoleOutput(viewer.LoadPSDData));	// the new root is not set as its own parent

			GameObject psd = GameObject.Find("PSD");
			Assert.Same(viewer.m_Parent.transform, psd.transform.parent);
			Assert.Equal("PSD(ui(menu(hud)))", Tree(psd.transform));
			// hud is listed as "hud", not as a path under ui/menu, even though its object now sits
			// under menu.
			Assert.Equal(new[] { "ui", "ui/menu", "hud" }, viewer.m_Groups.ToArray());
			Assert.Same(GameObject.Find("menu"), viewer.GetGroup("ui/menu"));
			Assert.Equal(new Vector2(1024, 768), viewer.m_PSDData[0].PSDSize);
			Assert.Equal(6, viewer.m_PSDData[0].TotalLayers);

			// Group and layer names match regardless of case: "UI/Menu" finds the layer whose
			// Group is "ui/menu".
			CPSDViewer.CLayerItem play = viewer.GetLayer("UI/Menu", "play.png");
			Assert.Equal("ui/menu", play.Group);
			Assert.Equal("play_button", play.ActualFilename);
			Assert.Equal("button", play.Reference);
			Assert.Equal(new Vector2(10, 20), play.Position);
			Assert.Equal(new Vector2(100, 50), play.Size);
			// Opacity stays on its 0 to 100 scale.
			Assert.Equal(80.0f, play.Opacity);
			Assert.Equal(new Vector2(1024, 768), viewer.GetLayer("ui", "bg.png").Size);
			Assert.Equal(new Vector2(900, 10), viewer.GetLayer("hud", "score.png").Position);

			// "*_" groups and layers, and everything inside them, are left out.
			Assert.Null(viewer.GetLayer("ui", "*_guide.png"));
			Assert.Null(viewer.GetLayer("ui/*_notes", "note.png"));
			Assert.Null(GameObject.Find("*_notes"));
		}

		[Fact]
		public void ReloadReplacesTheTreeAndAMissingFileBuildsNothing()
		{
			CPSDViewer viewer = Build();
			viewer.LoadPSDData();
			viewer.LoadPSDData();
			// Loading twice replaces the tree, so Art still has a single PSD child.
			Assert.Equal("Art(PSD(ui(menu(hud))))", Tree(viewer.m_Parent.transform));
			Assert.Equal(1, viewer.m_Parent.transform.childCount);

			// A second file with the same groups makes no second copy of them.
			viewer.m_PSDData.Add(new CPSDViewer.CPSDDataFile { m_AtlasData = viewer.m_PSDData[0].m_AtlasData });
			viewer.LoadPSDData();
			Assert.Equal("Art(PSD(ui(menu(hud))))", Tree(viewer.m_Parent.transform));
			Assert.Equal(1, GameObject.Find("ui").transform.childCount);

			viewer.m_PSDData[0].m_AtlasData.name = "missing";
			// The old tree is removed first, so any PSD object found afterwards could only come
			// from this load of the missing file, which also clears m_Groups.
			GameObject.DestroyImmediate(GameObject.Find("PSD"));
			viewer.LoadPSDData();
			Assert.Null(GameObject.Find("PSD"));
			Assert.Empty(viewer.m_Groups);
			Assert.Null(viewer.GetLayer("ui/menu", "play.png"));
		}
	}
}
