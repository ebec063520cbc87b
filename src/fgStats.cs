/// <summary>
/// Game statistics, kept between runs
/// </summary>
public static class fgStats {
	#region Public Enums
	public enum TYPE {
		INT,
		TIME,
	}

	public enum SORT {
		ACCUMULATE, //Adds the value to the kept total
	}
	#endregion

	#region Private Properties
	/// <summary>
	/// Persistent storage holding each stat under its id
	/// </summary>
	private static StorageUnit _stats = new StorageUnit("stats", true);
	#endregion

	#region Interface
	/// <summary>
	/// Records a value for a stat
	/// </summary>
	/// <param name="pID">The stat id</param>
	/// <param name="pValue">The value to record</param>
	/// <param name="pType">The kind of value</param>
	/// <param name="pSort">How the value joins the kept one</param>
	public static void Set(string pID, float pValue, TYPE pType, SORT pSort) {
		switch (pSort) {
			case SORT.ACCUMULATE:
				_stats.Set(pID, GetBest(pID) + pValue, true);
				break;
		}
	}

	/// <summary>
	/// Gets the kept value of a stat (0 if none)
	/// </summary>
	/// <param name="pID">The stat id</param>
	public static float GetBest(string pID) {
		return _stats.GetFloat(pID);
	}

	/// <summary>
	/// Forgets all stats
	/// </summary>
	public static void Reset() {
		_stats.Delete();
	}
	#endregion
}
