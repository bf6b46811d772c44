/*
 * Shapes the result of a gear grade-up as it is read from database columns and written to JSON.
 * The result item ID and the target serial come from columns 1 and 2. The result gear and the
 * material list have no column number and are only mapped to JSON. Each material entry pairs an ID
 * with a count.
 */
using System;
using System.Collections.Generic;
using Evdebex.Database;
using Evdebex.Xml;
using TelteRex.LitJson;

namespace Evdebex.GameItem
{
    [DatabaseResult]
    public class GearGradeUpResult
    {        
        [DatabaseColumn(1)]
        [JsonAttrib(Name = "resultItemId")]
        public int resultItemId { get; set; }

        [DatabaseColumn(2)]
        [JsonAttrib(Name = "targetSn")]
        public Int64 targetSn { get; set; }

        [JsonAttrib(Name = "RESULT_GEAR")]
        public GearItem resultGear;
        
        [JsonAttrib(Name = "MATERIAL_LIST")]        
        public List<GearGradeUpResultMaterial> materialList = null;
    }

    [DatabaseResult]
    public class GearGradeUpResultMaterial
    {
        [DatabaseColumn(1)]
        [JsonAttrib(Name = "MATERIAL_ID")]
        public int materialID;

        [DatabaseColumn(2)]
        [JsonAttrib(Name = "MATERIAL_COUINT")]
        public int materialCount;
    }
}
