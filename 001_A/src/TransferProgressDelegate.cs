/// <summary>
/// Callback signature reporting transfer counts, a rate and a reading flag.
/// </summary>
public delegate void TransferProgressDelegate(int current, int total, int bps, bool reading);
