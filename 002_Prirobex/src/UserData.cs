/*
 * Keeps the current save data in a singleton that survives scene loads and exposes its fields as
 * typed properties. Favor lives in a separate field: LoadData copies it from the save block, Save
 * copies it back, then MgrPlayerPrefs writes slot 0. Other settings read and write the block
 * directly.
 */
using Google.ProtocolBuffers;
using Firebase.Analytics;
using Prirobex;

public class UserData : Prirobex.SingletonMonoBehaviour<UserData>
{
    /// <summary>
    /// Save slot, and flag of SaveBlock.Flag.ReaScenarioUnlock, of the purchased scenario.
    /// </summary>
    public enum SaveKey { Rea = 0 }

    private SaveBlock saveBlock_;
    private int favorValue_;

    public int FavorValue 
    {
        get 
        {
            return favorValue_;
        }

        set
        {
            favorValue_ = value;
            // Negative values are stored as 0, so setting -5 leaves 0; there is no upper bound.
            if (favorValue_ < 0)
            {
                favorValue_ = 0;
            }
        }
    }

    public int Days 
    {
        get 
        {
            return LocalSaveBlock.Days; 
        }
        set 
        {
            LocalSaveBlock.Days = value; 
        }
        
    }

    // 新規作成、またはロードによってセットされるカレントのセーブデータ
    public SaveBlock LocalSaveBlock
    {
        get 
        {
            // Lazily creates an empty save block, so callers get a block even before any load or
            // after null is assigned.
            if (null == saveBlock_)
            {
                saveBlock_ = new SaveBlock();
            }
            return saveBlock_;
        }
        set 
        {
            saveBlock_ = value;
        }
    }

    /// <summary>
    /// VR モードが適用されているか?
    /// </summary>
    public bool VrMode
    {
        get
        {
            // Stored as an int; any value other than 1 reads as false.
            return LocalSaveBlock.VrMode == 1;
        }
        set
        {
            LocalSaveBlock.VrMode = value ? 1 : 0;
        }
    }

    public MgrLocalization.Language Language
    {
        get
        {
            return (MgrLocalization.Language)LocalSaveBlock.Language;
        }
        set
        {
            LocalSaveBlock.Language = (int)value;
        }
    }

    /// <summary>
    /// テキストウィンドウの配置位置
    /// </summary>
    public int TextWindowPosition
    {
        get
        {
            return LocalSaveBlock.TextWindowPosition;
        }
        set
        {
            LocalSaveBlock.TextWindowPosition = value;
        }
    }

    protected override void OnInitialize()
    {
        UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
    }

    // 初期化
    public void Initialize()
    {
        FavorValue = 18;
    }

    // ロード直後に設定データを反映する必要がある場合はここで行う
    public void LoadData()
    {
        FavorValue = LocalSaveBlock.Favor;
    }

    public void Reset()
    {
        FavorValue = 18;
        // Favor is written to the block as well, so a LoadData right after the reset also yields
        // 18.
        LocalSaveBlock.Favor = 18;
        Days = 0;
    }

    public int FavorRank() 
    {
        // Below 18 gives 0, 18 to 29 gives 1, and 30 or more gives 2; for example, 25 gives 1.
        int nRank = 2;
        if (FavorValue < 18)
        {
            nRank = 0;
        }
        else if (FavorValue < 30)
        {
            nRank = 1;
        }
        return nRank;
    }

    public int FavorRankForSeat()
    {
        // Narrower bands than FavorRank: below 21 gives 0, 21 to 26 gives 1, and 27 or more gives
        // 2.
        int nRank = 2;
        if (FavorValue < 21)
        {
            nRank = 0;
        }
        else if (FavorValue < 27)
        {
            nRank = 1;
        }
        return nRank;
    }

    // Configのセーブを行う。
    public void ConfigSave() 
    {
        // Writes slot 0, the same slot Save uses, but does not copy FavorValue into the block
        // first.
        MgrPlayerPrefs.Instance.SaveBlock(0);
    }

    // Userセーブを行う。
    public void Save()
    {
        // Favorセーブ
        LocalSaveBlock.Favor = FavorValue;

        MgrPlayerPrefs.Instance.SaveBlock(0);
    }
}  
