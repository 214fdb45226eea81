// Replacement for the CodeStage AntiCheat library's obscured types. It obscures nothing and decodes
// nothing: ObscuredInt keeps a plain int and ObscuredPrefs keeps plain ints in PlayerPrefs.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		static int cryptoKey;
		int value;

		public static void SetNewCryptoKey(int newKey)
		{
			cryptoKey = newKey;
		}

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt { value = value }; }
		public static implicit operator int(ObscuredInt value) { return value.value; }
		public override string ToString() { return value.ToString(); }
	}

	public static class ObscuredPrefs
	{
		public static int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }
		public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
	}
}

// MazeMainPanel imports these two namespaces of the library; it uses nothing from them.
namespace CodeStage.AntiCheat.Storage
{
	public static class StorageNamespace
	{
	}
}

namespace CodeStage.AntiCheat.Detectors
{
	public static class DetectorsNamespace
	{
	}
}
