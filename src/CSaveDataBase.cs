/// <summary>
/// Base of the data types CSaveMgr keeps; the concrete layout comes from CSaveFactory2.
/// </summary>
[System.Serializable]
public class CSaveDataBase
{
}
