/*
 * Counts down whole seconds from a configurable timeout and formats the remaining time as m:ss or
 * h:mm:ss. Setting TimeOutInSeconds also refills the remaining seconds, Reset refills them to the
 * same value, and each Count call removes one second, stopping at zero.
 */
namespace ElbeRel
{
    public class CountDown
    {
        private int mTimeOutInSeconds;
        private int mSecondsLeft;

        // public properties
        public int TimeOutInSeconds { get { return mTimeOutInSeconds; } set { mTimeOutInSeconds = value; mSecondsLeft = value; } }
        public string CountDownString { get { return GetCountDownString(mSecondsLeft); } }

        // constructor
        public CountDown()
        {
            TimeOutInSeconds = 0;
        }

        public void Reset()
        {
            mSecondsLeft = TimeOutInSeconds;
        }

        /// <summary>
        /// Returns the value left after decrementing; once zero is reached, further calls keep
        /// returning 0, e.g. 2 → 1 → 0 → 0.
        /// </summary>
        public int Count()
        {
            if (mSecondsLeft > 0)
                mSecondsLeft--;
            return mSecondsLeft;
        }

        // returns formated string's like 1:10, 12:11, 1:22:33
        internal string GetCountDownString(int seconds)
        {
            // Negative values are also shown as zero.
            if (seconds <= 0)
            {
                return "0:00";
            }
            else if (seconds < 3600)
            {
                // Below an hour the minutes are not padded: 70 gives "1:10" and 671 gives "11:11".
                int mins = seconds/60;
                int secs = seconds % 60;
                return string.Format("{0}:{1:D2}", mins, secs);
            }
            else
            {
                // Here mins holds total minutes and secs holds the leftover seconds. For example,
                // 5013 gives mins=83, secs=33, h=1, then mins=23, which formats as "1:23:33".
                int mins = seconds / 60;
                int secs = seconds % 60;
                int h = mins / 60;
                mins = mins % 60;
                return string.Format("{0}:{1:D2}:{2:D2}", h, mins, secs);                
            }
        }
    }
}
