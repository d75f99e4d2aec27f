/*
 * Checks how TK_Manager reads the tank config and language files, and how the language setting and
 * upgrades persist in PlayerPrefs. Kit.Load deletes the prefs file first, so anything read back
 * must have been saved within the same test.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class LibraryTests {
	[Fact]
	public void ManagerAwakeReadsTheShippedTankConfig() {
		Kit.Load("Kit");
		TK_Manager m = Kit.Manager;
		// Twelve tanks, TANK0 to TANK11, so TANK12 is absent.
		Assert.Equal(12, m.tankInfoTable.Count);
		TankInfo t = m.GetTankInfoByID("TANK11");
		Assert.Equal("TN0011", t.name);
		Assert.Equal("TankDestroyer", t.prefabName);
		Assert.Equal(160, t.maxArmor);
		Assert.Equal(-8f, t.depressionAngleLimit);
		Assert.Null(m.GetTankInfoByID("TANK12"));
		Assert.Equal("2,0.15,0.15", m.GetUpgradeInfoByID("ENGINE").val[2]);
		Assert.Equal(5, m.GetUpgradeInfoByID("ARMOR").arrayLength);
		Assert.Equal("ST1004", m.GetUpgradeInfoByID("ARMOR").title);
		Assert.Equal(60f, m.GetShellInfoByID("SHELL3").damage);
		Assert.Equal(1.5f, m.damageByPartInfo.body_rear);
		TankInfo copy = new TankInfo { hitCount = 7 };
		t.CopyTo(copy);
		// CopyTo sets the spec fields but leaves hitCount at 7.
		Assert.Equal(("TANK11", 9f, 7), (copy.id, copy.maxSpeed, copy.hitCount));
	}

	[Fact]
	public void ReadTextConfigStripsCommentsCountsArraysAndStoresTankBlocks() {
		Kit.Load("Kit");
		TK_Manager m = Kit.Manager;
		// The expected parsing ignores the line before any section and the meaningless line, cuts
		// "//" comments, and adds B from the second :TANK. arrayLength is the last index seen plus
		// one: ARMOR sees 0 then 2, giving 3, while FUEL sees 2 then 0, giving 1. The table ends
		// with 2 tanks in place of the 12 shipped ones.
		m.ReadTextConfig(string.Join("\n", "stray=1", ":TANK", "id=A", "maxArmor=5 // a comment", "a line with no meaning",
			":ARMOR", "cost[0]=10", "cost[2]=30", ":FUEL", "cost[2]=30", "cost[0]=10", ":TANK", "id=B", "name=last"));
		Assert.Equal(2, m.tankInfoTable.Count);
		Assert.Equal(5, m.GetTankInfoByID("A").maxArmor);
		Assert.Equal("last", m.GetTankInfoByID("B").name);
		Assert.Equal(3, m.GetUpgradeInfoByID("ARMOR").arrayLength);
		Assert.Equal(30, m.GetUpgradeInfoByID("ARMOR").cost[2]);
		Assert.Equal(1, m.GetUpgradeInfoByID("FUEL").arrayLength);
	}

	[Fact]
	public void SetLanguageIsSavedAndReadBackByTheNextAwake() {
		Kit.Load("Setting");
		TK_Manager m = Kit.Manager;
		Assert.Equal("Tank Setting", m.ip_I18NObj.GetLocalString("ST0000"));
		Assert.Equal("Scout", m.ip_I18NObj.GetGlobalString("TN0000"));
		m.SetLanguage(1);
		// Scenes.Load, not Kit.Load, so the saved language survives the reload.
		Scenes.Load("Setting");
		m = Kit.Manager;
		Assert.Equal(1, m.languageIdx);
		Assert.Equal("전차 설정", m.ip_I18NObj.GetLocalString("ST0000"));
		Assert.Equal("정찰병", m.ip_I18NObj.GetGlobalString("TN0000"));
	}

	[Fact]
	public void LanguageFileSessionsScenePrefixAndFormFeed() {
		// An empty scene named Menu decides which :SCENE block counts as local.
		Host.LoadScene("Menu", () => { });
		IP_i18nUtil lang = new IP_i18nUtil(string.Join("\n", ":GLOBAL", "font=Arial", ":INCODE", "G1:global", ":SCENE", "name=Menu",
			":UI", "L1: two\flines ", ":SCENE", "name=Other", ":UI", "L2:elsewhere"));
		Assert.Equal("global", lang.GetGlobalString("G1"));
		// \f becomes a newline, and the spaces after the colon are kept.
		Assert.Equal(" two\nlines ", lang.GetLocalString("L1"));
		// Keys from another scene's block, and local keys looked up as global, give "".
		Assert.Equal("", lang.GetLocalString("L2"));
		Assert.Equal("", lang.GetGlobalString("L1"));
	}

	[Fact]
	public void UserUpgradeInfoRoundTripsThroughPlayerPrefs() {
		File.Delete("PlayerPrefs.txt");
		UserUpgradeInfo saved = new UserUpgradeInfo { id = "p1" };
		saved.SetUpgradeValByKey("ARMOR", 2);
		saved.SetUpgradeValByKey("GOLD", 500);
		UserUpgradeInfo loaded = new UserUpgradeInfo { id = "p1" }, other = new UserUpgradeInfo { id = "p2" };
		loaded.LoadUpgradeInfo();
		other.LoadUpgradeInfo();
		Assert.Equal((2, 500, 0), (loaded.GetUpgradeValByKey("ARMOR"), loaded.GetUpgradeValByKey("GOLD"), loaded.GetUpgradeValByKey("FUEL")));
		Assert.Equal(0, other.GetUpgradeValByKey("ARMOR"));
		loaded.ResetAllData();
		// ResetAllData on one object clears what a second object then loads; each id keeps a
		// separate record.
		saved.LoadUpgradeInfo();
		Assert.Equal(0, saved.GetUpgradeValByKey("GOLD"));
	}
}
