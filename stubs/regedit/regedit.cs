// Stand-in for Windows' regedit, which BackupLyricInfo runs as "regedit /e <file> <key>".
// It exports the named key, its values and its subkeys from the registry in .reg text form.
using System;
using System.IO;
using System.Text;
using Microsoft.Win32;

namespace regedit
{
	class Program
	{
		static int Main(string[] args)
		{
			if (args.Length < 3 || !string.Equals(args[0], "/e", StringComparison.OrdinalIgnoreCase))
			{
				Console.Error.WriteLine("usage: regedit /e <file> <key>");
				return 1;
			}
			// The key name may hold spaces, which split it over several arguments. Mono hands a
			// child its arguments through a shell-style parse that drops lone backslashes, so the
			// name is matched against the registry's own key names, with or without them.
			string keyName = string.Join(" ", args, 2, args.Length - 2).Replace("\\", "");
			RegistryKey key = null;
			foreach (RegistryKey hive in new RegistryKey[] { Registry.CurrentUser, Registry.LocalMachine, Registry.ClassesRoot, Registry.Users, Registry.CurrentConfig })
			{
				key = key ?? FindKey(hive, keyName);
			}
			if (key == null)
			{
				Console.Error.WriteLine("Unable to find the key " + keyName);
				return 1;
			}
			using (StreamWriter file = new StreamWriter(args[1], false, Encoding.Unicode))
			{
				file.WriteLine("Windows Registry Editor Version 5.00");
				WriteKey(file, key, key.Name);
			}
			return 0;
		}

		/// <summary>
		/// The key at or under key whose full name, less its backslashes, is wanted.
		/// </summary>
		static RegistryKey FindKey(RegistryKey key, string wanted)
		{
			string name = key.Name.Replace("\\", "");
			if (!wanted.StartsWith(name, StringComparison.OrdinalIgnoreCase))
			{
				return null;
			}
			if (wanted.Length == name.Length)
			{
				return key;
			}
			foreach (string subKeyName in key.GetSubKeyNames())
			{
				RegistryKey found = FindKey(key.OpenSubKey(subKeyName), wanted);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// Writes one key with its values, then each subkey in turn.
		/// </summary>
		static void WriteKey(StreamWriter file, RegistryKey key, string keyName)
		{
			file.WriteLine();
			file.WriteLine("[" + keyName + "]");
			foreach (string valueName in key.GetValueNames())
			{
				string name = valueName.Length == 0 ? "@" : Quote(valueName);
				file.WriteLine(name + "=" + FormatValue(key.GetValue(valueName)));
			}
			foreach (string subKeyName in key.GetSubKeyNames())
			{
				using (RegistryKey subKey = key.OpenSubKey(subKeyName))
				{
					WriteKey(file, subKey, keyName + "\\" + subKeyName);
				}
			}
		}

		static string FormatValue(object value)
		{
			if (value is int)
			{
				return "dword:" + ((int)value).ToString("x8");
			}
			if (value is long)
			{
				return "hex(b):" + Hex(BitConverter.GetBytes((long)value));
			}
			if (value is byte[])
			{
				return "hex:" + Hex((byte[])value);
			}
			if (value is string[])
			{
				return "hex(7):" + Hex(Encoding.Unicode.GetBytes(string.Join("\0", (string[])value) + "\0\0"));
			}
			return Quote(Convert.ToString(value));
		}

		static string Hex(byte[] data)
		{
			return BitConverter.ToString(data).Replace('-', ',').ToLowerInvariant();
		}

		static string Quote(string text)
		{
			return "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
		}
	}
}
