/*
 * Holds a string whose characters can be replaced one at a time through the indexer, and compares
 * by text. The read members pass through to the held string, while the indexer setter swaps in a
 * new string built from a copied char array.
 */
namespace LANVONEX
{
    public class YMediumString
    {
        private string stringValue;

        /// <summary>
        /// A null argument is stored as it is, so Equals, GetHashCode, Length and the other
        /// forwarding members then throw NullReferenceException.
        /// </summary>
        public YMediumString(string value) { stringValue = value; }

        public YMediumString(char[] value) { stringValue = new string(value); }

        public YMediumString() { stringValue = ""; }

        /// <summary>
        /// Comparison is ordinal and case-sensitive; a YLongString equals a YMediumString with the
        /// same text.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as YMediumString;
            if (other is null)
                return false;
            return this.stringValue.Equals(other.stringValue);
        }

        /// <summary>
        /// The hash comes from the current text, matching Equals, so an instance changed through
        /// the indexer while it is a dictionary key or set member will no longer be found.
        /// </summary>
        public override int GetHashCode()
        {
            return this.stringValue.GetHashCode();
        }

        public static bool operator ==(YMediumString obj1, YMediumString obj2)
        {
            // Two nulls are equal; a null and a non-null are not.
            if (obj1 is null || obj2 is null)
                return obj1 is null && obj2 is null;
            // For non-null operands this gives the same ordinal result as Equals.
            return obj1.stringValue == obj2.stringValue;
        }

        public static bool operator !=(YMediumString obj1, YMediumString obj2)
        {
            return !(obj1 == obj2);
        }

        public char[] ToCharArray()
        {
            return stringValue.ToCharArray();
        }

        /// <summary>
        /// An index below 0 or at least Length throws IndexOutOfRangeException on both get and set.
        /// </summary>
        public char this[int index]
        {
            get { return stringValue[index]; }
            set
            {
                // The whole string is copied to change one char, so each set costs time
                // proportional to Length.
                char[] chars = stringValue.ToCharArray();
                chars[index] = value;
                stringValue = new string(chars);
            }
        }

        public int Length
        {
            get { return stringValue.Length; }
        }

        public bool Contains(string value)
        {
            return stringValue.Contains(value);
        }

        public bool StartsWith(string value)
        {
            return stringValue.StartsWith(value);
        }

        public bool EndsWith(string value)
        {
            return stringValue.EndsWith(value);
        }

        public string Substring(int startIndex)
        {
            return stringValue.Substring(startIndex);
        }

        public string Substring(int startIndex, int length)
        {
            return stringValue.Substring(startIndex, length);
        }

        public override string ToString()
        {
            return stringValue;
        }
    }
}
