using UnityEngine;

/// <summary>
/// The player's saved data, kept in PlayerPrefs. GetData and SetData take int or string.
/// </summary>
public static class User
{
    private const string LevelKey = "Level";
    private const string BestScoreKey = "BestScore";
    private const string FailureCountKey = "UserFailureCount";

    public static T GetData<T>(string key, T defaultValue = default)
    {
        if (typeof(T) == typeof(int))
            return (T)(object)PlayerPrefs.GetInt(key, (int)(object)defaultValue);
        return (T)(object)PlayerPrefs.GetString(key, (string)(object)defaultValue);
    }

    public static void SetData<T>(string key, T value)
    {
        if (value is int number)
            PlayerPrefs.SetInt(key, number);
        else
            PlayerPrefs.SetString(key, (string)(object)value);
    }

    /// <summary>
    /// Level 1 is the first level, so it is the answer when nothing is saved.
    /// </summary>
    public static int GetLevel()
    {
        return GetData(LevelKey, 1);
    }

    public static void SetLevel(int level)
    {
        SetData(LevelKey, level);
    }

    /// <summary>
    /// Saves the score only when it beats the saved best, and tells whether it did.
    /// </summary>
    public static bool SetBestScore(int score)
    {
        if (score <= GetData(BestScoreKey, 0))
            return false;
        SetData(BestScoreKey, score);
        return true;
    }

    public static void AddData(int amount, string key)
    {
        SetData(key, GetData(key, 0) + amount);
    }

    public static int GetUserFailureCount()
    {
        return GetData(FailureCountKey, 0);
    }

    public static void ResetUserFailureCount()
    {
        SetData(FailureCountKey, 0);
    }
}
