using System;

/// <summary>
/// Store purchases as the views ask for them; cb gets the iap store id and whether it was granted.
/// </summary>
public interface IIapManager {
	void Purchase(int iapStoreId, Action<int, bool> cb);
	void Restore(Action<int, bool> cb);
}
