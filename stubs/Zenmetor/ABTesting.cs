// Stand-in for the maker's A/B testing library: it keeps the parameters the game sets.
using System.Collections.Generic;

namespace Zenmetor.ABTesting
{
    public static class ABTesting
    {
        public sealed class Parameters
        {
            private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

            public void Set(string key, string value)
            {
                _values[key] = value;
            }

            /// <summary>Null when the key was never set.</summary>
            public string Get(string key)
            {
                string value;
                return _values.TryGetValue(key, out value) ? value : null;
            }
        }

        private static readonly Parameters _parameters = new Parameters();

        public static Parameters parameters
        {
            get { return _parameters; }
        }
    }
}
