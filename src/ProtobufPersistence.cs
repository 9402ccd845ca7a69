using System.IO;
using UnityEngine;
using raksha;

/// <summary>
/// Keeps protobuf items as files under the app's persistent data folder.
/// </summary>
public static class ProtobufPersistence
{
	private static string PathOf(string fileName)
	{
		return Path.Combine(Application.persistentDataPath, fileName);
	}

	public static bool HasFile(string fileName)
	{
		return File.Exists(PathOf(fileName));
	}

	/// <summary>
	/// Null when there is no file.
	/// </summary>
	public static T Load<T>(string fileName, RakshaRoot root) where T : ProtoItem
	{
		if (!HasFile(fileName))
			return null;

		return ProtoItem.FromBytes<T>(File.ReadAllBytes(PathOf(fileName)), root);
	}

	public static void Save(ProtoItem item, string fileName)
	{
		File.WriteAllBytes(PathOf(fileName), item.ToBytes(4096));
	}

	public static void Delete(string fileName)
	{
		File.Delete(PathOf(fileName));
	}
}
