/*
 * Keeps the state of a photo match between the player and an enemy. This state covers each side's
 * face edit, loaded from and saved to prefs, and each side's match profile fetched through
 * PhotoMatchService. RefreshSearchData fetches both profiles in turn and rewrites their costume
 * lists into red and blue corner outfits. InitCharacters then pushes profile stats, skills and
 * equipment onto GameManager's player and enemy, and applies edited face textures. The
 * isPlayerEdited, isEnemyEdited and isPlayerUseMyCharacter flags, set from outside, decide at each
 * step whether a side uses its edit, its fetched profile or, for the player, the user's own
 * character.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdebex;
using Evdebex.MatchBot;
using Evdebex.GameItem;
using Champion;
using Evdebex.StringTable;
using Evdebex.UserData;

public class PhotoMatchManager : MonoSingleton<PhotoMatchManager>
{

    /// <summary>
    /// Format for every prefs key, with the side first and then the field, so the player's image
    /// path is stored under "PhotoMatch/player/imagePath".
    /// </summary>
    private const string prefsKey = "PhotoMatch/{0}/{1}";
    private const string imagePathKey = "imagePath";
    private const string localPositionKey = "localPosition";
    private const string localRotationKey = "localRotation";
    private const string sizeKey = "size";
    private const string skinColorNameKey = "skinColorNameKey";
    private const string bodyTypeNameKey = "bodyTypeName";
    private const string characterNameKey = "characterName";
    private const string playerKey = "player";
    private const string enemyKey = "enemy";

    /// <summary>
    /// One side's face edit. Only the path, transform, size and three name fields go through prefs;
    /// the two textures and faceId are not saved or loaded here, so they must be set by the code
    /// doing the editing.
    /// </summary>
    public class EditData
    {
        public Texture2D faceTexture;
        public Texture2D originalTexture;
        public string imagePath;
        public Vector3 localPosition;
        public Vector3 localRotation;
        public Vector3 size;

        public int faceId;
        public string skinColorName;
        public string bodyTypeName;
        public string characterName;
    }
    /// <summary>
    /// Stays null when no saved data with a non-empty image path is found in Init, until something
    /// assigns it from outside.
    /// </summary>
    public EditData playerData;
    public EditData enemyData;
    public bool isEditingPlayer;
    public bool isPlayerEdited;
    public bool isPlayerUseMyCharacter;
    public bool isEnemyEdited;

    /// <summary>
    /// Profiles from the last successful RefreshSearchData; a failed request leaves the previous
    /// value in place.
    /// </summary>
    public MatchUserProfile playerSearchData;
    public MatchUserProfile enemySearchData;

    /// <summary>
    /// Maps a face item id to the headgear item id put on the enemy's blue corner outfit.
    /// BuildEnemyCostumeList indexes it directly, so a face id that is not a key here throws
    /// KeyNotFoundException.
    /// </summary>
    Dictionary<int, int> blueHeadgearForFace = new Dictionary<int, int> {
        {1001,  2020},
        {1002,  2177},
        {1003,  2181},
        {1004,  2174},
        {1005,  2175},
        {1006,  2176},
        {1007,  2178},
        {1008,  2180},
        {1009,  2179},
        {1013,  2180},
        {1014,  2179},
        {1015,  2181},
        {1016,  2177},
        {1017,  2176},
        {1018,  2178},
        {1019,  2174},
        {1020,  2020},
        {1021,  2175},
    };

    /// <summary>
    /// Red-corner counterpart used for the player by BuildPlayerCostumeList, keyed by the same face
    /// ids.
    /// </summary>
    Dictionary<int, int> redHeadgearForFace = new Dictionary<int, int> {
        {1001,  2224},
        {1002,  2228},
        {1003,  2027},
        {1004,  2225},
        {1005,  2226},
        {1006,  2227},
        {1007,  2229},
        {1008,  2231},
        {1009,  2230},
        {1013,  2231},
        {1014,  2230},
        {1015,  2027},
        {1016,  2228},
        {1017,  2227},
        {1018,  2229},
        {1019,  2225},
        {1020,  2224},
        {1021,  2226},
    };

    public override void Init()
    {
        base.Init();

        // Either side can come back null when nothing was saved for it.
        playerData = GetSavedData(playerKey);
        enemyData = GetSavedData(enemyKey);
    }

    public override void OnReset()
    {
    }

    /// <summary>
    /// Requests the player profile first, then the enemy profile inside the first callback, so the
    /// two calls never overlap and onRefresh runs only after both answers arrive. onRefresh is
    /// still called when either request fails.
    /// </summary>
    public void RefreshSearchData(System.Action onRefresh)
    {
        PhotoMatchService.RequestMatchPlayerData(delegate (TelteRex.MaldivesResult result, Evdebex.MatchBot.MatchUserProfile searchData)
        {
            if (result.isSuccess)
            {
                this.playerSearchData = searchData;
                // Replaces the fetched costumes with the head item found in them plus the red
                // corner outfit. BuildPlayerCostumeList(false) reads playerSearchData.Costumes, so
                // it has to run after the assignment above.
                this.playerSearchData.Costumes = BuildPlayerCostumeList(false);
            }

            PhotoMatchService.RequestMatchPlayerData(delegate (TelteRex.MaldivesResult enemyResult, Evdebex.MatchBot.MatchUserProfile enemyProfile)
            {
                if (enemyResult.isSuccess)
                {
                    this.enemySearchData = enemyProfile;
                    this.enemySearchData.Costumes = BuildEnemyCostumeList(false);
                }

                if (onRefresh != null)
                {
                    onRefresh();
                }
            });
        });
    }

    private EditData GetSavedData(string key)
    {
        // The image path marks that a save exists; when it is empty or absent, no other field is
        // read.
        var imagePath = TelteRex.Util.CommonUtil.GetString(string.Format(prefsKey, key, imagePathKey), null);
        if (string.IsNullOrEmpty(imagePath))
        {
            return null;
        }

        var localPosition = TelteRex.Util.CommonUtil.GetVector3(string.Format(prefsKey, key, localPositionKey));
        var localRotation = TelteRex.Util.CommonUtil.GetVector3(string.Format(prefsKey, key, localRotationKey));
        var size = TelteRex.Util.CommonUtil.GetVector3(string.Format(prefsKey, key, sizeKey));

        var skinColorName = TelteRex.Util.CommonUtil.GetString(string.Format(prefsKey, key, skinColorNameKey), null);
        var bodyTypeName = TelteRex.Util.CommonUtil.GetString(string.Format(prefsKey, key, bodyTypeNameKey), null);
        var characterName = TelteRex.Util.CommonUtil.GetString(string.Format(prefsKey, key, characterNameKey), null);

        return new EditData
        {
            imagePath = imagePath,
            localPosition = localPosition,
            localRotation = localRotation,
            size = size,
            skinColorName = skinColorName,
            bodyTypeName = bodyTypeName,
            characterName = characterName
        };
    }

    public void SavePlayerData()
    {
        SaveData(playerData, playerKey);
    }

    public void SaveEnemyData()
    {
        SaveData(enemyData, enemyKey);
    }

    /// <summary>
    /// Writes seven prefs entries under the side's key, mirroring exactly what GetSavedData reads
    /// back.
    /// </summary>
    private void SaveData(EditData data, string key)
    {
        TelteRex.Util.CommonUtil.SetString(string.Format(prefsKey, key, imagePathKey), data.imagePath);
        TelteRex.Util.CommonUtil.SetVector3(string.Format(prefsKey, key, localPositionKey), data.localPosition);
        TelteRex.Util.CommonUtil.SetVector3(string.Format(prefsKey, key, localRotationKey), data.localRotation);
        TelteRex.Util.CommonUtil.SetVector3(string.Format(prefsKey, key, sizeKey), data.size);
        TelteRex.Util.CommonUtil.SetString(string.Format(prefsKey, key, skinColorNameKey), data.skinColorName);
        TelteRex.Util.CommonUtil.SetString(string.Format(prefsKey, key, bodyTypeNameKey), data.bodyTypeName);
        TelteRex.Util.CommonUtil.SetString(string.Format(prefsKey, key, characterNameKey), data.characterName);
    }

    /// <summary>
    /// Builds the player's outfit list in this order: face, matching red headgear, then the red
    /// corner top, bottom and shoes. With includeFace the face is playerData.faceId; otherwise it
    /// is the first HEAD costume in playerSearchData.Costumes, and with none found the list holds
    /// only the three corner items. For example, face 1004 yields 1004 and 2225, then the three
    /// corner ids.
    /// </summary>
    public List<InventoryItem> BuildPlayerCostumeList(bool includeFace = true)
    {
        var list = new List<InventoryItem>();

        if (includeFace == true)
        {
            list.Add(new InventoryItem { id = playerData.faceId });
            list.Add(new InventoryItem { id = redHeadgearForFace[playerData.faceId] });
        }
        else
        {
            // 1. 얼굴 머리는 코스튬 세팅 또는 원본 데이터 사용
            foreach (var costume in playerSearchData.Costumes)
            {
                var costumeData = GameItemTable.Instance.GetItemData(costume.id) as CostumeItemData;
                if (costumeData.costumeType == CostumeType.HEAD)
                {
                    list.Add(costume);
                    list.Add(new InventoryItem { id = redHeadgearForFace[costumeData.itemID] });
                    // Only the first HEAD costume is used; the loop stops after it.
                    break;
                }
            }
        }

        list.Add(new InventoryItem { id = Constants.instance.PhotoMatchRedCornerTop });
        list.Add(new InventoryItem { id = Constants.instance.PhotoMatchRedCornerBottom });
        list.Add(new InventoryItem { id = Constants.instance.PhotoMatchRedCornerShoes });

        return list;
    }

    /// <summary>
    /// Same layout as BuildPlayerCostumeList for the enemy, using enemyData, enemySearchData, the
    /// blue headgear table and the blue corner items.
    /// </summary>
    public List<InventoryItem> BuildEnemyCostumeList(bool includeFace = true)
    {
        var list = new List<InventoryItem>();

        if (includeFace == true)
        {
            list.Add(new InventoryItem { id = enemyData.faceId });
            list.Add(new InventoryItem { id = blueHeadgearForFace[enemyData.faceId] });
        }
        else
        {
            // 1. 얼굴 머리는 코스튬 세팅 또는 원본 데이터 사용
            foreach (var costume in enemySearchData.Costumes)
            {
                var costumeData = GameItemTable.Instance.GetItemData(costume.id) as CostumeItemData;
                if (costumeData.costumeType == CostumeType.HEAD)
                {
                    list.Add(costume);
                    list.Add(new InventoryItem { id = blueHeadgearForFace[costumeData.itemID] });
                    break;
                }
            }
        }

        list.Add(new InventoryItem { id = Constants.instance.PhotoMatchBlueCornerTop });
        list.Add(new InventoryItem { id = Constants.instance.PhotoMatchBlueCornerBottom });
        list.Add(new InventoryItem { id = Constants.instance.PhotoMatchBlueCornerShoes });

        return list;
    }

    /// <summary>
    /// Face textures are set last, after both characters have had their equipment refreshed by
    /// InitCharacter.
    /// </summary>
    public void InitCharacters()
    {
        InitPlayerCharacter();
        InitEnemyCharacter();

        SetFaceTexture();
    }

    public void InitPlayerCharacter()
    {
        // With the user's own character, the player is left as it is, with no profile data, name
        // change or costume taken from the search result.
        if (isPlayerUseMyCharacter)
        {
            return;
        }

        // An edited side takes the saved character name and passes applyCostume as false; an
        // unedited side has applyCostume true.
        if (isPlayerEdited == true)
        {
            playerSearchData.UserName = playerData.characterName;

            InitCharacter(GameManager.player, playerSearchData, false);
        }
        else
        {
            InitCharacter(GameManager.player, playerSearchData, true);
        }
    }

    public void InitEnemyCharacter()
    {
        if (isEnemyEdited == true)
        {
            enemySearchData.UserName = enemyData.characterName;

            InitCharacter(GameManager.enemy, enemySearchData, false);
        }
        else
        {
            InitCharacter(GameManager.enemy, enemySearchData, true);
        }
    }

    /// <summary>
    /// Copies the profile's stats, character stats and default-group skills onto the character,
    /// then refreshes its equipment. Nothing changes when either argument is null or ReplayService
    /// returns no character data.
    /// </summary>
    public void InitCharacter(Character character, MatchUserProfile matchProfile, bool applyCostume)
    {
        if (matchProfile == null || character == null)
        {
            return;
        }

        var charData = ReplayService.MakeCharacterData(matchProfile);
        if (charData == null)
        {
            return;
        }

        character.stats.SetData(matchProfile.StatData);
        character.stats.SetCharData(matchProfile.CharacterStatData);
        character.skillSystem.SetSkills(Champion.Skill.SkillGroup.Default, charData.skills);
        charData.RefreshEquipData(character, applyCostume);

        // For the non-player side, the character data is also selected as the NPC; GetWinnerDesc
        // later reads the enemy's name from that selection.
        if (GameManager.IsPlayer(character) == false)
        {
            Npc.instance.SelectNpc(charData);
        }
    }

    public void SetFaceTexture()
    {
        // Only edited sides get a new texture, so playerData and enemyData must already hold a
        // faceTexture by this point.
        if (isPlayerEdited == true)
        {
            GameManager.player.ChangeFaceTexture(playerData.faceTexture);
        }
        if (isEnemyEdited == true)
        {
            GameManager.enemy.ChangeFaceTexture(enemyData.faceTexture);
        }
    }

    /// <summary>
    /// Formats the result string with the winner's name: the name from GetPlayerName, or the
    /// selected NPC's name when the player did not win.
    /// </summary>
    public string GetWinnerDesc()
    {
        string name;
        if ((bool)GameManager.instance.isPlayerWin == true)
        {
            name = GetPlayerName();
        }
        else
        {
            name = Npc.instance.selected.name;
        }

        return StringTable.Instance.Format("Scene_PhotoMatch_Result", name);
    }

    /// <summary>
    /// The user's own character takes priority over an edit, and an edit takes priority over the
    /// fetched profile name.
    /// </summary>
    public string GetPlayerName()
    {
        if (isPlayerUseMyCharacter == true)
        {
            return PCDataManager.instance.userName;
        }
        else
        {
            if (isPlayerEdited == true)
            {
                return playerData.characterName;
            }
            else
            {
                return playerSearchData.UserName;
            }
        }
    }

    public string GetEnemyName()
    {
        if (isEnemyEdited == true)
        {
            return enemyData.characterName;
        }
        else
        {
            return enemySearchData.UserName;
        }
    }

    /// <summary>
    /// This getter and the two below return null when no player profile has been fetched.
    /// </summary>
    public GearItem GetPlayerMainGlove()
    {
        if (playerSearchData == null)
        {
            return null;
        }

        return MatchService.GetMainGlove(playerSearchData);
    }

    public List<GearItem> GetPlayerEquipGears()
    {
        if (playerSearchData == null)
        {
            return null;
        }

        return playerSearchData.GearItems;
    }

    public OmegaSet GetPlayerOmegaSet()
    {
        if (playerSearchData == null)
        {
            return null;
        }

        return playerSearchData.OmegaSet;
    }
}
