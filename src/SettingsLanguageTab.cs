/*
 * Builds the language picker grid from a serialized list of language and image pairs. Languages
 * that are missing from the language config or disabled there are filtered out. Every remaining
 * entry gets an instantiated SettingsLanguageFlag, which is set up and added to the grid.
 */
using UnityEngine;
using System;
using com.torvinex.wolf.langconfig;

public class SettingsLanguageTab : MonoBehaviour
{
    [SerializeField]
    private ItemInfo[] langButtonInfos;

    [SerializeField]
    private UIGrid flagGrid;

    [SerializeField]
    private SettingsLanguageFlag flagPrefab;

    [Serializable]
    public class ItemInfo
    {
        public string language;
        public string imageName;
    }

    public void Start()
    {
        // An entry survives only if its id resolves to a language config whose enabled flag is
        // set; unknown ids are dropped.
        var enabledItems = Array.FindAll(langButtonInfos, x => {
            var langConfig = Config.LangConfig.GetLanguageById(x.language);
            return (langConfig != null && langConfig.enabled);
        });

        ItemInfo info;

        var size = enabledItems.Length;
        for (var i = 0; i < size; i++)
        {
            info = enabledItems[i];
            var go = ResourceLoader.Instantiate(flagPrefab.gameObject) as GameObject;
            var flag = go.GetComponent<SettingsLanguageFlag>();
            flag.Setup(info);
            flagGrid.AddChild(go.transform);
            // The scale is reset to one after parenting to the grid, so the flag keeps its prefab
            // size.
            go.transform.localScale = Vector3.one;
        }
    }
}
