/// <summary>
/// Game languages; en is 0, the enum's default value.
/// </summary>
public enum ELanguage
{
	en,
	zh_tw,
	jp
}
