using UnityEngine;
using System.Collections.Generic;

namespace RollerRally
{
	/// <summary>
	/// The game's texts, read from the string table Resources/Texts (key=value lines, \n for a line
	/// break). A key the table lacks is given back as it is.
	/// </summary>
	public static class TextManager
	{
		private static Dictionary<string, string> texts;

		public static void Init()
		{
			texts = new Dictionary<string, string>();
			TextAsset table = Resources.Load("Texts") as TextAsset;
			if (table == null) return;
			foreach (string line in table.text.Split('\n'))
			{
				int split = line.IndexOf('=');
				if (split > 0) texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).TrimEnd('\r').Replace("\\n", "\n");
			}
		}

		public static string Get(string key)
		{
			// A level can load before the menu ever ran Init.
			if (texts == null) Init();
			string text;
			return key != null && texts.TryGetValue(key, out text) ? text : key;
		}
	}
}
