/*
 * Defines the XML-bound records of the parts table, a per-body-shape lookup of body part files,
 * and helpers that read and write costume and material tags stored as shader keywords.
 * PartsContainer is the root the table deserializes into, and each of its lists holds one kind of
 * entry. PartsMaterial marks a material's costume type by setting its shader keywords and finds
 * those tags again to collect a model's tagged materials. It also sets colours, textures and decal
 * alpha on materials.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using Evdebex;
using Evdebex.GameItem;
using Evdebex.Xml;

/// <summary>
/// An entry read from the CSType elements under CostumeBodyTypes; ToString shows its body type and
/// file name.
/// </summary>
public class PartsBodyData
{
    #region Property
    [XmlAttributeAttribute("BodyShapeName")]
    public string BodyShapeName { get; set; }

    [XmlAttributeAttribute("BodyType")]
    public string BodyType { get; set; }

    [XmlAttributeAttribute("FileName")]
    public string FileName { get; set; }
    #endregion

    #region Override
    public override string ToString()
    {
        return string.Format("{0}: {1}", BodyType, FileName);
    }
    #endregion
}

/// <summary>
/// An entry under BodyMaterials that pairs a body shape name with the file name from the Matcap
/// attribute.
/// </summary>
public class PartsBodyMaterialData
{
    #region Property
    [XmlAttributeAttribute("BodyShapeName")]
    public string BodyShapeName { get; set; }

    [XmlAttributeAttribute("Matcap")]
    public string MatcapFileName { get; set; }
    #endregion
}

/// <summary>
/// A lookup for one body shape, from body type to file name, with an optional material entry for
/// its matcap.
/// </summary>
public class PartsBodyTable
{
    #region Field
    PartsBodyMaterialData bodyMaterial;
    Dictionary<string, string> items;
    #endregion

    #region Constructor
    public PartsBodyTable(string shapeName)
    {
        bodyShapeName = shapeName;
        items = new Dictionary<string, string>();
    }
    #endregion

    #region Property
    public string bodyShapeName { get; private set; }
    public string MatcapFileName
    {
        // Null until Set is given material data.
        get { return bodyMaterial != null ? bodyMaterial.MatcapFileName : null; }
    }
    #endregion

    #region Method
    public void Add(PartsBodyData newItem)
    {
        // The first file added for a body type wins, and later duplicates are ignored rather than
        // overwriting it or throwing.
        if (items.ContainsKey(newItem.BodyType))
            return;

        items[newItem.BodyType] = newItem.FileName;
    }

    public string Get(string bodyType)
    {
        string fileName = null;
        // TryGetValue leaves fileName null for a missing type, so callers get null instead of an
        // exception.
        items.TryGetValue(bodyType, out fileName);
        return fileName;
    }

    public void Set(PartsBodyMaterialData data)
    {
        bodyMaterial = data;
    }

    public void Clear()
    {
        // Only the body type map is emptied; the material entry given to Set stays.
        items.Clear();
    }
    #endregion
}

/// <summary>
/// 파츠 데이터에 대한 정보를 담을 컨테이너 클래스 입니다.
/// Scar 테이블을 하나의 클래스에서 관리하기 때문에, PartsTable.xml에 있는 정보를 모두 읽어옵니다.
/// </summary>
[XmlRoot("PartsTable")]
public class PartsContainer : XmlContainer<PartsContainer>
{
    #region ConstValue
    [XmlIgnore]
    public static readonly string XmlFileName = "PartsTable";
    #endregion

    #region Property
    [XmlArray("PartsList")]
    [XmlArrayItem("Parts", typeof(PartsData))]
    public List<PartsData> listParts { get; set; }

    [XmlArray("DefaultParts")]
    [XmlArrayItem("Parts", typeof(PartsData))]
    public List<PartsData> listDefaults { get; set; }

    [XmlArray("Scars")]
    [XmlArrayItem("Scar", typeof(ScarData))]
    public List<ScarData> listScars { get; set; }

    [XmlArray("CostumeBodyTypes")]
    [XmlArrayItem("CSType", typeof(PartsBodyData))]
    public List<PartsBodyData> listShapeType { get; set; }

    [XmlArray("BodyMaterials")]
    [XmlArrayItem("Material", typeof(PartsBodyMaterialData))]
    public List<PartsBodyMaterialData> listBodyMaterials { get; set; }

    [XmlArray("SubstituteParts")]
    [XmlArrayItem("Parts", typeof(PartsSubstituteData))]
    public List<PartsSubstituteData> listSubstitutes { get; set; }

    [XmlArray("PartsEffectList")]
    [XmlArrayItem("Data", typeof(PartsEffectData))]
    public List<PartsEffectData> effects { get; set; }
    #endregion

    #region Static Methdo
    /// <summary>
    /// Hides the base Load. It reads locally in the editor outside play mode or when
    /// ContainerLoader reports a local build, and passes false otherwise.
    /// </summary>
    public static new PartsContainer Load()
    {
        bool loadLocal = !Application.isPlaying || ContainerLoader.isLocalBuild;
        return Load(XmlFileName, loadLocal);
    }
    #endregion
}

public class PartsData
{
    #region Property
    [XmlAttributeAttribute("Name"), XmlKey]
    public string Name { get; set; }

    [XmlAttributeAttribute("Type")]
    public int Type { get; set; }

    [XmlAttributeAttribute("FileName")]
    public string FileName { get; set; }

    [XmlAttributeAttribute("Place")]
    public int place { get; set; }

    [XmlAttributeAttribute("Replace")]
    public int replace { get; set; }

    [XmlAttributeAttribute("BodyType")]
    public string BodyType { get; set; }

    /// <summary>
    /// The integer Place and Replace attributes are exposed as PartsFlag by a plain cast, with no
    /// check that the bits are defined.
    /// </summary>
    [XmlIgnore]
    public PartsFlag flagPlace { get { return (PartsFlag)place; } }
    [XmlIgnore]
    public PartsFlag flagReplace { get { return (PartsFlag)replace; } }

    [XmlAttributeAttribute("Link")]
    public string Link { get; set; }

    /// <summary>몸 파트 교체 대상인지 확인합니다.</summary>
    public bool hasLinkTarget
    {
        // Any non-empty Link counts as a link target.
        get { return !String.IsNullOrEmpty(Link); }
    }

    public bool needBodyParts
    {
        get { return XmlUtil.IsValidString(BodyType); }
    }
    #endregion

    #region Override
    public override string ToString()
    {
        return string.Format("{0} ({1}) : {2} {3}", Name, Type, FileName, Link);
    }
    #endregion
}

public class PartsEffectData
{
    [XmlAttributeAttribute("Parts")]
    public string PartsName;

    [XmlAttributeAttribute("Effect")]
    public string EffectName;
}

public static class PartsMaterial
{
    #region Static Method
    /// <summary>
    /// Returns the first shader keyword that names a CostumeType. With no keywords or no match the
    /// result is Body and false, so the out value alone can't tell an untagged material from a Body
    /// one.
    /// </summary>
    public static bool GetPartsType(Material material, out CostumeType type)
    {
        string[] shaderKeywords = material.shaderKeywords;
        if (shaderKeywords != null && shaderKeywords.Length > 0)
        {
            for (int i = 0; i < shaderKeywords.Length; i++)
            {
                string keyword = shaderKeywords[i];
                if (EnumUtil<CostumeType>.Instance.IsDefined(keyword))
                {
                    type = EnumUtil<CostumeType>.Instance.Parse(keyword);
                    return true;
                }
            }
        }
        type = CostumeType.Body;
        return false;
    }

    /// <summary>
    /// The same scan for PartsMaterialType, falling back to Invalid when no keyword matches.
    /// </summary>
    public static PartsMaterialType GetMaterialType(Material material)
    {
        var shaderKeywords = material.shaderKeywords;
        if (shaderKeywords != null && shaderKeywords.Length > 0)
        {
            for (int i = 0; i < shaderKeywords.Length; i++)
            {
                string keyword = shaderKeywords[i];
                if (EnumUtil<PartsMaterialType>.Instance.IsDefined(keyword))
                    return EnumUtil<PartsMaterialType>.Instance.Parse(keyword);
            }
        }

        return PartsMaterialType.Invalid;
    }
    public static void Reset(Material material)
    {
        // Setting the keywords to null removes every tag, after which GetPartsType returns false.
        material.shaderKeywords = null;
    }
    #region Setter
    public static void SetType(Material material, CostumeType costumeType)
    {
        // Replaces all existing keywords with the single costume type name, which also drops any
        // material-type tag.
        material.shaderKeywords = new[]{costumeType.ToString()};
    }

    [Obsolete("염색 기능은 사용하지 않습니다.")]
    public static void SetType(Material material, CostumeType costumeType, PartsMaterialType materialType)
    {
        material.shaderKeywords = new[]{costumeType.ToString(), materialType.ToString()};
    }

    public static void ApplyDecalAlpha(Material material, float alpha)
    {
        // Null materials and shaders without _DecalAlpha are skipped without error.
        if (material == null || !material.HasProperty("_DecalAlpha"))
            return;

        material.SetFloat("_DecalAlpha", alpha);
    }

    public static void ApplyEffectColor(Material material, Color color)
    {
        if (material.HasProperty("_DiffuseColor"))
            material.SetColor("_DiffuseColor", color);
    }

    public static void ApplyMatcapTexture(Material material, Texture texture)
    {
        if(material != null && material.HasProperty("_Matcap"))
            material.SetTexture("_Matcap", texture);
    }

    public static void ApplyVariationColor(Material material, Color color)
    {
        // The material type's integer value indexes a four-entry table. 2 selects _Color and 3
        // selects _SubColor, while 0 or 1 give an empty name and leave the material unchanged; a
        // value outside 0 to 3 throws IndexOutOfRangeException.
        PartsMaterialType materialType = GetMaterialType(material);
        string[] propertyList = new[] { string.Empty, string.Empty, "_Color", "_SubColor" };
        string property = propertyList[(int)materialType];

        if (String.IsNullOrEmpty(property))
            return;

        material.SetColor(property, color);
    }
    #endregion
    #region Getter
    /// <summary>
    /// Returns the colour of the first material whose type maps to a property that its shader
    /// actually has; otherwise the result is white and false.
    /// </summary>
    public static bool GetVariationColor(Material[] materials, out Color color)
    {
        if (materials != null && materials.Length > 0)
        {
            for (int i = 0; i < materials.Length; i++)
            {
                Material material = materials[i];
                PartsMaterialType materialType = GetMaterialType(material);
                string[] propertyList = new[] { string.Empty, string.Empty, "_Color", "_SubColor" };
                string property = propertyList[(int)materialType];

                if (string.IsNullOrEmpty(property))
                    continue;

                if (material.HasProperty(property))
                {
                    color = material.GetColor(property);
                    return true;
                }
            }
        }
        
        color = Color.white;
        return false;
    }
    #endregion

    private readonly static int KeywordCount = 2;
    static HashSet<Material> compileSet = new HashSet<Material>();
    /// <summary>
    /// Collects, across every renderer under go including inactive ones, the materials tagged with
    /// a CostumeType keyword. When find is left at its default, any tagged material qualifies, so
    /// the enum's default value can't be used to filter for that type alone.
    /// </summary>
    public static Material[] Compile(GameObject go, CostumeType find = default(CostumeType))
    {
        foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
        {
            // In the editor outside play mode, sharedMaterials is read so the assets themselves
            // are collected; at play time, renderer.materials returns the renderer's own
            // instances.
            var isEdit = Application.isEditor && !Application.isPlaying;
            foreach (Material material in (isEdit) ? renderer.sharedMaterials : renderer.materials)
            {
                // The set drops materials shared by several renderers, so each one appears once in
                // the result.
                if (material == null || compileSet.Contains(material))
                    continue;
				
                var costumeType = default(CostumeType);
                if (!GetPartsType(material, out costumeType))
                    continue;

                if (find != default(CostumeType) && find != costumeType)
                    continue;

                compileSet.Add(material);
            }
        }

        // Null, not an empty array, means nothing matched; on the other path the static set is
        // emptied after copying, so the next call starts with nothing left over.
        if (compileSet.Count == 0)
            return null;

        Material[] matArray = new Material[compileSet.Count];
        compileSet.CopyTo(matArray);
        compileSet.Clear();
        return matArray;
    }
    #endregion
} // end of PartsMaterial class

/// <summary>
/// An entry under SubstituteParts that pairs an integer parts type with a substitute name.
/// </summary>
public class PartsSubstituteData
{
    #region Property
    [XmlAttributeAttribute("PartsType")]
    public int PartsType { get; set; }

    [XmlAttributeAttribute("Substitute")]
    public string SubstitueName { get; set; }
    #endregion
}

/// <summary>
/// 스카(흉터) 교체를 담당하는 클래스 입니다.
/// </summary>
public class ScarData
{
    #region Property
    /// <summary>
    /// A scar entry that pairs a parts name with the file to use; ToString shows both.
    /// </summary>
    [XmlAttributeAttribute("PartsName")]
    public string PartsName { get; set; }

    [XmlAttributeAttribute("FileName")]
    public string FileName { get; set; }
    #endregion

    #region Override
    public override string ToString()
    {
        return string.Format("{0}: {1}", PartsName, FileName);
    }
    #endregion
}
