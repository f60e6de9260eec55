/*
 * Holds application settings as typed properties backed by a dictionary keyed by property name,
 * persisted to Settings.xml in the program directory. Construction first seeds every public
 * property from its DefaultValue attribute. If the file exists, it then overwrites each property
 * with the parsed text of the element of the same name; missing or unparsable elements keep the
 * default. Save writes every public property back as a child of a Settings root using ToString.
 * ParseXml reads that text format back in. All access goes through the single Default instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml;
using SteamEdit.Data;

namespace Common
{
    internal class Settings
    {
        /// <summary>
        /// Built on first use of Settings, so the file read happens then.
        /// </summary>
        public static readonly Settings Default = new Settings();

        private readonly string _settingsFilePath;
        /// <summary>
        /// Getters cast straight out of this dictionary, so a key must already exist. The defaults
        /// pass in the constructor is what guarantees this.
        /// </summary>
        private readonly Dictionary<string, object> _values;

        [DefaultValue(true)]
        public bool EnableCompleted
        {
            get => (bool)_values["EnableCompleted"];
            set => _values["EnableCompleted"] = value;
        }

        [DefaultValue(true)]
        public bool EnableHidden
        {
            get => (bool)_values["EnableHidden"];
            set => _values["EnableHidden"] = value;
        }
        
        [DefaultValue(AppInfoEntryType.Game | AppInfoEntryType.Application | AppInfoEntryType.Video)]
        public AppInfoEntryType Filters
        {
            get => (AppInfoEntryType)_values["Filters"];
            set => _values["Filters"] = value;
        }

        [DefaultValue(true)]
        public bool EnableAutoUpdate
        {
            get => (bool)_values["EnableAutoUpdate"];
            set => _values["EnableAutoUpdate"] = value;
        }

        [DefaultValue("")]
        public string AutoUpdateFeed
        {
            get => (string)_values["AutoUpdateFeed"];
            set => _values["AutoUpdateFeed"] = value;
        }

        [DefaultValue("")]
        public string AppInfoPath
        {
            get => (string)_values["AppInfoPath"];
            set => _values["AppInfoPath"] = value;
        }
        
        [DefaultValue("")]
        public string ModsLocation
        {
            get => (string)_values["ModsLocation"];
            set => _values["ModsLocation"] = value;
        }

        [DefaultValue("")]
        public string ShownVersion
        {
            get => (string)_values["ShownVersion"];
            set => _values["ShownVersion"] = value;
        }

        [DefaultValue(int.MaxValue)]
        public int WindowLocationX
        {
            get => (int)_values["WindowLocationX"];
            set => _values["WindowLocationX"] = value;
        }

        [DefaultValue(int.MaxValue)]
        public int WindowLocationY
        {
            get => (int)_values["WindowLocationY"];
            set => _values["WindowLocationY"] = value;
        }

        [DefaultValue(int.MaxValue)]
        public int WindowSizeX
        {
            get => (int)_values["WindowSizeX"];
            set => _values["WindowSizeX"] = value;
        }

        [DefaultValue(int.MaxValue)]
        public int WindowSizeY
        {
            get => (int)_values["WindowSizeY"];
            set => _values["WindowSizeY"] = value;
        }

        private Settings()
        {
            _values = new Dictionary<string, object>();

            // Every public property needs a DefaultValue attribute. Without one, no dictionary
            // entry is created and that property's getter throws KeyNotFoundException when ReadXml
            // reads the current value.
            var props = GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var prop in props)
            {
                var attr = (DefaultValueAttribute)Attribute.GetCustomAttribute(prop, typeof(DefaultValueAttribute));
                if (attr != null) prop.SetValue(this, attr.Value, null);
            }

            _settingsFilePath = Path.Combine(AppHelper.GetAppDirectory(), "Settings.xml");
            if (File.Exists(_settingsFilePath))
            {
                using (var reader = XmlReader.Create(_settingsFilePath))
                {
                    var doc = new XmlDocument();
                    doc.Load(reader);
                    var root = doc.DocumentElement;

                    // ReadXml is generic over the property type, so it is looked up by reflection
                    // and closed with MakeGenericMethod for each property. The default set above
                    // serves as the fallback value.
                    foreach (var prop in props)
                        GetType().GetMethod("ReadXml", BindingFlags.Instance | BindingFlags.NonPublic).MakeGenericMethod(prop.PropertyType).Invoke(this, new object[] { root, prop.Name });
                }
            }
        }

        public void Save()
        {
            // Ensures the target folder exists before XmlWriter creates the file.
            Directory.CreateDirectory(Path.GetDirectoryName(_settingsFilePath));

            var settings = new XmlWriterSettings { Indent = true };
            using (var writer = XmlWriter.Create(_settingsFilePath, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("Settings");

                var props = GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
                foreach (var prop in props)
                {
                    writer.WriteStartElement(prop.Name);
                    // ToString is the stored format: for example, a bool becomes "True" and a
                    // flags enum becomes "Game, Application, Video". ParseXml's TryParse and
                    // Enum.Parse branches accept both forms.
                    writer.WriteValue(prop.GetValue(this, null).ToString());
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }

        #region Utility Methods...
        private void ReadXml<T>(XmlElement root, string name)
        {
            // An unknown name leaves the property untouched.
            var prop = GetType().GetProperty(name);
            if(prop != null)
                prop.SetValue(this, ParseXml(root, name, (T)prop.GetValue(this, null)), null);
        }

        /// <summary>
        /// Picks a strategy by type: a public static TryParse(string, out T) on T if one is found,
        /// otherwise Enum.Parse for enums, otherwise raw text for string. Any other type, or a
        /// missing element, returns defaultValue unchanged.
        /// </summary>
        private static T ParseXml<T>(XmlElement root, string name, T defaultValue)
        {
            var value = defaultValue;
            if(root[name] != null)
            {
                var args = new[] { typeof(string), typeof(T).MakeByRefType() };
                var tryParse = typeof(T).GetMethod("TryParse", args);

                if(tryParse != null)
                {
                    // The null slot receives the out argument after Invoke; it is only used when
                    // TryParse returns true.
                    var parameters = new object[] { root[name].InnerText, null };
                    if((bool)tryParse.Invoke(null, parameters))
                        value = (T)parameters[1];
                }
                else if(typeof(T).IsEnum) // cannot do constrained generics, so take the long way around
                {
                    // Text that names no enum value is swallowed, leaving the default in place.
                    try { value = (T)Enum.Parse(typeof(T), root[name].InnerText); } catch(Exception) { }
                }
                else if(typeof(T).IsAssignableFrom(typeof(string)))
                {
                    // The inner text is taken as-is, so an empty element yields an empty string
                    // rather than the default.
                    value = (T)(object)root[name].InnerText;
                }
            }
            return value;
        }
        #endregion
    }
}
