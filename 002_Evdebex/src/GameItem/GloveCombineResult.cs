/*
 * Shapes a glove combine outcome read from database columns 1 to 4: a success flag, the result
 * item ID, and the target and material serials. The resulting gear has no column number and is
 * only mapped to JSON as RESULT_GLOVE.
 */
using System;
using Evdebex.Database;
using Evdebex.Xml;
using TelteRex.LitJson;

namespace Evdebex.GameItem
{
    [DatabaseResult] 
    public class GloveCombineResult
    {                
        [DatabaseColumn(1)]
        [JsonAttrib(Name = "isSuccess")]
        public bool isSuccess { get; set; }

        [DatabaseColumn(2)]
        [JsonAttrib(Name = "resultItemId")]
        public int resultItemId { get; set; }

        [DatabaseColumn(3)]
        [JsonAttrib(Name = "targetSn")]
        public Int64 targetSn { get; set; }

        [DatabaseColumn(4)]
        [JsonAttrib(Name = "materialSn")]
        public Int64 materialSn { get; set; }


        [JsonAttrib(Name = "RESULT_GLOVE")]
        public GearItem resultGlove;
    }
}
