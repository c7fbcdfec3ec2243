public class WWWRequestClass
{
	public bool IsError;
	// The server's error text (the body of a failed reply), or the transport error when there is none.
	public string Error;
	public string Respond;
	public byte[] data;
}
