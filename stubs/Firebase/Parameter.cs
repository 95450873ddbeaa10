// Stand-in for Firebase Analytics' Parameter: a named string, integer or floating value.
using System.Globalization;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string Name, Value;

        public Parameter(string name, string value) { Name = name; Value = value; }

        public Parameter(string name, long value) { Name = name; Value = value.ToString(CultureInfo.InvariantCulture); }

        // A float passed in prints as that float, not as its longer double expansion.
        public Parameter(string name, double value)
        {
            Name = name;
            Value = (double)(float)value == value ? ((float)value).ToString(CultureInfo.InvariantCulture) : value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
