/*
 * Serializable list of per-animation down settings, each giving a front or back flag and a left
 * flag for one animation name. The first call to IsExist or GetData builds a name-keyed dictionary
 * from the array, and later calls reuse it. Null entries are skipped, and for duplicate names the
 * first entry wins. Names that are not found report false for both flags.
 */
using System.Collections.Generic;

/// <summary>
/// ダウンをフロントかバックのどちらからとるかの設定を管理するクラス
/// </summary>
[System.Serializable]
public class DownAnimData
{
    #region Public

    [System.Serializable]
    public class AnimData
    {
        // データ
        public string animName;
        public bool isFront;
        public bool isLeft;
    }

    /// <summary>
    /// Changes to this array after the first query are not seen, because the table is built only
    /// once.
    /// </summary>
    public AnimData[] data;
    
    public DownAnimData()
    { }

    #endregion



    #region Others

    // 内部データ
    protected Dictionary<string, AnimData> table;

    void InitTable()
    {
        table = new Dictionary<string, AnimData>();
        // An empty or missing array still leaves an empty table, so later queries do not try to
        // rebuild it.
        if (data == null || data.Length <= 0)
        {
            return;
        }
        
        for (int i = 0; i < data.Length; i++)
        {
            AnimData w = data[i];

            if (w != null && !table.ContainsKey(w.animName))
            {
                table.Add(w.animName, w);
            }
        }

    }

    /// <summary>
    /// 該当のアニメデータの名前が先ほどの中添にあるか確かめる
    /// </summary>
    public bool IsExist(string animName)
    {
        if (table == null)
        {
            InitTable();
        }

        return table.ContainsKey(animName);
    }

    /// <summary>
    /// データがあるかを考えず、コールする流れだったら値を渡す。ない場合はfalseを渡す
    /// </summary>
    public void GetData(string animName, out bool isFront, out bool isLeft)
    {
        if (table == null)
        {
            InitTable();
        }

        AnimData w = null;
        table.TryGetValue(animName, out w);

        if (w != null)
        {
            isFront = w.isFront;
            isLeft = w.isLeft;
        }
        else
        {
            // Both out values must be assigned on every path, so an unknown name yields false and
            // false.
            isFront = false;
            isLeft = false;
        }
    }

    #endregion
}
