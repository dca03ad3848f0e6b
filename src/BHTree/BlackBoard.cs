using System.Collections.Generic;

namespace BHTree
{
    /// <summary>
    /// Named values shared by the nodes of one tree. A missing key reads as null.
    /// </summary>
    public class BlackBoard
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

        public object GetData(string key)
        {
            object value;
            data.TryGetValue(key, out value);
            return value;
        }

        public void SetData(string key, object value)
        {
            data[key] = value;
        }

        public void ClearData(string key)
        {
            data.Remove(key);
        }
    }
}
