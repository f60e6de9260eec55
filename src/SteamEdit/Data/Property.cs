/*
 * Property is one named, typed value inside a PropertyTable. _types maps each PropertyType ordinal
 * to the CLR type its value must have. The Value setter accepts an object of that type, or parses
 * a string for the numeric kinds. TryGetValue and GetValue return the stored value only when T is
 * assignable from the mapped type. Changing PropertyType clears the value, and copying a Property
 * builds a separate PropertyTable for Table values.
 */
using System;
using System.Drawing;

namespace SteamEdit.Data
{
    internal class Property
    {
        /// <summary>
        /// Indexed by (int)PropertyType, so entry order must follow the enum order; Pointer and END
        /// map to null, so TryGetValue always fails for them.
        /// </summary>
        private static readonly Type[] _types = new Type[]
        {
            typeof(PropertyTable), //Table    
            typeof(string), //String
            typeof(int), //Int32
            typeof(float), //Float
            null, //Pointer
            typeof(string), //WString
            typeof(Color), //Color
            typeof(ulong), //Uint64
            null, //END
        };

        public readonly string Name;

        private PropertyType _propType;
        public PropertyType PropertyType
        {
            get { return _propType; }
            internal set
            {
                if (_propType != value)
                {
                    _propType = value;
                    // Dropping the value keeps an object of the old type from being read as the
                    // new type.
                    _value = null;
                }
            }
        }

        public Type ValueType { get { return _types[(int)_propType]; } }

        private object _value;
        internal object Value
        {
            get { return _value; }
            set
            {
                // The value is cleared first, so a string given to a Table or Color property, or
                // any other mismatched non-string, leaves it null. int.Parse, ulong.Parse and
                // float.Parse use the current culture and throw FormatException on bad text.
                _value = null;

                if (ValueType.IsAssignableFrom(value.GetType()))
                    _value = value;
                else if (value is string)
                {
                    switch (_propType)
                    {
                        case PropertyType.String:
                            _value = value;
                            break;
                        case PropertyType.Int32:
                            _value = int.Parse((string)value);
                            break;
                        case PropertyType.Uint64:
                            _value = ulong.Parse((string)value);
                            break;
                        case PropertyType.Float:
                            _value = float.Parse((string)value);
                            break;
                        case PropertyType.WString:
                            _value = value;
                            break;
                    }
                }
            }
        }

        public T GetValue<T>()
        {
            TryGetValue<T>(out T result);
            return result;
        }

        /// <summary>
        /// Succeeds when T is the mapped type or a base of it: on an Int32 property,
        /// TryGetValue&lt;object&gt; returns the boxed int, while TryGetValue&lt;string&gt; returns
        /// null and false. The check uses the declared type, not the stored object, and the
        /// three-argument constructor stores its value without going through the Value setter.
        /// </summary>
        public bool TryGetValue<T>(out T result)
        {
            result = default(T);
            bool success = false;

            int propType = (int)_propType;
            if (propType >= 0 && propType < _types.Length)
            {
                Type type = _types[propType];
                if (type != null && typeof(T).IsAssignableFrom(type))
                {
                    result = (T)_value;
                    success = true;
                }
            }

            return success;
        }

        public Property(string name)
        {
            this.Name = name;
            // A new Property starts with no usable type and no value until PropertyType and Value
            // are set.
            this._propType = PropertyType._Invalid_;
            this._value = null;
        }

        public Property(string name, PropertyType type, object value)
        {
            this.Name = name;
            this._propType = type;
            this._value = value;
        }

        public Property(Property other)
        {
            this.Name = other.Name;
            this._propType = other._propType;
            // Table values get their own PropertyTable through its copy constructor; all other
            // values are assigned directly.
            if (this._propType == PropertyType.Table)
                this._value = new PropertyTable((PropertyTable)other._value);
            else
                this._value = other._value;
        }

        #region miscellaneous
        public override bool Equals(object obj)
        {
            bool equal = false;

            Property otherProp = obj as Property;
            if (otherProp != null)
            {
                // Equality requires the same name, the same type and a value that compares equal
                // through the stored object's Equals.
                equal = (
                    this.Name == otherProp.Name
                    && this._propType == otherProp._propType
                    && this._value.Equals(otherProp.Value)
                );
            }

            return equal;
        }

        public override int GetHashCode()
        {
            return this.GetType().GetHashCode() ^ this.Name.GetHashCode() ^ this._propType.GetHashCode() ^ this._value.GetHashCode();
        }
        #endregion
    }
}
