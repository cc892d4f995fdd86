/*
 * Stores one quest's key, count, progress and claimed flag, and keeps the creation time as a
 * string in a fixed pattern that CreationDate parses back on every read.
 */
using System;
using UnityEngine;

/// <summary>
/// クエスト毎に状況を保存するこのとクラス
/// ！ 作る時の時間形式とネット上で保存する時間形式が、異なるのに注意
/// </summary>
[Serializable]
public class RMDailyQuestInfo
{
    // クエストの回数
    public int Count;
    // クエストの進捗通し
    public double Progress;
    // クエスト報酬の受け取り済みかどうか
    public bool IsClaimed;
    // クエストの作成日時の状態
    string _questCreationDate;

    /// <summary>
    /// クエストのKey
    /// </summary>
    public string Key = string.Empty;

    // Constructor
    public RMDailyQuestInfo ()
    {
        this.Count = 0;
        this.Key = string.Empty;
        this.Progress = 0;
        this.IsClaimed = false;
        // The pattern writes literal T and Z around local time and drops fractions of a second, so
        // 14:05:09.750 is stored as 14:05:09 and read back without the milliseconds.
        _questCreationDate = DateTime.Now.ToString("yyyy-MM-dd\\THH:mm:ss\\Z");
    }

    public RMDailyQuestInfo(string key, double progress, bool isClaimed, DateTime creationDate, int questCount)
    {
        this.Key = key;
        this.Progress = progress;
        this.IsClaimed = isClaimed;
        this._questCreationDate = creationDate.ToString("yyyy-MM-dd\\THH:mm:ss\\Z");
        this.Count = questCount;
    }

    /// <summary>
    /// クエストの作成された時間
    /// </summary>
    public DateTime CreationDate
    {
        get
        {

            return DateTime.ParseExact(_questCreationDate, "yyyy-MM-dd\\THH:mm:ss\\Z", null);
        }


        set 
        {

            // Rewrites only when the value differs from the parsed string. ParseExact uses the
            // current culture and throws FormatException if the stored text does not match the
            // pattern.
            if (value.Equals(DateTime.ParseExact(_questCreationDate, "yyyy-MM-dd\\THH:mm:ss\\Z", null)) == false)
            {
                _questCreationDate = value.ToString("yyyy-MM-dd\\THH:mm:ss\\Z");
            }

        }
    }
}
