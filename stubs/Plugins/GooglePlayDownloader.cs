// Stand-in for the Google Play expansion-file downloader plugin (third-party, outside service):
// the expansion folder is "obb" under Application.persistentDataPath, and FetchOBB stands in for
// the download by writing the main expansion file there.
using System.IO;
using System.Text;
using UnityEngine;

public static class GooglePlayDownloader
{
	const string MainFileName = "main.obb";
	const string PatchFileName = "patch.obb";

	public static string GetExpansionFilePath()
	{
		return Path.Combine(Application.persistentDataPath, "obb");
	}

	/// <summary>The main expansion file in the folder, or null when it is not there.</summary>
	public static string GetMainOBBPath(string expansionFilePath)
	{
		return ExistingFile(expansionFilePath, MainFileName);
	}

	/// <summary>The patch expansion file in the folder, or null when it is not there.</summary>
	public static string GetPatchOBBPath(string expansionFilePath)
	{
		return ExistingFile(expansionFilePath, PatchFileName);
	}

	public static void FetchOBB()
	{
		string folder = GetExpansionFilePath();
		Directory.CreateDirectory(folder);
		File.WriteAllBytes(Path.Combine(folder, MainFileName), Encoding.UTF8.GetBytes("main expansion file"));
		Debug.Log("GooglePlayDownloader: main expansion file fetched to " + folder);
	}

	static string ExistingFile(string folder, string fileName)
	{
		string path = Path.Combine(folder, fileName);
		return File.Exists(path) ? path : null;
	}
}
