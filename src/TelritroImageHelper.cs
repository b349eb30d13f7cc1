/*
 * Compares bitmap frames by their raw pixel bytes. GetStdDev packs three bytes of each four-byte
 * pixel into one integer and returns the standard deviation of those integers. IsFrameBlank treats
 * a null bitmap or a low deviation as blank, and FrameEquals checks whether two bitmaps hold
 * identical bytes.
 */
using Android.Util;
using Android.Graphics;
using Android.Database;

using Java.Nio;

namespace ElbeRel
{
    class TelritroImageHelper
    {
		public static double GetStdDev(Bitmap bmp)
		{
			double mean = 0;
			double totalVariance = 0;
			int count = 0;
			int index = 0;
			double stdDev = 0;
			MondoAndroidHelper.LogDebug("GetStdDev: Bitmap RowsBytes=" + bmp.RowBytes.ToString() + " Height=" + bmp.Height.ToString());

			int totalByteCount = bmp.ByteCount;
			MondoAndroidHelper.LogDebug("GetStdDev: Allocate Length=" + totalByteCount.ToString());

			ByteBuffer buffer = ByteBuffer.Allocate(totalByteCount);
			bmp.CopyPixelsToBuffer(buffer);

			buffer.Rewind();
			int limit = buffer.Limit();
			MondoAndroidHelper.LogDebug("GetStdDev: Buffer Limit=" + limit.ToString());

			index = 0;
			count = 0;
			// The loop steps four bytes at a time and stops when a whole group no longer fits, so
			// any trailing bytes short of four are ignored.
			while (index + 3 < limit)
			{
				count++;

				int r = (byte)buffer.Get(index);
				int g = (byte)buffer.Get(index + 1);
				int b = (byte)buffer.Get(index + 2);
				// The three bytes are packed in reverse order with zero alpha, so bytes 10, 20, 30
				// give 30*65536 + 20*256 + 10 = 1971210.
				int val = Color.Argb(0, b, g, r).ToArgb();

				// The running mean and squared deviation are updated together (Welford), so
				// totalVariance ends as the sum of squares from the final mean.
				double delta = val - mean;
				mean += delta / count;
				totalVariance += delta * (val - mean);

				index += 4;
			}

			MondoAndroidHelper.LogDebug("GetStdDev: totalVariance=" + totalVariance.ToString("N1"));
			MondoAndroidHelper.LogDebug("GetStdDev: count=" + count.ToString());
			// This is the population deviation. With no pixels, count is zero and the double
			// division yields NaN.
			stdDev = System.Math.Sqrt(totalVariance / count);
			MondoAndroidHelper.LogDebug("GetStdDev: StdDev=" + stdDev.ToString("N1"));
			buffer = null;

			return (stdDev);
		}

		public static bool IsFrameBlank(Bitmap bmp)
		{
            if (bmp == null)
                return (true);

			double stdDev = GetStdDev(bmp);

			// A NaN deviation fails this comparison, so a bitmap with no pixels is not reported as
			// blank.
			if (stdDev < 100000)
				return true;

			return false;
		}

		public static bool FrameEquals(Bitmap bmp1, Bitmap bmp2)
		{
			if ((bmp1 == null) || (bmp2 == null) || (bmp1.Width != bmp2.Width) || (bmp1.Height != bmp2.Height))
				return (false);

			int totalBytes1 = bmp1.RowBytes * bmp1.Height;
			int totalBytes2 = bmp2.RowBytes * bmp2.Height;

			// Bitmaps with the same dimensions can still differ in row size, and this check
			// catches that before any buffers are allocated.
			if (totalBytes1 != totalBytes2) return (false);

			int totalBytes = totalBytes1;

            try
            {
                ByteBuffer buffer1 = ByteBuffer.Allocate(totalBytes);
                ByteBuffer buffer2 = ByteBuffer.Allocate(totalBytes);

                bmp1.CopyPixelsToBuffer(buffer1);
                bmp2.CopyPixelsToBuffer(buffer2);

                buffer1.Rewind();
                buffer2.Rewind();

                // Both buffers are rewound, so a zero result means every pixel byte matches. Any
                // exception while copying returns false.
                if (buffer1.CompareTo (buffer2) == 0)
                    return (true);

                return (false);
            }
            catch (System.Exception)
            {
                return (false);
            }
		}
	}
}
