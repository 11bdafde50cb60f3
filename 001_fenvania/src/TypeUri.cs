/*
 * Pairs a MIME type string with a value string, both empty by default.
 */
namespace fenvania
{
    public class TypeUri
    {
        public string MIMEType = "";
        public string Value = "";
    }
}
