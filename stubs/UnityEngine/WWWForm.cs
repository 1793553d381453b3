// Stand-in for Unity's WWWForm: the fields and files of a web form, kept as given (nothing is sent from here).
using System.Collections.Generic;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public void AddField(string fieldName, string value) => fields[fieldName] = value;
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) => fields[fieldName] = contents;
    }
}
