// Stand-in for SmartLocalization's LanguageManager: reads Resources/Localization/Language.<code>.resx, English when a language has no file.
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        private const string DefaultLanguage = "en";
        private static LanguageManager instance;
        private Dictionary<string, string> texts = new Dictionary<string, string>();
        private string loadedLanguage;

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                    instance.ChangeLanguage(DefaultLanguage);
                }
                return instance;
            }
        }

        internal static void ResetAll() => instance = null;

        public void ChangeLanguage(string languageCode)
        {
            TextAsset data = Resources.Load("Localization/Language." + languageCode, typeof(TextAsset)) as TextAsset;
            if (data == null && languageCode != DefaultLanguage)
            {
                Debug.Log("SmartLocalization: no language data for '" + languageCode + "', using '" + DefaultLanguage + "'");
                languageCode = DefaultLanguage;
                data = Resources.Load("Localization/Language." + languageCode, typeof(TextAsset)) as TextAsset;
            }
            if (data == null)
            {
                Debug.LogWarning("SmartLocalization: no language data for '" + languageCode + "'");
                return;
            }
            texts = Parse(data.text);
            loadedLanguage = languageCode;
            Debug.Log("SmartLocalization: ChangeLanguage(" + languageCode + "), " + texts.Count + " keys");
        }

        public bool HasKey(string key) => key != null && texts.ContainsKey(key);

        public string GetTextValue(string key)
        {
            if (key != null && texts.TryGetValue(key, out string value)) return value;
            Debug.LogWarning("SmartLocalization: no key '" + key + "' in language '" + loadedLanguage + "'");
            return null;
        }

        // Standard resx: <root><data name="key" xml:space="preserve"><value>text</value></data>...</root>
        private static Dictionary<string, string> Parse(string xml)
        {
            var result = new Dictionary<string, string>();
            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(xml.TrimStart((char)0xFEFF));
            foreach (XmlNode node in doc.GetElementsByTagName("data"))
            {
                string name = node.Attributes?["name"]?.Value;
                XmlNode value = node.SelectSingleNode("value");
                if (name != null) result[name] = value != null ? value.InnerText : "";
            }
            return result;
        }
    }
}
