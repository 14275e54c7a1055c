// Stand-in for Unity's UnityEngine.SystemInfo: this machine's values, a mid-range phone's for the GPU.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
		public static int processorCount = Environment.ProcessorCount;
		public static int systemMemorySize = (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
		public static int graphicsMemorySize = 512;
		public static int graphicsShaderLevel = 30;
	}
}
