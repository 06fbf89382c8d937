/*
 * Keeps string settings in memory and persists them to an XML file in the user's application-data
 * folder. Load must run first, because it creates the dictionary that the indexer, SetValue and
 * Save use. Load reads each child of the root, taking the text of its key and value elements. Save
 * writes only settings flagged persistent, and only after a change has been recorded since Load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Microsoft.ManagementConsole.MceSnapin
{
	internal class AppConfig
	{
		static readonly object _lock = new object();

		/// <summary>
		/// Created lazily by Instance, which checks for null both before and inside the lock so
		/// only one instance is built.
		/// </summary>
		static AppConfig _instance;
		private class Setting
		{
			public Setting(string value, bool persistent)
			{
				Value = value;
				Persistent = persistent;
			}
			public string Value { get; set; }
			public bool Persistent { get; set; }
		}
		private bool _dirty;
		private Dictionary<string, Setting> _config;

		private AppConfig()
		{
		}

		public static AppConfig Instance
		{
			get
			{
				if (_instance == null)
				{
					lock (_lock)
					{
						if (_instance == null)
						{
							_instance = new AppConfig();
						}
					}
				}
				return _instance;
			}
		}

		public bool Load()
		{
			_config = new Dictionary<string, Setting>();

			string configFilePath = GetConfigPath();

			if (File.Exists(configFilePath))
			{
				//
				// Read File to XML Doc
				//
				XmlDocument doc = new XmlDocument();
				// With no resolver, external references in the file are not fetched during load.
				doc.XmlResolver = null;
				doc.Load(configFilePath);

				//
				// Parse DOM tree for settings
				//
				foreach (XmlNode setting in doc.DocumentElement.ChildNodes)
				{
					// A setting without a key or value element gets an empty string; a repeated
					// key makes Add throw and stops Load.
					string key = "";
					string value = "";

					foreach (XmlNode n in setting.ChildNodes)
					{
						switch (n.Name.ToLower())
						{
							case "key":
								key = n.InnerText;
								break;
							case "value":
								value = n.InnerText;
								break;
						}
					}
					_config.Add(key, new Setting(value, true));
				}
			}
			_dirty = false;
			return true;
		}

		public bool Save()
		{
			bool result = false;

			if (_dirty)
			{
				// Any exception while building or writing the document is swallowed, so Save
				// returns false instead of throwing.
				try
				{
					//
					// Write a new XML DOM tree to config file
					//
					XmlDocument doc = new XmlDocument();

					XmlElement config = doc.CreateElement("config");
					doc.AppendChild(config);

					foreach (KeyValuePair<string, Setting> kvp in _config)
					{
						if (kvp.Value.Persistent)
						{
							XmlElement setting = doc.CreateElement("setting");
							XmlElement key = doc.CreateElement("key");
							key.InnerText = kvp.Key;
							setting.AppendChild(key);
							XmlElement value = doc.CreateElement("value");
							value.InnerText = kvp.Value.Value;
							setting.AppendChild(value);
							config.AppendChild(setting);
						}
					}
					doc.Save(GetConfigPath());
					result = true;
				}
				catch 
				{
				}
			}
			else
			{
				//
				// Conf file has not been modified
				//
				result = true;
			}
			return result;
		}

		public string this[string key]
		{
			get
			{
				try
				{
					return _config[key].Value;
				}
				catch (KeyNotFoundException)
				{
					// A missing key reads as an empty string.
					return "";
				}
			}
			set
			{
				SetValue(key, value, true);
			}
		}

		/// <summary>
		/// For an existing key only the value changes; its persistent flag stays as first set.
		/// </summary>
		public void SetValue(string key, string value, bool persistent)
		{
			//
			// Set new value
			//
			if (_config.ContainsKey(key))
				_config[key].Value = value;
			else
				_config.Add(key, new Setting(value, persistent));

			_dirty = true;
		}

		public DateTime? GetDateTimeValue(string key)
		{
			DateTime? date = null;
			Setting s;
			if (_config.TryGetValue(key, out s))
			{
				DateTime d;
				// A missing key or unparseable text yields null.
				if (DateTime.TryParse(s.Value, out d))
				{
					date = d;
				}
			}

			return date;
		}

		private string GetConfigPath()
		{
			string configFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MailCarrier7");
			// Ensures the folder exists for both Load and Save; this has no effect if it already
			// exists.
			Directory.CreateDirectory(configFolder);
			return Path.Combine(configFolder, "userConfig.xml");
		}
	}
}
