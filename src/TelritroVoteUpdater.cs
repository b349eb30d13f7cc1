/*
 * Accumulates vote records in memory as one comma-separated string, with every read and write of
 * it under a single lock. UpdateVotes checks three IDs and appends an eight-field record,
 * RetrieveVotes returns the string and can clear it, and SaveVotesString appends an already-built
 * string such as one previously retrieved. On failure the methods return false and leave a message
 * in LastError.
 */
using System;

namespace ElbeRel
{
	/////****************************************************/
	/////
	///// TelritroVoteUpdater
	//// It collects votes in memory until they are retrieved
	/////
	/////****************************************************/
	internal class TelritroVoteUpdater : IDisposable
	{
		public string LastError { get { return mLastError; } }
		private readonly object mLock = new object();
		/// <summary>
		/// Records are joined with the same comma as their fields, so a reader splits on commas and
		/// takes eight fields per record.
		/// </summary>
		private string mVotes = string.Empty;
		private string mLastError = string.Empty;

		public TelritroVoteUpdater() { }

		~TelritroVoteUpdater()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{

		}

		public bool UpdateVotes(string mediaID, string searchID, string streamID, TelritroVote vote, int watch_time_in_seconds, string strategy, string adID, int returnCode)
		{
			bool ret = false;
			if (string.IsNullOrEmpty(mediaID))
			{
				mLastError = "Media ID is empty";
				return false;
			}
			if (string.IsNullOrEmpty(searchID))
			{
				mLastError = "Search ID is empty";
				return false;
			}
			if (string.IsNullOrEmpty(streamID))
			{
				mLastError = "Stream ID is empty";
				return false;
			}
			try
			{
				lock (mLock)
				{
					// For example, IDs "m", "s", "t", a vote whose integer value is 1, 30 seconds,
					// strategy "x", ad "a" and code 0 give "m,s,t,1,30,x,a,0".
					string vote_string = mediaID + "," + searchID + "," + streamID + "," + ((int)vote).ToString() + "," + watch_time_in_seconds.ToString() + "," + strategy + ","
							+ adID + "," + returnCode.ToString();

					// The first record gets no leading comma.
					if (string.IsNullOrWhiteSpace(mVotes))
					{
						mVotes += vote_string;
					}
					else
					{
						mVotes = mVotes + "," + vote_string;
					}

					ret = true;
				}
			}
			catch (Exception e)
			{
				mLastError = e.Message;
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// Retrieves the current votes, and optionally empties the vote history
		/// </summary>
		public bool RetrieveVotes(bool emptyHistory, out string voteString)
		{
			bool ret = false;
			voteString = "";
			try
			{
				lock (mLock)
				{
					voteString = mVotes;
					// Clearing inside the same lock keeps any vote from being appended between the
					// read and the clear.
					if (emptyHistory) mVotes = string.Empty;
					ret = true;
				}
			}
			catch (Exception e)
			{
				mLastError = e.Message;
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// Saves a vote string
		/// </summary>
		public bool SaveVotesString(string voteString)
		{
			bool ret = false;
			try
			{
				lock (mLock)
				{
					// With nothing stored, the input replaces the store as it is; otherwise blank
					// input is skipped so no empty field is added.
					if (string.IsNullOrWhiteSpace(mVotes))
					{
						mVotes = voteString;
					}
					else if (!string.IsNullOrWhiteSpace(voteString))
					{
						mVotes = mVotes + "," + voteString;
					}
					ret = true;
				}
			}
			catch (Exception e)
			{
				mLastError = e.Message;
				ret = false;
			}
			return ret;
		}
	}	// TelritroVoteUpdater
}	// ElbeRel
