using System;

using UnityEngine;

public class AvailableDiskSpace {
	/// <summary>
	/// On failure, including platforms other than Android, it reports 100 GB, so callers treat
	/// space as plentiful.
	/// </summary>
	public static long GetAvailableDiskSpaceBytes() {
		long freeDiskSpace;

		try {
			freeDiskSpace = AndroidGetDiskSpace();
		} catch(Exception) {
			// If we can't get the phone to tell us how much space it has left we have to assume
			// it has enough
			Logger.WarnCh("load", ErrorCodes.CanNotGetDiskSpaceAvailable, "Can't get access to the amount of free disk space remaining");
			freeDiskSpace = 100L * 1000 * 1000 * 1000;
		}

		return freeDiskSpace;
	}

	private static long AndroidGetDiskSpace() {
		AndroidJavaClass environment = new AndroidJavaClass("android.os.Environment");
		AndroidJavaObject dataDirectory = environment.CallStatic<AndroidJavaObject>("getDataDirectory");
		string dataPath = dataDirectory.Call<string>("getAbsolutePath");

		AndroidJavaObject statFs = new AndroidJavaObject("android.os.StatFs", dataPath);
		long blockCount = statFs.Call<long>("getAvailableBlocksLong");
		long blockSize = statFs.Call<long>("getBlockSizeLong");
		// Available blocks times block size gives bytes, not KB; 1000 blocks of 4096 give
		// 4,096,000 bytes.
		long freeKB = blockCount * blockSize;

		return freeKB;
	}
}
