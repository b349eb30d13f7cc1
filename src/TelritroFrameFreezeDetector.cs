/*
 * Detects a frozen frame stream. IsFrameFrozen compares each bitmap with a stored copy of the last
 * differing frame through TelritroImageHelper.FrameEquals, counts consecutive matches, and answers
 * true once the count reaches MaxSameCount. Reset disposes the copy and clears the count.
 */
using Android.Graphics;

namespace ElbeRel
{
    class TelritroFrameFreezeDetector
    {
        int mMaxSameCount = 2;

        public int MaxSameCount
        {
            get { return mMaxSameCount; }
            set { mMaxSameCount = value; }
        }

        Bitmap mOrigalFrame = null;

        int mSameCount = 0;

        public int SameCount { get { return mSameCount; } }

        public void Reset()
        {
            if (null != mOrigalFrame)
            {
                mOrigalFrame.Dispose();
            }

            mOrigalFrame = null;
            mSameCount = 0;
        }

        public bool IsFrameFrozen(Bitmap frame)
        {
            if (TelritroImageHelper.FrameEquals(mOrigalFrame, frame))
            {
                mSameCount++;
            }
            else
            {
                if (null != mOrigalFrame)
                {
                    mOrigalFrame.Dispose();
                }

                if (null != frame)
                    mOrigalFrame = frame.Copy(Bitmap.Config.Argb8888, false);
                else
                    mOrigalFrame = null;

                mSameCount = 0;
            }

            // With the default of 2, once a frame is stored, two further equal frames bring the
            // count to 2 and return true.
            return (mSameCount >= mMaxSameCount);
        }
    }
}
