// Stand-in for the PCLStorage library (portable file storage). src uses only its FileAccess enum (the alias in
// MondoWebViewCapture.cs); no other member is called, so no file system API is stood in.
namespace PCLStorage
{
	public enum FileAccess
	{
		Read,
		ReadAndWrite
	}
}
