/// <summary>
/// Callback that receives the outcome of one web request.
/// </summary>
public delegate void DWWWRequest(WWWRequestClass req);
