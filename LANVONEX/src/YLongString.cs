/*
 * YLongString derives from YMediumString and adds no state. Its constructors, Equals and
 * GetHashCode all defer to the base, and its operators cast both sides to YMediumString so that
 * type's == and != decide.
 */
namespace LANVONEX
{
    public class YLongString : YMediumString
    {
        public YLongString(string value) : base(value) { }

        public YLongString(char[] value) : base(value) { }

        public YLongString() { }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(YLongString obj1, YLongString obj2)
        {
            return (YMediumString)obj1 == (YMediumString)obj2;
        }

        public static bool operator !=(YLongString obj1, YLongString obj2)
        {
            return (YMediumString)obj1 != (YMediumString)obj2;
        }

    }
}
