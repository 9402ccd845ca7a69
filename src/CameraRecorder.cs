using UnityEngine;

#pragma warning disable 618

using System;
using System.Collections.Generic;
using System.IO;

using Process=System.Diagnostics.Process;

/// <summary>
/// Record videos
/// Requires ffmpeg at /usr/local/bin/ffmpeg
/// For usage information: ffmpeg -h full
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraRecorder : MonoBehaviour
{
	/// <summary>
	/// Recording runs only when this file exists; otherwise OnEnable does nothing.
	/// </summary>
	private const string FFMPEG_BINARY = "/usr/local/bin/ffmpeg";

	// Encoding is vertically flipped to account for OpenGL artifacts
	[SerializeField]
	private String encodingOptions = "-vf vflip -vcodec h264 -preset ultrafast";
	[SerializeField]
	private String extension = "mkv";
	private Camera camera;

	private Process process;

	private BinaryWriter binaryStream;
	/// <summary>
	/// The buffer that pixels are copied to by the camera.
	/// </summary>
	private Texture2D buffer;

	private int fps = 30;

	public string RecordingName;

	private bool nameGenerated;

	//only used when writing out a WebVTT file
	StreamWriter subtitleWriter;

	//tracked for access to current frame only
	int frame = 0;

	Dictionary<string, string> timesToStrings = new Dictionary<string, string>();

	void Awake()
	{
		camera = GetComponent<Camera>();
	}

	void OnEnable()
	{
		if (File.Exists(FFMPEG_BINARY))
		{
			if (String.IsNullOrEmpty(RecordingName)) {
				RecordingName = "recording-" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + "." + extension;
				nameGenerated = true;
			}

			// Raw RGB24 frames at the camera's pixel size are piped through stdin; the output name
			// is quoted with backslashes and quotes escaped.
			var startInfo = new System.Diagnostics.ProcessStartInfo(FFMPEG_BINARY,
				"-nostdin " +
				"-f rawvideo -an " +
				"-pixel_format rgb24 -video_size " + camera.pixelWidth + "x" + camera.pixelHeight + " " +
				"-framerate " + fps + " " +
				"-i - " + encodingOptions + " " +
				"\"" + RecordingName.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");

			startInfo.RedirectStandardInput = true;
			startInfo.UseShellExecute = false;
			startInfo.WorkingDirectory = System.Environment.CurrentDirectory;
			process = Process.Start(startInfo);
			binaryStream = new BinaryWriter(process.StandardInput.BaseStream);
			buffer = new Texture2D(camera.pixelWidth, camera.pixelHeight, TextureFormat.RGB24, false);

			//write out a WebVTT file.  use the same name as the video but with the distinctive extension.
			string subtitleFile = RecordingName.Replace("." + extension, ".vtt");
			// The subtitle name comes from replacing the extension text, so the ".vtt" sits
			// wherever ".mkv" first appears in the name.
			var file = new FileStream(subtitleFile, FileMode.Create);
			subtitleWriter = new StreamWriter(file, new System.Text.UTF8Encoding(false));
			subtitleWriter.WriteLine("WEBVTT");
			subtitleWriter.WriteLine();

			//reset this.
			frame = 0;

			timesToStrings.Clear();
		}
	}

	void OnDisable()
	{
		if (process != null)
		{
			// Closing stdin ends the input so the encoder can finish the file.
			binaryStream.Flush();
			binaryStream.Close();
			process.StandardInput.Close();
			subtitleWriter.Close();

			Destroy(buffer);

			//write the data to a json file too if needed
			string jsonFile = RecordingName.Replace("." + extension, ".json");
			// Maps start times in seconds with 3 decimals to subtitle text; a later subtitle at
			// the same time replaces the earlier one.
			string json = JsonFx.Json.JsonWriter.Serialize(timesToStrings);
			File.WriteAllText(jsonFile, json);

			if (nameGenerated) {
				RecordingName = null;
				nameGenerated = false;
			}

		}
	}

	public int GetFrame()
	{
		return frame;
	}

	/// <summary>
	/// Needs a recording in progress, since the writer exists only once OnEnable has started the
	/// encoder.
	/// </summary>
	public void AddSubtitle(int startFrame, int endFrame, string text)
	{
		subtitleWriter.WriteLine(formatFrameTime(startFrame) + " --> " + formatFrameTime(endFrame));
		subtitleWriter.WriteLine(text);
		subtitleWriter.WriteLine();

		float time = (float)startFrame / (float)fps;
		timesToStrings[time.ToString("F3")] = text;

	}

	// hh:mm:ss.mmm
	private string formatFrameTime(int frame)
	{
		// At 30 fps frame 1850 gives 61666 ms, which formats as 00:01:01.666.
		int ms = 1000*frame/fps;

		int sec = ms/1000;
		ms %= 1000;

		int min = sec/60;
		sec %= 60;

		int hour = min/60;
		min %= 60;


		return hour.ToString("00") + ":" + min.ToString("00") + ":" + sec.ToString("00") + "." + ms.ToString("000");
	}

	void OnPostRender()
	{
		if (enabled && process != null && !process.HasExited)
		{
			//tick up the frame
			frame += 1;

			// copy to buffer
			buffer.ReadPixels(camera.pixelRect, 0, 0);
			// get buffer pixels
			Color32[] pixels = buffer.GetPixels32();
			// Writes three bytes per pixel in r,g,b order to match the rgb24 input format; alpha
			// is dropped.
			foreach (var pixel in pixels)
			{
				// write to stream
				binaryStream.Write(pixel.r);
				binaryStream.Write(pixel.g);
				binaryStream.Write(pixel.b);
			}
		}
	}
}
