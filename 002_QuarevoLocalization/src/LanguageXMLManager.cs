/*
 * Reads one language XML file into a list of key/text/speech entries. Read fetches the file with a
 * blocking UnityWebRequest and checks that the root Language element's id matches the file name.
 * It then uses the version attribute to choose between the 3.0.0 reader and the older one. Both
 * readers append entries to m_Data and skip keys already present. Localization creates a fresh
 * manager per file, calls Read, then copies data into its own lookups.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.Networking;

namespace Quarevo.Localization
{
	/// <summary>
	/// One localized entry; the key is fixed at construction, while text, speech and toSpeech stay
	/// writable so AddData can overwrite an entry in place.
	/// </summary>
	[System.Serializable]
	public class LanguageXMLData
	{
		[SerializeField]
		private string m_Key = string.Empty;
		[SerializeField]
		private string m_Text = string.Empty;
		[SerializeField]
		private string m_Speech = string.Empty;
		[SerializeField]
		private bool m_ToSpeech = false;

		public string key => m_Key;
		public string text { get => m_Text; set => m_Text = value; }
		public string speech { get => m_Speech; set => m_Speech = value; }
		public bool toSpeech { get => m_ToSpeech; set => m_ToSpeech = value; }

		public LanguageXMLData(string key, string text, string speech, bool toSpeech)
		{
			m_Key = key;
			m_Text = text;
			m_Speech = speech;
			m_ToSpeech = toSpeech;
		}
	}

	[System.Serializable]
	public class LanguageXMLManager
	{
		private string __LANGUAGE_FOLDER = string.Join("/", new string[] { Application.streamingAssetsPath, Localization.__LANGUAGE_FOLDER });
		[SerializeField, HideInInspector]
		private string m_FilePath = "";
		public string filePath => m_FilePath;
		/// <summary>
		/// Replaced by the file name in Read; CheckXmlHeader compares the id attribute against it,
		/// and Localization passes it to AudioDatabase.GetHash.
		/// </summary>
		[SerializeField, HideInInspector]
		private string m_Language = "en-US";
		public string language => m_Language;
		[SerializeField, HideInInspector]
		List<LanguageXMLData> m_Data = new List<LanguageXMLData>();
		public List<LanguageXMLData> data => m_Data;

		/// <summary>
		/// Has three outcomes: a new key is appended and returned; an existing key with
		/// overrideValue updates that entry and returns it; an existing key without overrideValue
		/// changes nothing and returns null.
		/// </summary>
		public LanguageXMLData AddData(string key, string text, string speech, bool toSpeech, bool overrideValue = false)
		{
			var exist = m_Data.Find(x => x.key == key);

			if (exist != null && overrideValue)
			{
				//Update an existing value
				exist.text = text;
				exist.speech = speech;
				exist.toSpeech = toSpeech;
				return exist;
			}
			else if (exist == null)
			{
				//Add a new Data
				var o = new LanguageXMLData(key, text, speech, toSpeech);
				m_Data.Add(o);
				return o;
			}
			else return null;
		}
		/// <summary>
		/// Removes the first entry whose key equals the argument; an unknown key leaves the list
		/// untouched.
		/// </summary>
		public void RemoveData(string key)
		{
			var exist = m_Data.Find(x => x.key.Equals(key));

			//if the key exist, remove it from the list
			if (exist != null) m_Data.Remove(exist);
		}
		/// <summary>
		/// The path is recorded before any check, so filePath holds it even when Read returns
		/// false; the extension test is case-sensitive, so "fr.XML" is rejected.
		/// </summary>
		public bool Read(string path)
		{
			m_FilePath = path;

			if (!string.Equals(Path.GetExtension(path), ".xml"))
			{
				Debug.LogError($"{path} is not an XML file.");
				return false;
			}

			// The bare file name becomes the language id, e.g. "Languages/fr.xml" gives "fr",
			// which the header's id attribute must then equal.
			var languageFilename = Path.GetFileNameWithoutExtension(path);

			if (string.IsNullOrEmpty(languageFilename))
			{
				Debug.LogError($"{path} don't have name.");
				return false;
			}
			else
				m_Language = languageFilename;

			MemoryStream stream = new MemoryStream();

			// Blocks the caller by polling isDone; a connection or protocol error seen during the
			// wait returns false without logging.
			var www = UnityWebRequest.Get(path);
			www.SendWebRequest();
			while (!www.isDone)
				if (www.result == UnityWebRequest.Result.ConnectionError || www.result == UnityWebRequest.Result.ProtocolError)
					return false;
			// Any other non-success result is logged with the request error, and the read fails.
			if (www.result == UnityWebRequest.Result.Success)
			{
				stream = new MemoryStream(www.downloadHandler.data);
			}
			else
			{
				Debug.Log("Error while loading " + path + " : " + www.error);
				return false;
			}

			return LoadLanguageFile(path, stream);
		}
		/// <summary>
		/// Parse errors, a missing Language element, an id mismatch, a missing version or a bad
		/// toSpeech value all throw inside the try, get logged, and yield false; entries added
		/// before the throw stay in m_Data.
		/// </summary>
		private bool LoadLanguageFile(string path, MemoryStream stream)
		{
			var xmlDocument = new XmlDocument();
			// With no resolver, external entities and DTDs referenced by the document are not
			// fetched.
			xmlDocument.XmlResolver = null;
			try
			{
				xmlDocument.Load(stream);

				// Only the first Language element is inspected; if none exists this is null, and
				// CheckXmlHeader throws.
				var header = xmlDocument.GetElementsByTagName("Language")[0];

				//Version evolved and readed differently.
				if (CheckXmlHeader(header) != "3.0.0")
					LoadLanguageOldFile(xmlDocument);
				else
					LoadLanguageNewFile(xmlDocument);

				ManageLegacy();
			}
			catch (System.Exception e)
			{
				Debug.LogError(e);
				return false;
			}

			return true;
		}

		private void ManageLegacy()
		{
		}
		/// <summary>
		/// For fr.xml with &lt;Language id="fr" version="3.0.0"&gt; this returns "3.0.0"; any other
		/// version, e.g. "2.0", sends the file to the older reader. A header without an id
		/// attribute skips the id check.
		/// </summary>
		private string CheckXmlHeader(XmlNode header)
		{
			string version = "";

			foreach (XmlNode o in header.Attributes)
			{
				if (o.Name.Equals("id") && !o.Value.Equals(m_Language))
					throw new System.Exception("Language id doesn't correspond the file title");
				if (o.Name.Equals("version"))
					version = o.Value;
			}

			if (version == "")
				throw new System.Exception("Version hasn't been define in the XML");

			return version;
		}
		/// <summary>
		/// In the older format the key element's own inner text is the text, with no speech and
		/// toSpeech false; a key with no id attribute is stored under an empty key.
		/// </summary>
		private void LoadLanguageOldFile(XmlDocument languageFile)
		{
			foreach (XmlNode item in languageFile.GetElementsByTagName("key"))
					{
						XmlAttributeCollection temp = item.Attributes;
						string keyId = string.Empty;
			
						foreach (XmlAttribute attribute in temp)
							if (attribute.Name.Equals("id"))
							{
								keyId = attribute.Value;
								break;
							}
			
						string keyText = item.InnerText;
						// Strips tab indentation from the file but keeps line breaks in the text.
						keyText = keyText.Replace("\t", "");
			
						LanguageXMLData data = new LanguageXMLData(keyId, keyText, "", false);
			
						if (data != null && !m_Data.Exists(x => x.key.Equals(keyId)))
							m_Data.Add(data);
						else
							Debug.Log("Duplicate key : " + keyId);
					}
		}
		/// <summary>
		/// In the 3.0.0 format id and toSpeech are attributes and text and speech are child
		/// elements; if a child name repeats, the last one wins. toSpeech must parse as true or
		/// false, or the whole load fails.
		/// </summary>
		private void LoadLanguageNewFile(XmlDocument languageFile)
		{
			foreach (XmlNode key in languageFile.GetElementsByTagName("key"))
			{
				string keyId = string.Empty;
				bool toSpeech = false;

				foreach (XmlAttribute attribute in key.Attributes)
				{
					if (attribute.Name.Equals("id"))
						keyId = attribute.Value;

					if (attribute.Name.Equals("toSpeech"))
						toSpeech = bool.Parse(attribute.Value);
				}

				string keyText = string.Empty;
				string keySpeech = string.Empty;
					
				foreach (XmlNode n in key.ChildNodes)
				{
					if (n.Name.Equals("text"))
					{
						keyText = n.InnerText;
						keyText = keyText.Replace("\t", "");
					}

					if (n.Name.Equals("speech"))
					{
						keySpeech = n.InnerText;
						keySpeech = keySpeech.Replace("\t", "");
					}
				}

				LanguageXMLData data = new LanguageXMLData(keyId, keyText, keySpeech, toSpeech);

				// The first occurrence of a key wins; later duplicates are only logged.
				if (data != null && !m_Data.Exists(x => x.key.Equals(keyId)))
					m_Data.Add(data);
				else
					Debug.Log("Duplicate key : " + keyId);
			}
		}
	}
}
