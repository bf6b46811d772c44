using Evdebex.UserData;
using UnityEngine;

/// <summary>
/// The leader board's top ranker card: name, level, flag and picture from the ranker's profile.
/// Backup keeps the card's current profile and Restore puts it back, so a replaced card can be undone.
/// </summary>
public class UITopRankerProfile : MonoBehaviour
{
    [SerializeField] private UILabel _name;
    [SerializeField] private UILabel _level;
    [SerializeField] private UISprite _flag;
    [SerializeField] private UITexture _thumbnail;

    private long _memberIdx = -1;
    private UserProfileData _profile;
    private long _backupIdx = -1;
    private UserProfileData _backup;

    public void SetUserData(long memberIdx, UserProfileData profile)
    {
        _memberIdx = memberIdx;
        _profile = profile;
        MatchProfileData data = profile != null ? profile.userprofiledata : null;
        if (data == null) return;
        if (_name != null) _name.text = data.userName;
        if (_level != null) _level.text = data.level.ToString();
        if (_flag != null) _flag.SetFlagImage(data.Country);
        if (_thumbnail != null) _thumbnail.SetProfilePicture(this, data.thumbnailURL);
    }

    public void Backup()
    {
        _backupIdx = _memberIdx;
        _backup = _profile;
    }

    public void Restore()
    {
        if (_backup != null) SetUserData(_backupIdx, _backup);
    }
}
