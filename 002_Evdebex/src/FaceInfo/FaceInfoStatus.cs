/*
 * Result row holding four appearance item ids (face, hair, mustache and accessory) in columns 1 to
 * 4. They are int fields that default to 0.
 */
namespace Evdebex.FaceInfo
{
    using TelteRex.LitJson;
    using Evdebex.Database;


    [DatabaseResult]
    public class FaceInfoStatus
    {
        [DatabaseColumn(1)]
        [JsonAttrib(Name = "Face_Item_ID")]
        public int Face_Item_ID;

        [DatabaseColumn(2)]
        [JsonAttrib(Name = "Hair_Item_ID")]
        public int Hair_Item_ID;

        [DatabaseColumn(3)]
        [JsonAttrib(Name = "Mustache_Item_ID")]
        public int Mustache_Item_ID;

        [DatabaseColumn(4)]
        [JsonAttrib(Name = "Acc_Item_ID")]
        public int Acc_Item_ID;

    }
}
