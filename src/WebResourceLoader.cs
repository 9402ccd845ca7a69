/*
 * Returns raw bytes for a path under the "web/" resources folder. It looks in cachedData first,
 * otherwise loads a TextAsset, copies its bytes and unloads the asset; an unresolved path yields
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

public class WebResourceLoader : MonoBehaviour
{
    private const string BASE_URL = "web/";
    private Dictionary<string, byte[]> cachedData = new Dictionary<string, byte[]>();

    public byte[] Load(string url)
    {
        byte[] data;
        if (!cachedData.TryGetValue(url, out data))
        {
            var m_TextAsset = Resources.Load<TextAsset>(BASE_URL + url);
            if (m_TextAsset != null)
            {
                data = (byte[])m_TextAsset.bytes.Clone();
                Resources.UnloadAsset(m_TextAsset);
            }
        }
        return data;
    }
}
