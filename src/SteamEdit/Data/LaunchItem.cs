/*
 * LaunchItem holds the four strings of one launch entry, and LaunchTable keeps those entries as
 * Table-typed children of a single PropertyTable, keyed by decimal index strings. Items rebuilds
 * LaunchItem objects from those children, skips entries whose config oslist names something other
 * than "windows", and fills any missing field with "". Add goes the other way, turning a
 * LaunchItem into a child table and storing it under the next index. PropertyTable hands out a
 * table built from the internal one, while PropertyTableRef gives the held instance itself, so
 * edits through it change this LaunchTable.
 */
using System.Linq;

namespace SteamEdit.Data
{
    internal class LaunchItem
    {
        public string Label = "";
        public string Executable = "";
        public string Arguments = "";
        public string WorkingDir = "";
    }

    internal class LaunchTable
    {
        private PropertyTable _propertyTable;
        public PropertyTable PropertyTable { get { return new PropertyTable(_propertyTable); } }
        public PropertyTable PropertyTableRef { get { return _propertyTable; } }
        /// <summary>
        /// Counts every child of the wrapped table, including non-Table children and entries that
        /// Items filters out, so it can exceed the number of items enumerated.
        /// </summary>
        public int Count { get { return _propertyTable.Count; } }

        public System.Collections.Generic.IEnumerable<LaunchItem> Items
        {
            get
            {
                // Only Table-typed children count as entries, ordered by index: shorter names
                // first, then ordinal-ignore-case name, so "2" sorts before "10".
                return _propertyTable.Properties
                    .Where<Property>(prop => prop.PropertyType == PropertyType.Table)
                    .OrderBy<Property, int>(prop => prop.Name.Length)
                    .ThenBy<Property, string>(prop => prop.Name, System.StringComparer.OrdinalIgnoreCase)
                    .Select<Property, PropertyTable>(prop => prop.GetValue<PropertyTable>())
                    .Where<PropertyTable>(
                        delegate(PropertyTable table)
                        {
                            string osList;
                            PropertyTable config;
                            // An entry is dropped only when it has a config table with an oslist
                            // string that differs from "windows", for example "linux" or
                            // "windows,linux"; a missing config or missing oslist keeps it.
                            if (table.TryGetPropertyValue<PropertyTable>("config", out config)
                                && config.TryGetPropertyValue<string>("oslist", out osList)
                                && osList != "windows")
                            {
                                return false;
                            }
                            return true;
                        }
                    )
                    .Select<PropertyTable, LaunchItem>(
                        table => new LaunchItem()
                        {
                            Label = table.GetPropertyValue<string>("description", ""),
                            Executable = table.GetPropertyValue<string>("executable", ""),
                            Arguments = table.GetPropertyValue<string>("arguments", ""),
                            WorkingDir = table.GetPropertyValue<string>("workingdir", "")
                        }
                    );
            }
        }

        public LaunchTable()
        {
            _propertyTable = new PropertyTable();
        }

        public LaunchTable(LaunchTable other)
        {
            // other.PropertyTable already builds a new table, and the PropertyTable constructor is
            // then applied to that result.
            _propertyTable = new PropertyTable(other.PropertyTable);
        }

        public LaunchTable(PropertyTable table)
        {
            _propertyTable = new PropertyTable(table);
        }

        public LaunchTable(System.Collections.Generic.IEnumerable<LaunchItem> items)
        {
            _propertyTable = new PropertyTable();

            // Each item goes through Add, so the items receive keys "0", "1", "2", … in
            // enumeration order.
            foreach (LaunchItem item in items)
                Add(item);
        }

        public void Clear()
        {
            _propertyTable.Clear();
        }

        public void Add(LaunchItem item)
        {
            PropertyTable table = new PropertyTable();
            // executable is always written, even when empty; the other three keys are written only
            // when non-empty, and Items reads any absent key back as "".
            table.SetPropertyValue("executable", PropertyType.String, item.Executable);
            if (item.Label.Length > 0) table.SetPropertyValue("description", PropertyType.String, item.Label);
            if (item.Arguments.Length > 0) table.SetPropertyValue("arguments", PropertyType.String, item.Arguments);
            if (item.WorkingDir.Length > 0) table.SetPropertyValue("workingdir", PropertyType.String, item.WorkingDir);

            // The key is the child count before insertion: a table holding "0" and "1" gets the
            // new entry under "2", which Items' length-then-name ordering places last.
            _propertyTable.SetPropertyValue(_propertyTable.Count.ToString(), PropertyType.Table, table);
        }
    }
}
