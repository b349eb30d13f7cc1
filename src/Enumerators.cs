/*
 * Enumerations shared across the app for video playback state, upgrade trigger points, update
 * results, media types, playing modes, registration state, connection speed, vote outcomes and
 * network status.
 */
namespace ElbeRel
{
	enum CaldeNorVideoState
	{
		WebViewInitialized,
		WebViewDisposing,
		MediaNotSet,
		BeforePageLoading,
		PageLoading,
		PageLoaded,
		VideoAligned,
		VideoStarted,
		VideoEnding,
		VideoUnplayablePending,
		VideoEnded,
		VideoPaused,
	}

	public enum CaldeNorUpgradeLocation
	{
		Unknown,
		AfterInstallation,
		SavingMediaList,
		SendingSecureEMail,
		FromPopupMenu,
		ThumbnailGrabber,
		AfterInstallationKeyOnly
	}
	public enum UpdateFrameVideoResult
	{
		Unknown,
		FrameVideoPlaying,
		FrameVideoEnded
	}
	public enum TelritroMediaType
	{
		Unknown,
		Flash,
		Video,
		Audio,
		RSS,
		Web
	}
	public enum TelritroPlayingMode
	{
		Unknown,
		JWPlayer,
		YouTubeDOM,
		FacebookRaw,
		FacebookDOM,
		FacebookEmbed,
		VimeoRaw,
		VimeoDOM,
		VimeoEmbed,
		DirectUrl
	}

	public enum TelritroRegistrationState
	{
		Unknown,
		Registered,
		Pending,
		Expired,
		Unregistered
	}

	public enum TelritroInternetSpeed
	{
		/// <summary>
		/// Numbering starts at 1, so Slowest is 1 and Fastest is 5.
		/// </summary>
		Slowest = 1, Slow, Normal, Fast, Fastest
	}

	enum TelritroVote
	{
		Skipped,
		Played,
		NotDisplayed,
		NoMedia,
		Unplayable
	}

	public enum AndroidNetworkStatus
	{
		Connected,
		Disconnected,
		Available,
		Unknown
	}
}
