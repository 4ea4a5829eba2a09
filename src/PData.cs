using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Save store for the player's progress (best scores, coins, costumes, options, mode). Values are
/// kept in memory by type and written together, as plain JSON, to one file under
/// Application.persistentDataPath. A key that was never set reads as 0, the given default, false or
/// an empty string.
/// </summary>
public static class PData
{
	private const string fileName = "pdata.json";
	
	private static Dictionary<string, int> intValues = new Dictionary<string, int>();
	private static Dictionary<string, bool> boolValues = new Dictionary<string, bool>();
	private static Dictionary<string, string> stringValues = new Dictionary<string, string>();
	
	private static string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, fileName); }
	}
	
	/// <summary>
	/// Drops whatever is held in memory and reads the save file back, if there is one. A file that
	/// cannot be read leaves the store empty, as on a first launch.
	/// </summary>
	public static void Init()
	{
		intValues = new Dictionary<string, int>();
		boolValues = new Dictionary<string, bool>();
		stringValues = new Dictionary<string, string>();
		
		string path = FilePath;
		if (!File.Exists(path))
		{
			return;
		}
		
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
			{
				JsonElement root = doc.RootElement;
				JsonElement section;
				
				if (root.TryGetProperty("ints", out section))
				{
					foreach (JsonProperty p in section.EnumerateObject())
					{
						intValues[p.Name] = p.Value.GetInt32();
					}
				}
				if (root.TryGetProperty("bools", out section))
				{
					foreach (JsonProperty p in section.EnumerateObject())
					{
						boolValues[p.Name] = p.Value.GetBoolean();
					}
				}
				if (root.TryGetProperty("strings", out section))
				{
					foreach (JsonProperty p in section.EnumerateObject())
					{
						stringValues[p.Name] = p.Value.GetString() ?? String.Empty;
					}
				}
			}
		}
		catch (Exception e)
		{
			Debug.Log("PData: could not read " + path + ": " + e.Message);
			intValues.Clear();
			boolValues.Clear();
			stringValues.Clear();
		}
	}
	
	/// <summary>
	/// Writes every key held in memory, including ones that only LoadPdata sets. The file is
	/// written beside the old one and then moved over it, so a failed write keeps the last save.
	/// </summary>
	public static void Save()
	{
		string path = FilePath;
		Dictionary<string, object> all = new Dictionary<string, object>();
		all["ints"] = intValues;
		all["bools"] = boolValues;
		all["strings"] = stringValues;
		
		try
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			string tempPath = path + ".tmp";
			File.WriteAllText(tempPath, JsonSerializer.Serialize(all, new JsonSerializerOptions { WriteIndented = true }));
			File.Move(tempPath, path, true);
		}
		catch (Exception e)
		{
			Debug.Log("PData: could not write " + path + ": " + e.Message);
		}
	}
	
	public static int GetInt(string key)
	{
		return GetInt(key, 0);
	}
	
	public static int GetInt(string key, int defaultValue)
	{
		int value;
		if (intValues.TryGetValue(key, out value))
		{
			return value;
		}
		return defaultValue;
	}
	
	public static void SetInt(string key, int value)
	{
		intValues[key] = value;
	}
	
	public static bool GetBool(string key)
	{
		bool value;
		if (boolValues.TryGetValue(key, out value))
		{
			return value;
		}
		return false;
	}
	
	public static void SetBool(string key, bool value)
	{
		boolValues[key] = value;
	}
	
	public static string GetString(string key)
	{
		string value;
		if (stringValues.TryGetValue(key, out value))
		{
			return value;
		}
		return String.Empty;
	}
	
	public static void SetString(string key, string value)
	{
		stringValues[key] = value ?? String.Empty;
	}
}
