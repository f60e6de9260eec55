using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SteamEdit.Data
{
    /// <summary>
    /// An ordered list of named properties. The order is kept as read, so a table read and written
    /// back gives the same bytes. Nested tables are stored by reference.
    /// </summary>
    internal class PropertyTable
    {
        private readonly List<Property> _properties;

        public IEnumerable<Property> Properties { get { return _properties; } }
        public IEnumerable<string> PropertyNames { get { return _properties.Select(prop => prop.Name).ToList(); } }
        public int Count { get { return _properties.Count; } }

        public PropertyTable()
        {
            _properties = new List<Property>();
        }

        /// <summary>
        /// A deep copy: Property's copy constructor copies nested tables.
        /// </summary>
        public PropertyTable(PropertyTable other)
        {
            _properties = other._properties.Select(prop => new Property(prop)).ToList();
        }

        private Property Find(string name)
        {
            return _properties.FirstOrDefault(prop => prop.Name == name);
        }

        public void Clear()
        {
            _properties.Clear();
        }

        public bool HasProperty(params string[] path)
        {
            PropertyTable table = this;
            for (int i = 0; i < path.Length - 1; i++)
            {
                if (!table.TryGetPropertyValue(path[i], out table))
                    return false;
            }
            return table.Find(path[path.Length - 1]) != null;
        }

        public void RemoveProperty(string name)
        {
            _properties.RemoveAll(prop => prop.Name == name);
        }

        public PropertyType GetPropertyType(string name)
        {
            Property prop = Find(name);
            return prop != null ? prop.PropertyType : PropertyType._Invalid_;
        }

        public object GetPropertyAsObject(string name)
        {
            Property prop = Find(name);
            return prop != null ? prop.Value : null;
        }

        /// <summary>
        /// Gives false when the key is missing or its value is not of T's kind.
        /// </summary>
        public bool TryGetPropertyValue<T>(string name, out T value)
        {
            value = default(T);
            Property prop = Find(name);
            return prop != null && prop.TryGetValue(out value);
        }

        public T GetPropertyValue<T>(string name, T defaultValue)
        {
            return TryGetPropertyValue(name, out T value) ? value : defaultValue;
        }

        /// <summary>
        /// Gives defaultValue when a key on the path is missing, a step of the path is not a table,
        /// or the value is not of T's kind.
        /// </summary>
        public T GetPropertyValue<T>(T defaultValue, params string[] path)
        {
            PropertyTable table = this;
            for (int i = 0; i < path.Length - 1; i++)
            {
                if (!table.TryGetPropertyValue(path[i], out table))
                    return defaultValue;
            }
            return table.GetPropertyValue(path[path.Length - 1], defaultValue);
        }

        /// <summary>
        /// Appends as read, without looking for an existing key.
        /// </summary>
        public void AddPropertyValue(string name, PropertyType type, object value)
        {
            _properties.Add(new Property(name, type, value));
        }

        /// <summary>
        /// An existing key is replaced in place and a new one appended. Returns true only when
        /// something changed: a new key, another type or an unequal value.
        /// </summary>
        public bool SetPropertyValue(string name, PropertyType type, object value)
        {
            int index = _properties.FindIndex(prop => prop.Name == name);
            if (index < 0)
            {
                AddPropertyValue(name, type, value);
                return true;
            }

            Property old = _properties[index];
            if (old.PropertyType == type && Equals(old.Value, value))
                return false;

            _properties[index] = new Property(name, type, value);
            return true;
        }

        /// <summary>
        /// Like SetPropertyValue(name, type, value), creating the missing tables on the path.
        /// </summary>
        public bool SetPropertyValue(PropertyType type, object value, params string[] path)
        {
            bool changed = false;
            PropertyTable table = this;
            for (int i = 0; i < path.Length - 1; i++)
            {
                PropertyTable next = table.GetPropertyValue<PropertyTable>(path[i], null);
                if (next == null)
                {
                    next = new PropertyTable();
                    table.SetPropertyValue(path[i], PropertyType.Table, next);
                    changed = true;
                }
                table = next;
            }
            return table.SetPropertyValue(path[path.Length - 1], type, value) || changed;
        }

        #region miscellaneous
        public override bool Equals(object obj)
        {
            PropertyTable other = obj as PropertyTable;
            return other != null && _properties.SequenceEqual(other._properties);
        }

        public override int GetHashCode()
        {
            return _properties.Aggregate(Count, (hash, prop) => hash * 31 ^ prop.GetHashCode());
        }

        /// <summary>
        /// The KeyValues text form: quoted names and values, nested tables in braces, one tab of
        /// indent a level.
        /// </summary>
        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            AppendText(text, "");
            return text.ToString();
        }

        private void AppendText(StringBuilder text, string indent)
        {
            foreach (Property prop in _properties)
            {
                if (prop.PropertyType == PropertyType.Table)
                {
                    text.Append(indent).Append('"').Append(prop.Name).Append("\"\n");
                    text.Append(indent).Append("{\n");
                    ((PropertyTable)prop.Value).AppendText(text, indent + "\t");
                    text.Append(indent).Append("}\n");
                }
                else
                {
                    text.Append(indent).Append('"').Append(prop.Name).Append("\"\t\t\"")
                        .Append(Convert.ToString(prop.Value, CultureInfo.InvariantCulture)).Append("\"\n");
                }
            }
        }
        #endregion
    }
}
