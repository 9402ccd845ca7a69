/*
 * Serializable view description returned by ListViews. data defaults to "views/default.js" and
 * dataType to Url, the enum's zero value.
 */
namespace com.torvinex.apelink
{
    [System.Serializable]
    public class ApeLinkViewDescriptor
    {
        [System.Serializable]
        public enum EDataType
        {
            Url,
            Javascript
        }

        public string id;
        public string path;
        public EDataType dataType;

        public string data = "views/default.js";
    }
}
