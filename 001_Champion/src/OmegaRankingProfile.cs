/*
 * Two serializable profile types. TCProfileData copies display name, thumbnail, country, level,
 * member index and intro message from a ProfileData. TCRankingProfile adds a ranking type, rank
 * and score on top of that.
 */
using TelteRex.LitJson;
using Evdebex.UserData;

[System.Serializable]
public class TCRankingProfile : TCProfileData
{

    public TCRankingProfile()
    {
        // default ctor
    }

    public TCRankingProfile(ProfileData profile)
        : base(profile)
    { }

    public RankingType RankType { get; set; }
    public int Rank { get; set; }
    public long Score { get; set; }
}

/// <summary>
/// 랭킹 및 리플레이에서 사용하는 유저 프로파일 객체
/// </summary>
[System.Serializable]
public class TCProfileData
{
    public string DisplayName { get; set; }



    // サムネイル
    public string ThumbnailUrl { get; set; }

    public string Country { get; set; }

    public int Level { get; set; }

    public long MemberIdx { get; set; }

    public string Reply { get; set; }

    /// <summary>
    /// userProfile is dereferenced directly, so it must not be null.
    /// </summary>
    public TCProfileData(ProfileData userProfile)
    {
        this.DisplayName = userProfile.UserName;
        this.ThumbnailUrl = userProfile.ProfileImageUrl;
        this.Country = userProfile.Country;
        this.Level = userProfile.Level;
        this.MemberIdx = userProfile.MemberIdx;
        this.Reply = userProfile.IntroMessage;
    }

    public TCProfileData()
    {
        // default ctor
    }

    public override string ToString()
    {
       // Includes only name, thumbnail and member index, and leaves out country, level and reply.
       return string.Format("DISPNAME : {0}, THUMBNAIL_URL : {1}, MemberIdx : {2}", DisplayName, ThumbnailUrl, MemberIdx);
    }

    public static readonly string NOT_FOUND_IMAGE_URL = "http://images.gamestudio.example/404";
}
