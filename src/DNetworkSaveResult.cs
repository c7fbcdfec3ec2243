/// <summary>
/// Callback that receives whether a network save succeeded or failed.
/// </summary>
public delegate void DNetworkSaveResult(ENetworkSaveResult res);
