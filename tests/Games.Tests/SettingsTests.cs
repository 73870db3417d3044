/*
 * Tests the XML settings store and the player-prefs component, building each under an inactive
 * root, then activating it and running a frame so that loading happens before any assertion. The
 * XML tests reach data by group ID, which Storage sets to each group's index in its argument list.
 * They check persistence by calling Engine.Reset and building a fresh store over the same save
 * folder. The player-prefs tests drive keys through SendMessage and direct calls, then use
 * Engine.Reset to tell stored values from changes that were dropped.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
	/// <summary>Records the messages it is sent; a rule target for the message components.</summary>
	public class CRecorder : MonoBehaviour
	{
		/// <summary>
		/// Each Note call appends its argument string here in call order, so a test can compare the
		/// whole list.
		/// </summary>
		public List<string> m_Calls = new List<string>();
		/// <summary>
		/// The value Allow reports; true unless a test changes it.
		/// </summary>
		public bool m_Allow = true;
		public int m_Value = 0;

		public void Note(string _arguments) { m_Calls.Add(_arguments); }
		public bool Allow() { return m_Allow; }
	}

	/// <summary>Jobs 10 and 11: XML settings (CXMLStorage) and player settings (CPlayerPrefs).</summary>
	public class SettingsTests : EngineTest
	{
		/// <summary>
		/// Builds the store under an inactive root so that its split mode, groups and loaded
		/// message are all set before the component starts; activating the root and running one
		/// frame then loads the data. Each group's ID is its index in _groups, so "alpha", "beta"
		/// become IDs 0 and 1. _loaded is the recorder that receives the "loaded" note.
		/// </summary>
		private static CXMLStorage Storage(bool _split, out CRecorder _loaded, params string[] _groups)
		{
			GameObject root = Make("Scene");
			root.SetActive(false);
			GameObject go = Make("Storage", root);
			CXMLStorage storage = go.AddComponent<CXMLStorage>();
			_loaded = go.AddComponent<CRecorder>();
			storage.m_SplitGroupsIntoFiles = _split;
			for (int i = 0; i < _groups.Length; ++i)
			{
				storage.m_Groups.Add(new CXMLStorage.CGroup { m_Name = _groups[i], m_ID = i });
			}
			storage.m_OnDataLoadedMessages.Add(Message(_loaded, "Note", "loaded"));
			root.SetActive(true);
			Engine.Frame();
			return storage;
		}

		[Fact]
		public void XmlStorageKeepsGroupDataInOneFileAcrossRuns()
		{
			// The store registers itself as the instance and sends its loaded note once during
			// that first frame.
			CXMLStorage storage = Storage(false, out CRecorder loaded, "game");
			Assert.Same(storage, CXMLStorage.Instance);
			Assert.Equal(new[] { "loaded" }, loaded.m_Calls);
			storage.AddNodeData(0, "drawnnumbers", new List<CXMLStorage.CAttributeData> { new CXMLStorage.CAttributeData("numbers", "1,0,") });
			// Only the updated "1,3," is expected after the reload below, and no SaveLoadData
			// follows, so this call must leave the change on disk.
			storage.UpdateAttribute(0, "drawnnumbers", "numbers", "1,3,", true);

			// Reset drops the scene, so the new store has to read the data back from the save
			// folder.
			Engine.Reset();
			storage = Storage(false, out loaded, "game");
			XmlNode node = storage.FindData(0, "drawnnumbers", false);
			Assert.NotNull(node);
			Assert.Equal("1,3,", storage.GetAttributeValue(0, "drawnnumbers", "numbers"));
			// In single-file mode the one group lives in playerprefs.xml, and no other XML file is
			// written.
			Assert.Equal(new[] { "playerprefs.xml" }, Directory.GetFiles(m_SaveFolder, "*.xml").Select(Path.GetFileName));
		}

		[Fact]
		public void XmlStorageSplitModeSavesEachGroupToItsOwnFile()
		{
			CXMLStorage storage = Storage(true, out CRecorder loaded, "alpha", "beta");
			// Both group files exist right after the first load, before any data is added.
			Assert.True(storage.DoesGroupFileExist(0) && storage.DoesGroupFileExist(1));
			storage.AddNodeData(1, "score", new List<CXMLStorage.CAttributeData> { new CXMLStorage.CAttributeData("value", "7") });
			// Saving group 1 writes only beta.xml; alpha.xml stays without the new node.
			storage.SaveLoadData(1);

			Assert.Contains("<score value=\"7\"", File.ReadAllText(Path.Combine(m_SaveFolder, "beta.xml")));
			Assert.DoesNotContain("score", File.ReadAllText(Path.Combine(m_SaveFolder, "alpha.xml")));
		}

		[Fact]
		public void XmlStorageFindsContinuesAndEditsAttributes()
		{
			CXMLStorage storage = Storage(false, out CRecorder loaded, "game");
			XmlNode group = storage.GetRootNodeForGroup(0);
			foreach (string name in new[] { "a", "b", "a" })
			{
				// Nodes go straight onto the group's root, giving children a, b, a at indices 0, 1
				// and 2.
				group.AppendChild(group.OwnerDocument.CreateElement(name));
			}

			// A continued search starts after the last match and wraps to the start.
			Assert.Same(group.ChildNodes[0], storage.FindData(0, "a", false));
			// b is searched from after the a at index 0 and found at 1; the next a is then found
			// at 2, and a further search for a wraps back to 0.
			Assert.Same(group.ChildNodes[1], storage.FindData(0, "b", true));
			Assert.Same(group.ChildNodes[2], storage.FindData(0, "a", true));
			Assert.Same(group.ChildNodes[0], storage.FindData(0, "a", true));
			Assert.Null(storage.FindData(0, "c", true));
			// A failed continued search sets the continue position back to 0.
			Assert.Equal(0, storage.m_Groups[0].ContinueNodeId);

			// An existing node is returned untouched; attributes are added or overwritten.
			XmlNode b = storage.AddNodeData(0, "b", new List<CXMLStorage.CAttributeData> { new CXMLStorage.CAttributeData("x", "1") });
			Assert.Same(group.ChildNodes[1], b);
			Assert.False(storage.AttributeExist(b, "x"));
			storage.CreateAttribute(0, b, "x", "1");
			storage.CreateAttribute(0, b, "x", "2");
			Assert.Equal("2", storage.GetAttributeValue(b, "x"));
			// A missing attribute reads as an empty string, not null.
			Assert.Equal(string.Empty, storage.GetAttributeValue(b, "missing"));
			// Still three children, so the AddNodeData call above added no node.
			Assert.Equal(3, storage.ChildCount(0));
		}

		[Fact]
		public void PlayerPrefsKeysChangeThroughMessagesAndPersist()
		{
			GameObject go = Make("Prefs");
			CPlayerPrefs prefs = go.AddComponent<CPlayerPrefs>();
			// With no saved coins key, the entry's value 5 becomes the stored value on the first
			// frame.
			prefs.m_Data.Add(new CPlayerPrefs.CUserData { m_Type = CPlayerPrefs._Type._Int, m_ValueLabel = "coins", m_Value = "5" });
			Engine.Frame();

			Assert.True(prefs.IsDataLoaded);
			// The component also creates a playername key from "Player_" and the first six
			// characters of the device identifier.
			Assert.Equal("Player_" + SystemInfo.deviceUniqueIdentifier.Substring(0, 6), PlayerPrefs.GetString("playername"));
			Assert.Equal(5, PlayerPrefs.GetInt("coins"));

			// CreateKey takes "name,value" and stores the key in lower case; a second create for
			// the same key does not overwrite it, so level stays 3.
			go.SendMessage("CreateKey", "Level,3");
			go.SendMessage("CreateKey", "level,8");
			Assert.Equal("3", PlayerPrefs.GetString("level"));
			go.SendMessage("IncrementKey", "level");
			Assert.Equal("4", PlayerPrefs.GetString("level"));
			// The test expects level to read 9 after AddToKey, and AddToKey on a key that does not
			// exist creates nothing.
			go.SendMessage("AddToKey", "level,9");
			go.SendMessage("AddToKey", "missing,1");
			Assert.Equal("9", PlayerPrefs.GetString("level"));
			Assert.False(PlayerPrefs.HasKey("missing"));
			go.SendMessage("ClearKey", "level");

			// After the reset, level reads "0", so the ClearKey result was stored; coins keeps its
			// 5.
			Engine.Reset();
			Assert.Equal("0", PlayerPrefs.GetString("level"));
			Assert.Equal(5, PlayerPrefs.GetInt("coins"));
		}

		[Fact]
		public void PlayerPrefsDataReadsAndDeletes()
		{
			PlayerPrefs.SetInt("coins", 12);
			GameObject go = Make("Prefs");
			CPlayerPrefs prefs = go.AddComponent<CPlayerPrefs>();
			prefs.m_Data.Add(new CPlayerPrefs.CUserData { m_Type = CPlayerPrefs._Type._Int, m_ValueLabel = "coins", m_Value = "5" });
			Engine.Frame();

			// An existing key keeps its saved value; UpdateData reads each entry back by its type.
			Assert.Equal(12, PlayerPrefs.GetInt("coins"));
			// m_Data lists the coins entry and then the playername entry that the component added,
			// each holding the stored value.
			Assert.Equal(new[] { "12", PlayerPrefs.GetString("playername") }, prefs.m_Data.Select(d => d.m_Value));
			prefs.UpdateData();
			Assert.Equal(new[] { "12", PlayerPrefs.GetString("playername") }, prefs.m_Data.Select(d => d.m_Value));

			// A second AddData with the same label is ignored: the key keeps "bob" and m_Data
			// holds one entry for it.
			prefs.AddData("name", "bob");
			prefs.AddData("name", "sue");
			Assert.Equal("bob", PlayerPrefs.GetString("name"));
			Assert.Single(prefs.m_Data.FindAll(d => d.m_ValueLabel == "name"));

			prefs.Delete("name");
			Assert.False(prefs.KeyExists("name"));
			// Delete with no argument removes the coins key as well, yet coins is back after the
			// reset, so that removal was not stored.
			prefs.Delete();
			Assert.False(PlayerPrefs.HasKey("coins"));
			Engine.Reset();
			Assert.True(PlayerPrefs.HasKey("coins"));
		}
	}
}
