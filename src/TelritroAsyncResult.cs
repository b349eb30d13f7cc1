/*
 * Carries an operation's outcome; it starts as failed, with empty rather than null strings.
 */
namespace ElbeRel
{
	class TelritroAsyncResult
	{
		public bool Success { get; set; }
		public string ErrorMessage { get; set; }
		public string Response { get; set; }

		public TelritroAsyncResult()
		{
			Success = false;
			ErrorMessage = string.Empty;
			Response = string.Empty;
		}
	}
}
