/// <summary>
/// Start scene states, TITLE (0) through END (4).
/// </summary>
public enum EStartSceneState
{
	TITLE,
	SETTING,
	CREDIT,
	LOADING,
	END
}
