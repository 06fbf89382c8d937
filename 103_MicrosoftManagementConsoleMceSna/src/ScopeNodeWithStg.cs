using System.Collections.Generic;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>A scope node that keeps settings by name (null for a name never set).</summary>
    public class ScopeNodeWithStg : ScopeNodeEx, IPropStorage
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public object this[string key]
        {
            get
            {
                object value;
                return _values.TryGetValue(key, out value) ? value : null;
            }
            set { _values[key] = value; }
        }
    }
}
