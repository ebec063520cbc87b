/// <summary>
/// Storage units shared by the whole game
/// </summary>
public static class fgStorage {

	/// <summary>
	/// Values that are kept between runs
	/// </summary>
	public static StorageUnit persistent = new StorageUnit("persistent", true);
}
