/*
 * Gives each test its own PlayerPrefs file and no reachable score server. It then checks that
 * StorageUnit and fgStats keep, read back and delete values through that file.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test keeps its PlayerPrefs in a fresh file of its own, and finds no score server unless it starts one.
public abstract class PrefsTest {
	protected PrefsTest() {
		// A GUID name makes the file new for every test, so no value carries over between tests.
		Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"));
		Environment.SetEnvironmentVariable("WWW_PROXY", "http://127.0.0.1:9");
	}
}

public class StorageTests : PrefsTest {
	[Fact]
	public void StorageUnitKeepsTypedValuesForANewUnitOfTheSameKeyAndDeletes() {
		StorageUnit unit = new StorageUnit("opts", true);
		unit.Set("n", 7, true);
		unit.Set("n", 9, false);
		unit.Set("f", 2.5f, true);
		unit.Set("b", true, true);
		unit.Set("s", "text", true);

		// A new unit with the same key reads only what was saved. The second Set of n passed
		// false, so it is not seen and n still reads 7.
		StorageUnit again = new StorageUnit("opts", true);
		Assert.Equal(7, again.GetInt("n"));
		Assert.Equal(2.5f, again.GetFloat("f"));
		Assert.True(again.GetBool("b"));
		Assert.Equal("text", again.GetString("s"));
		// Reading a key as the wrong type, or a key that is absent, gives 0.
		Assert.Equal(0, again.GetInt("s"));
		Assert.Equal(0, again.GetInt("missing"));

		again.Delete("n");
		Assert.False(new StorageUnit("opts", true).Has("n"));
		again.Delete();
		Assert.Empty(new StorageUnit("opts", true).GetAll());

		// A unit made with false keeps nothing for a later unit of the same key, even when Set
		// asks to save.
		new StorageUnit("temp", false).Set("n", 1, true);
		Assert.False(new StorageUnit("temp", false).Has("n"));
	}

	[Fact]
	public void StatsAccumulateIntoAKeptTotalUntilReset() {
		fgStats.Reset();
		Assert.Equal(0, fgStats.GetBest("jump"));
		fgStats.Set("jump", 1, fgStats.TYPE.INT, fgStats.SORT.ACCUMULATE);
		fgStats.Set("jump", 1, fgStats.TYPE.INT, fgStats.SORT.ACCUMULATE);
		fgStats.Set("playtime", 1.5f, fgStats.TYPE.TIME, fgStats.SORT.ACCUMULATE);
		Assert.Equal(2, fgStats.GetBest("jump"));
		// Totals are saved under the stats key, so a plain StorageUnit can read them back.
		Assert.Equal(1.5f, new StorageUnit("stats", true).GetFloat("playtime"));

		fgStats.Reset();
		Assert.Equal(0, fgStats.GetBest("jump"));
		Assert.False(new StorageUnit("stats", true).Has("jump"));
	}
}
