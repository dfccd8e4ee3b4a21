/*
 * Loads the Localization text asset on the first lookup, keeps it in a static dictionary, and
 * returns a key's text for the language chosen in the settings; an unknown key logs a warning and
 * is returned as is.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 多语言文本：Resources/Localization.json 中每个键对应 [中文, 英文]，按设置中的语言取出
/// </summary>
public static class LocalizationManager
{
    private static Dictionary<string, string[]> Texts;

    public static string Get(string key)
    {
        if (Texts == null)
        {
            Texts = JsonConvert.DeserializeObject<Dictionary<string, string[]>>(Resources.Load<TextAsset>("Localization").text);
        }
        string[] text;
        if (!Texts.TryGetValue(key, out text))
        {
            Debug.LogWarning("缺少文本:" + key);
            return key;
        }
        return text[(int)GameManager.Instance.SettingsDate.language];
    }
}
