using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// Text files the game keeps between runs (the downloaded YAML files), under
	/// Application.persistentDataPath. The encrypt flags are kept in the calls, but the text is
	/// stored and read as it is: no encryption is applied here.
	/// </summary>
	public static class IG_FileUtility
	{
		public static string GetSecureFilePath(string name)
		{
			return Path.Combine(Application.persistentDataPath, name);
		}

		public static bool CheckFileExists(string path)
		{
			return File.Exists(path);
		}

		public static void SaveDataInFile(string data, string name, bool encrypt)
		{
			File.WriteAllText(GetSecureFilePath(name), data);
		}

		/// <summary>
		/// The stored text, or null when there is no such file.
		/// </summary>
		public static string LoadDecryptedFile(string name, bool encrypted)
		{
			string path = GetSecureFilePath(name);
			if (!CheckFileExists(path))
			{
				return null;
			}
			return File.ReadAllText(path);
		}

		/// <summary>
		/// The MD5 hash of the text's UTF-8 bytes, as 32 lower-case hex digits.
		/// </summary>
		public static string Md5Sum(string s)
		{
			byte[] hash;
			using (MD5 md5 = MD5.Create())
			{
				hash = md5.ComputeHash(Encoding.UTF8.GetBytes(s));
			}

			StringBuilder hex = new StringBuilder();
			foreach (byte b in hash)
			{
				hex.Append(b.ToString("x2"));
			}
			return hex.ToString();
		}
	}
}
