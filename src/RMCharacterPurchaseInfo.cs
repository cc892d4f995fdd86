using System;
using System.Collections.Generic;

/// <summary>
/// Define : Class for storing serialized data of character purchase information.
/// </summary>
[Serializable]
public class RMCharacterPurchaseInfo
{
    // 各キャラの所持しているかどうか
    public bool Ow;
    // 直近でプレイされた時間
    private string _lastPlay;
    // 直近でブーストされた時間
    private string _lastBoostDate;

    // キャラに紐づくアクセサリーの所持状況
    public List<int> Sk;   // アクセサリー ここを追加すると、PlayFab上の永続化データも変わる
    // 装備しているアクセサリー
    public int Eq;

    // キャラID（ パス用 ）
    public string Id = string.Empty;
    // キャラが持つ自信度
    public int FS = 2;

    /// <summary>
    /// constructor
    /// </summary>
    public RMCharacterPurchaseInfo()
    {
        // データ永続化をするにあたり、全角の２文字は変換エラーを起こすので注意
        _lastPlay = DateTime.Now.ToString("yyyy-MM-dd\\THH:mm:ss\\Z");
        // The boost date starts 25 hours in the past, so any check for "more than a day since the
        // last boost" passes at once.
        _lastBoostDate = DateTime.Now.AddHours(-25).ToString("yyyy-MM-dd\\THH:mm:ss\\Z");

        // 自信度を2形式に
        this.FS = 2;

        // 未装着状態、アクセサリーを持っていない状態にしておく
        this.Sk = new List<int>();
        // Accessory 0 is owned and equipped from the start.
        this.Sk.Add(0); // 最初はデフォルトを装着しておく
        this.Eq = 0;
    }

    /// <summary>
    /// プロパティ：最終プレイ時間 を取得
    /// </summary>
    public DateTime LP
    {
        get
        {

            // ParseExact throws FormatException if the stored text is not in this exact pattern;
            // the trailing Z is a literal and the time is local.
            return DateTime.ParseExact(_lastPlay, "yyyy-MM-dd\\THH:mm:ss\\Z", null);
        }


        set
        {

            // Parses the stored text on every set, so a malformed stored value makes the setter
            // throw too.
            if (value.Equals(DateTime.ParseExact(_lastPlay, "yyyy-MM-dd\\THH:mm:ss\\Z", null)) == false)
            {
                _lastPlay = value.ToString("yyyy-MM-dd\\THH:mm:ss\\Z");
            }
        }
    }

    /// <summary>
    /// プロパティ：最終自信度が上昇した時間 を取得
    /// </summary>
    public DateTime LB
    {
        get
        {

            // parse wierd data types back to default Datetimeformat
            return DateTime.ParseExact(_lastBoostDate, "yyyy-MM-dd\\THH:mm:ss\\Z", null);
        }

        set
        {

            if (value.Equals(DateTime.ParseExact(_lastBoostDate, "yyyy-MM-dd\\THH:mm:ss\\Z", null)) == false)
            {
                _lastBoostDate = value.ToString("yyyy-MM-dd\\THH:mm:ss\\Z");
            }
        }
    }

}
