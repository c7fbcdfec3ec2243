/// <summary>
/// A note gives access to its CMapNoteAsset through m_noteAsset.
/// </summary>
public interface INote
{
	CMapNoteAsset m_noteAsset { get; }
}
