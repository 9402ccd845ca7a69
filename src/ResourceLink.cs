/*
 * Asset holding a Unity object reference, sprite name, JPEG bytes with a separate alpha JPEG, wrap
 * mode and scene name, all hidden from the inspector.
 */
using System;
using UnityEngine;

public sealed class ResourceLink : ScriptableObject
{
	[HideInInspector]
	public UnityEngine.Object Resource;

	[HideInInspector]
	public string SpriteName;

	[HideInInspector]
	public byte[] JpegData;

	[HideInInspector]
	public byte[] AlphaJpegData;

	[HideInInspector]
	public TextureWrapMode JpegWrapMode;

	[HideInInspector]
	public string SceneName;

	/// <summary>
	/// Case-insensitive suffix test for ".jpg" or ".jpeg"; a null path throws.
	/// </summary>
	public static bool IsJpeg(string filePath)
	{
		return filePath.ToLower().EndsWith(".jpg") || filePath.ToLower().EndsWith(".jpeg");
	}

	/// <summary>
	/// An empty array counts as no data.
	/// </summary>
	public bool HasJpegData()
	{
		return JpegData != null && JpegData.Length > 0;
	}
}
