/*
 * Static helpers that quit the player, check whether files exist under the streaming assets
 * folder, and parse JSON files from the streaming assets or data folder. The coroutine overloads
 * must be driven by StartCoroutine and report through callbacks. In them, a combined path
 * containing file:/ is fetched as a URL with WWW, and any other path is read with
 * File.ReadAllText. The synchronous loaders read the file directly and pass the text to
 * JsonUtility.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class ApplicationUtil
{
    public static void Exit()
    {
        Application.Quit();
    }

    public static bool CheckStreamingFileExists(string fileName)
    {
        string filePath;
        filePath = Path.Combine(Application.streamingAssetsPath, fileName);

        // If the file exists
        if (File.Exists(filePath))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Existence is judged by whether the file can actually be fetched or read, so an unreadable
    /// file also reports false. The text that was read is discarded.
    /// </summary>
    public static IEnumerator CheckStreamingFileExists(string fileName, Action<bool> onComplete)
    {
        string filePath;
        filePath = Path.Combine(Application.streamingAssetsPath, fileName);

        // A URL-style path cannot go through System.IO, so it is requested with WWW and the
        // coroutine waits on the request.
        if (filePath.Contains("file:/"))
        {
            WWW urlRequest = new WWW(filePath);
            yield return urlRequest;

            if (string.IsNullOrEmpty(urlRequest.error))
            {
                onComplete(true);
            }
            else
            {
                onComplete(false);
                yield break;
            }
        }
        else
        {
            try
            {
                string json = File.ReadAllText(filePath);
                onComplete(true);
            }
            catch (Exception e)
            {
                onComplete(false);
            }
        }
    }



    /// <summary>
    /// Each run calls exactly one callback. onLoadError gets the WWW error, the exception message,
    /// or a fixed text when the content is empty; otherwise onLoadComplete gets the parsed object.
    /// </summary>
    public static IEnumerator LoadStreamingJsonFile<T>(string fileName, Action<T> onLoadComplete, Action<string> onLoadError) where T : new()
    {
        string jsonStr = null;
        string filePath = Path.Combine(Application.streamingAssetsPath, fileName);

        if (filePath.Contains("file:/"))
        {
            WWW urlRequest = new WWW(filePath);
            yield return urlRequest;

            if (string.IsNullOrEmpty(urlRequest.error))
            {
                jsonStr = urlRequest.text;
            }
            else
            {
                onLoadError(urlRequest.error);
                yield break;
            }
        }
        else
        {
            // As in the check above, a read failure here is reported through the error callback.
            try
            {
                jsonStr = File.ReadAllText(filePath);
            }
            catch (Exception e)
            {
                onLoadError(e.Message);
                yield break;
            }
        }

        // Null or empty text, such as a zero-byte file, goes to the error callback instead of to
        // JsonUtility.
        if (!string.IsNullOrEmpty(jsonStr))
        {
            onLoadComplete(JsonUtility.FromJson<T>(jsonStr));
        }
        else
        {
            onLoadError("Json File is empty");
        }
    }

    /// <summary>
    /// This returns true whenever it returns. A missing or unreadable file throws from
    /// File.ReadAllText instead of giving false, and the path is used only as a plain file path,
    /// never as a URL.
    /// </summary>
    public static bool LoadLocalJsonStreamingAsset<T>(string fileName, out T data)
        where T : class, new()
    {
        // Get the path to the file
        string filePath;
        filePath = Path.Combine(Application.streamingAssetsPath, fileName);

        string jsonString = File.ReadAllText(filePath);
        data = JsonUtility.FromJson<T>(jsonString);

        return true;
    }

    /// <summary>
    /// Same as the streaming loader above, but the path is rooted at Application.dataPath.
    /// </summary>
    public static bool LoadLocalJsonAsset<T>(string fileName, out T data)
		where T : class, new()
	{
		string filePath;
		// Get the path to the file
		filePath = Path.Combine(Application.dataPath, fileName);

		string jsonString = File.ReadAllText(filePath);
		data = JsonUtility.FromJson<T>(jsonString);

		return true;
	}
}
