/*
 * SecurePlayerPrefs 
 * This class uses AES cryptography to encrypt and decrypt PlayerPrefs 
 * so that you won't be able to read them in plain text when you peek the PlayerPrefs File
 */

using Common.Cryptography;
using UnityEngine;

public static class SecurePlayerPrefs
{
    /// <summary>
    /// Must be set before any call, and reads must use the same password as the writes that stored
    /// the value.
    /// </summary>
    public static string password;

    //The equivalent of PlayerPrefs.SetString() 
    public static void SetString(string key, string value)
    {
        string encryptedValue = AES.Encrypt(value, password);
        PlayerPrefs.SetString(key, encryptedValue);
    }

    //The equivalent of PlayerPrefs.GetString() 
    public static string GetString(string key)
    {
        string encryptedValue = PlayerPrefs.GetString(key);
        string decryptedValue = AES.Decrypt(encryptedValue, password);
        return decryptedValue;
    }

    /// <summary>
    /// Values are stored as JsonUtility JSON inside one encrypted string, so T must be a type
    /// JsonUtility can serialize.
    /// </summary>
    public static T GetObject<T>(string key)
    {
        var value = SecurePlayerPrefs.GetString(key);
        return JsonUtility.FromJson<T>(value);
    }

    public static void SetObject(string key, object value)
    {
        SecurePlayerPrefs.SetString(key, JsonUtility.ToJson(value));
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
