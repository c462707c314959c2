/*
 * Stores a Guid as text so Unity can serialize it, with implicit conversions to and from
 * System.Guid. Equality, hashing and ordering all use the stored string with ordinal comparison,
 * so the same GUID written in two formats counts as two different values.
 */
using System;

namespace Quarevo
{
    [Serializable]
    public struct SerializableGuid : IComparable, IComparable<SerializableGuid>, IEquatable<SerializableGuid>
	{
        [SDK.Utilities.ReadOnly]
        public string Value;

        private SerializableGuid(string value)
		{
			Value = value;
		}

		public static implicit operator SerializableGuid(Guid guid)
		{
			return new SerializableGuid(guid.ToString());
		}

		public static implicit operator Guid(SerializableGuid serializableGuid)
		{
			// A null Value throws, and so does a Value that isn't a parseable GUID, with a
			// FormatException.
			return new Guid(serializableGuid.Value);
		}

		public int CompareTo(object value)
		{
			// Null sorts before any value, and an argument that isn't a SerializableGuid throws.
			if (value == null)
			{
				return 1;
			}

			if (!(value is SerializableGuid))
			{
				throw new ArgumentException("Must be SerializableGuid");
			}

			if (((SerializableGuid)value).Value != Value)
			{
				return string.CompareOrdinal(Value, ((SerializableGuid)value).Value);
			}

			return 0;
		}

		public int CompareTo(SerializableGuid other)
		{
			if (other.Value != Value)
			{
				return string.CompareOrdinal(Value, other.Value);
			}

			return 0;
		}

		public bool Equals(SerializableGuid other)
		{
			return Value == other.Value;
		}

		public override bool Equals(object obj)
		{
			// ValueType.Equals is false for any other type, a boxed Guid included; otherwise it
			// compares the Value fields.
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			if (Value == null)
			{
				return 0;
			}
			return Value.GetHashCode();
		}

		public override string ToString()
		{
            // A null or empty Value gives an empty string; any other Value is parsed and printed
            // in Guid's default lowercase, hyphenated form.
            if (string.IsNullOrEmpty(Value))
            {
                return string.Empty;
            }
            return new Guid(Value).ToString();
		}

		public static bool operator ==(SerializableGuid lhs, SerializableGuid rhs)
		{
			return lhs.Equals(rhs);
		}

		public static bool operator ==(SerializableGuid lhs, Guid rhs)
		{
			return lhs.Equals(rhs);
		}

		public static bool operator !=(SerializableGuid lhs, SerializableGuid rhs)
		{
			return !(lhs == rhs);
		}

		public static bool operator !=(SerializableGuid lhs, Guid rhs)
		{
			return !(lhs == rhs);
		}
	}
}
