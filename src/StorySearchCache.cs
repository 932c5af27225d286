using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-memory result cache per query plus a 20-slot search history stored in PlayerPrefs.
/// </summary>
public class StorySearchCache
{
    bool isLastQueryEmpty;

    /// <summary>
    /// Returns null when the caller has to query the server, and an empty array when the answer is
    /// already known to be empty.
    /// </summary>
    public StoryPreview2[] Get(string query)
    {
        // ใน case นี้ เราสามารถ return ค่า [] ได้เลย เพราะเป็นค่าเดียวกับ query ที่ result ไม่มี
        if (query.Contains(lastQuery) && isLastQueryEmpty)
        {
            return new StoryPreview2[0];
        }

        // ใน case นี้ query user ไม่ cache เนื่องจาก client มีการ filter ก่อนเรียก 
        if (isLastQueryEmpty)
        {
            return null;
        }

        if (cache.ContainsKey(query))
        {
            return cache[query];
        }

        return null;
    }

    public void Add(string query, StoryPreview2[] result)
    {
        if (cache.ContainsKey(query) == false)
        {
            cache.Add(query, result);
        }
        else
        {
            cache[query] = result;
        }

        lastQuery = query;
        // Remembered so a later query containing this one is known to be empty too; only the last
        // query's emptiness is tracked, not per entry.
        isLastQueryEmpty = result.Length == 0;
    }

    // Key is query string, Value is result
    Dictionary<string, StoryPreview2[]> cache = new Dictionary<string, StoryPreview2[]>();

    string lastQuery = "";

    /// <summary>
    /// History is a list kept in keys search_history_0..19, newest at 0. Each slot takes the
    /// previous slot's value so entries move down one, down to a matching entry's slot, so it isn't
    /// stored twice.
    /// </summary>
    public static void SaveHistory(string storyName, int storyId, string storyImage)
    {
        // A quote or backslash in the name is escaped, so LoadHistory can parse the entry.
        string saveData = string.Format("{{\"name\":\"{0}\",\"id\":{1},\"image\":\"{2}\"}}", storyName.Replace("\\", "\\\\").Replace("\"", "\\\""), storyId, storyImage);
        string temp = saveData;
        bool needUpdateTop = false;

        for (int i = 0; i < 20; i++)
        {
            string key = "search_history_" + i;
            string load = PlayerPrefs.GetString(key, "");

            if (load.Equals(saveData))
            {
                // The entry's slot takes the previous slot's value and the shift stops here; at slot 0
                // that value is the entry itself, so writing it again is skipped.
                needUpdateTop = i == 0;
                PlayerPrefs.SetString(key, temp);
                break;
            }
            else if (string.IsNullOrEmpty(load) == false || string.IsNullOrEmpty(temp) == false)
            {
                PlayerPrefs.SetString(key, temp);
                temp = load;
            }
        }

        if (needUpdateTop == false)
        {
            // The new entry always ends at the top; whatever was in slot 19 before the shift is
            // dropped.
            PlayerPrefs.SetString("search_history_0", saveData);
        }

        PlayerPrefs.Save();
    }

    public static UISearchResult.Data[] LoadHistory(ResourceLoader resourceLoader)
    {
        List<UISearchResult.Data> data = new List<UISearchResult.Data>();

        for (int i = 0; i < 20; i++)
        {
            string key = "search_history_" + i;
            string load = PlayerPrefs.GetString(key, "");

            if (string.IsNullOrEmpty(load) == false)
            {
                try
                {
                    // Parses the same JSON layout that SaveHistory writes; a bad entry throws out
                    // of the whole load.
                    UISearchResult.SaveData saveData = JsonUtility.FromJson<UISearchResult.SaveData>(load);
                    UISearchResult.Data result = new UISearchResult.Data()
                    {
                        name = saveData.name,
                        onClick = () => { 
                            UILoading.Show();
                            NetworkHelper.SendRequestStory((uint)saveData.id);
                            GameFirebase.SearchStory(saveData.name);
                            // Opening a history item saves it again, moving it back to the top.
                            SaveHistory(saveData.name, saveData.id, saveData.image);
                        },
                        loadImage = (callback) => resourceLoader.LoadStoryThumbnail(saveData.image + "_continue", callback),
                        canDelete = true,
                        onDelete = (_) => PlayerPrefs.DeleteKey(key),
                    };

                    data.Add(result);
                }
                catch (System.Exception exception)
                {
                    throw new System.Exception(exception.Message);
                }
            }
        }

        return data.ToArray();
    }

    public static void ClearHistory()
    {
        for (int i = 0; i < 20; i++)
        {
            PlayerPrefs.DeleteKey("search_history_" + i);
        }
    }
}
