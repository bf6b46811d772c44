/*
 * Builds a character's look at runtime from named costume parts. PartsContainer data is loaded
 * into lookup tables: parts by name, names by type, defaults, body shapes, substitutes, effects
 * and scars. CreateParts then turns a type-indexed array of part names into prefab instances. It
 * drops conflicting parts and adds body pieces, moves blend-shape and plain meshes under the root,
 * and merges every other skinned mesh into one SkinnedMeshRenderer on the root. The materials of
 * each part are recorded per root for later queries and matcap assignment. RemoveParts undoes
 * this, and the static helpers rely on the singleton set in Awake.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Champion.CharacterComponent;
using Evdebex;
using Evdebex.GameItem;
using Evdebex.Xml;
using UnityEngine;

public class PartsAsset : MonoBehaviour
{
	/// <summary>
	/// Tag put on every object that parts creation moves under a root; RemoveParts destroys only
	/// renderers carrying it.
	/// </summary>
	public static readonly string tagName = "Parts";

	/// <summary>
	/// Cached count of CostumeType values, filled on first read of TypeCount.
	/// </summary>
	protected static int? _TypeCount;

	// Parts
	[SerializeField] public GameObject _BaseBody;
	[SerializeField] public string[] _defaults;

	/// <summary>
	/// Maps each character root to its parts, keyed by parts name, with the distinct materials
	/// recorded for that part by CompilePartsMaterials.
	/// </summary>
	protected Dictionary<UnityEngine.GameObject, Dictionary<string, Material[]>> materialParts = new Dictionary<UnityEngine.GameObject, Dictionary<string, Material[]>>();

	public static int TypeCount
	{
		get
		{
			// Part-name arrays and defaultParts are indexed by (int)CostumeType, so they assume
			// enum values run from 0 to TypeCount-1; with eight values the arrays have length 8.
			if (_TypeCount.HasValue == false)
			{
				_TypeCount = Enum.GetValues(typeof(CostumeType)).Length;
			}
			return _TypeCount.Value;
		}
	}

	protected static PartsAsset _instance;
	public static PartsAsset instance
	{
		get
		{
			return _instance;
		}
	}
	/// <summary>
	/// The last PartsAsset to wake becomes the singleton that every static helper uses; its
	/// material records are cleared before the tables are rebuilt.
	/// </summary>
	void Awake()
	{
		_instance = this;
		materialParts.Clear();
		InitPartsTable();
		RimColorController.Init();
	}

	public GameObject baseBody
	{
		get { return _BaseBody; }
	}

	protected Dictionary<string, PartsData> _table;
	/// <summary>
	/// Returns null for a null or empty id, for an unknown id, or when no table could be loaded.
	/// </summary>
	public PartsData this[string id]
	{
		get
		{
			PartsData parts = null;
			if (table != null && string.IsNullOrEmpty(id) == false)
				table.TryGetValue(id, out parts);
			return parts;
		}
	}

	// <type, ids>
	public Dictionary<int, List<string>> partsTypes { get; protected set; }
	public PartsData[] defaultParts { get; protected set; }
	/// <summary>
	/// Builds the tables lazily if none exist yet; if PartsContainer.Load returns null, this stays
	/// null.
	/// </summary>
	public Dictionary<string, PartsData> table
	{
		get
		{
			if (_table == null)
			{
				InitPartsTable();
			}
			return _table;
		}
		protected set
		{
			_table = value;
		}
	}

	/// <summary>
	/// Keeps the order of partsNames and silently skips empty or unknown ids, so a type-indexed
	/// array from SetPartsName gives parts in type order.
	/// </summary>
	List<PartsData> GetPartsData(string[] partsNames)
	{
		List<PartsData> list = new List<PartsData>();
		if (partsNames == null)
			return list;
		foreach (string id in partsNames)
		{
			if (string.IsNullOrEmpty(id))
				continue;

			PartsData data = null;
			table.TryGetValue(id, out data);
			if (data == null)
				continue;
			list.Add(data);
		}
		return list;
	}

	/// <summary>
	/// ORs together every part's flagReplace into one mask, then drops each part whose non-empty
	/// flagPlace lies entirely inside that mask. With a mask of 0b0110, a flagPlace of 0b0100 is
	/// removed but 0b1100 is kept. A part can remove itself this way.
	/// </summary>
	protected static void ReplaceDuplicateParts(List<PartsData> parts)
	{
		// replace
		PartsFlag replace = PartsFlag.None;

		parts.ForEach(p => { replace |= p.flagReplace; });

		if (replace == PartsFlag.None)
			return;

		parts.RemoveAll(p => { return p.flagPlace != PartsFlag.None && p.flagPlace == (p.flagPlace & replace); });

		parts.RemoveAll(p => { return noPrefabParts.Contains((CostumeType)p.Type); });
	}

	/// <summary>
	/// Costume types that never get a prefab of their own and are stripped before instantiation.
	/// </summary>
	static HashSet<CostumeType> noPrefabParts = new HashSet<CostumeType>()
	{
		CostumeType.Bottom,
		CostumeType.FACE,
	};

	protected static void ReplaceNoPrefabParts(List<PartsData> parts)
	{
		parts.RemoveAll(p => { return noPrefabParts.Contains((CostumeType)p.Type); });
	}

	/// <summary>
	/// Returns the first part of the given type, or null for a null or empty list.
	/// </summary>
	static PartsData Find(List<PartsData> parts, CostumeType type)
	{
		if (parts == null || parts.Count == 0)
			return null;
		int l_Type = (int)type;
		for (int i = 0; i < parts.Count; i++)
		{
			if (parts[i].Type == l_Type)
				return parts[i];
		}

		return null;
	}

	private string GetSubstituteFileName(int partsType)
	{
		string fileName = null;
		substitueTable.TryGetValue(partsType, out fileName);
		return fileName;
	}

	/// <summary>
	/// Loads the part's own prefab, falls back to the substitute prefab registered for its type,
	/// and returns a fresh instance, or null if neither loads. It reads the singleton, so Awake
	/// must have run.
	/// </summary>
	protected static GameObject CreatePartsInstance(PartsData parts)
	{
		GameObject partsInstance = null;
		if (XmlUtil.IsValidString(parts.FileName) == true)
		{
			partsInstance = ResourceManager.LoadPrefab(parts.FileName);
		}

		if (partsInstance == null)
		{
			string substituteFileName = instance.GetSubstituteFileName(parts.Type);
			if (XmlUtil.IsValidString(substituteFileName) == true)
			{
				partsInstance = ResourceManager.LoadPrefab(substituteFileName);
			}
		}

		if (partsInstance != null)
		{
			return GameObject.Instantiate(partsInstance) as GameObject;
		}
		return null;
	}

	protected static void DestroyPartsInstsance(UnityEngine.GameObject go)
	{
		if (go == null)
			return;
		// Destroy only takes effect at the end of the frame, so unparenting first removes the
		// object from the root's hierarchy at once, before later GetComponentsInChildren calls in
		// the same frame.
		go.transform.SetParent(null);
		Destroy(go);
	}

	private static SkinnedMeshRenderer GetSkinnedMeshRenderer(GameObject go)
	{
		return go.GetComponent<SkinnedMeshRenderer>();
	}

	// Script Helper

	/// <summary>
	/// 갱신됩니다.
	/// </summary>
	public void InitPartsTable()
	{
		// When the container fails to load, every previously built table is left as it was.
		var container = PartsContainer.Load();

		if (container == null)
			return;

		// normal
		table = new Dictionary<string, PartsData>();
		foreach (PartsData data in container.listParts)
		{
			// If two entries share a name, the first one wins.
			if (table.ContainsKey(data.Name))
				continue;
			table.Add(data.Name, data);
		}

		partsTypes = new Dictionary<int, List<string>>();
		foreach (PartsData data in table.Values)
		{
			List<string> ids = null;
			if (partsTypes.TryGetValue(data.Type, out ids) == false)
			{
				ids = new List<string>();
				partsTypes.Add(data.Type, ids);
			}
			ids.Add(data.Name);
		}

		defaultParts = new PartsData[TypeCount];
		// Each default goes into the slot of its type, and a later default of the same type
		// overwrites an earlier one; a name missing from the table leaves that slot null.
		foreach (PartsData def in container.listDefaults)
		{
			int type = def.Type;
			defaultParts[type] = this[def.Name];
		}

		InitScarData(container);

		InitBodyPartsData(container);

		InitSubstituePartsData(container);

		InitPartsEffectData(container);
	}

	/// <summary>
	/// Scar Parts
	/// </summary>
	protected Dictionary<string, HashSet<string>> _scars;

	/// <summary>
	/// Groups scar file names by parts name, ignoring repeated pairs.
	/// </summary>
	void InitScarData(PartsContainer container)
	{
		_scars = new Dictionary<string, HashSet<string>>();

		foreach (ScarData data in container.listScars)
		{
			// has data ?
			HashSet<string> hash = null;
			if (_scars.TryGetValue(data.PartsName, out hash) == false)
			{
				hash = new HashSet<string>();
				_scars.Add(data.PartsName, hash);
			}
			if (hash.Contains(data.FileName))
				continue;
			hash.Add(data.FileName);
		}
	}

	protected Dictionary<string, PartsBodyTable> bodyTable;

	/// <summary>
	/// Shapes must be registered before materials, because material rows for a shape name with no
	/// shape row are skipped.
	/// </summary>
	void InitBodyPartsData(PartsContainer container)
	{
		bodyTable = new Dictionary<string, PartsBodyTable>();
		foreach (PartsBodyData data in container.listShapeType)
		{
			if (string.IsNullOrEmpty(data.BodyShapeName))
				continue;

			PartsBodyTable table = null;
			bodyTable.TryGetValue(data.BodyShapeName, out table);
			if (table == null)
			{
				table = new PartsBodyTable(data.BodyShapeName);
				this.bodyTable.Add(data.BodyShapeName, table);
			}

			table.Add(data);
		}

		foreach (PartsBodyMaterialData data in container.listBodyMaterials)
		{
			PartsBodyTable table = null;
			bodyTable.TryGetValue(data.BodyShapeName, out table);
			if (table == null)
			{
				continue;
			}

			table.Set(data);
		}
	}

	protected Dictionary<int, string> substitueTable;

	/// <summary>
	/// When several rows name the same parts type, the last substitute name wins.
	/// </summary>
	void InitSubstituePartsData(PartsContainer container)
	{
		substitueTable = new Dictionary<int, string>();
		foreach (PartsSubstituteData data in container.listSubstitutes)
		{
			substitueTable[data.PartsType] = data.SubstitueName;
		}
	}

	protected Dictionary<string, HashSet<string>> effectTable;

	/// <summary>
	/// Collects the distinct effect names of each part, which GetPartsEffects returns.
	/// </summary>
	void InitPartsEffectData(PartsContainer container)
	{
		effectTable = new Dictionary<string, HashSet<string>>();
		foreach (PartsEffectData data in container.effects)
		{
			HashSet<string> hash = null;
			if (effectTable.TryGetValue(data.PartsName, out hash) == false)
			{
				hash = new HashSet<string>();
				effectTable[data.PartsName] = hash;
			}
			if (hash.Contains(data.EffectName))
				continue;
			hash.Add(data.EffectName);
		}
	}

	public HashSet<string> GetPartsEffects(string partsName)
	{
		HashSet<string> hash = null;
		if (effectTable != null && string.IsNullOrEmpty(partsName) == false)
			effectTable.TryGetValue(partsName, out hash);
		return hash;
	}
	/// <summary>
	/// Returns null for a null or empty array, otherwise the union of the effects of the named
	/// parts, which may be empty.
	/// </summary>
	public HashSet<string> GetPartsEffects(string[] partsNames)
	{
		if (partsNames == null || partsNames.Length == 0)
			return null;

		HashSet<string> hash = new HashSet<string>();

		foreach (string partsName in partsNames)
		{
			HashSet<string> effects = GetPartsEffects(partsName);
			if (effects == null)
				continue;
			foreach (string effect in effects)
			{
				if (hash.Contains(effect))
					continue;
				hash.Add(effect);
			}
		}

		return hash;
	}

	/// <summary>
	/// Costumes map to part names through CostumeItemTable, and unknown ids are skipped. A later
	/// costume of the same type overwrites an earlier one. The result lists the prefab file names
	/// that survive the same filtering CreateParts applies, in type order.
	/// </summary>
	public List<string> CompilePrefabFileNames(List<InventoryItem> costumes)
	{
		var fileNames = new List<string>();
		string[] partsNames = null;
		foreach (InventoryItem costumeItem in costumes)
		{
			var costumeData = CostumeItemTable.Instance.Get(costumeItem.id);
			if (costumeData == null)
				continue;
			SetPartsName(ref partsNames, costumeData.costumeType, costumeData.partsName);
		}
		var parts = GetPartsData(partsNames);
		if (parts != null)
		{
			ReplaceDuplicateParts(parts);
			// 부계(faceDual) 파츠) 초기화
			ReplaceNoPrefabParts(parts);
			foreach (PartsData data in parts)
			{
				fileNames.Add(data.FileName);
			}
		}
		return fileNames;
	}

	/// <summary>
	/// Static cache keyed by body shape name that also stores null results, so a shape without a
	/// matcap is only looked up once. It outlives table reloads.
	/// </summary>
	static Dictionary<string, UnityEngine.Texture> matcapTextures = new Dictionary<string, UnityEngine.Texture>();

	Texture GetMatcapTexture(string bodyShapeName)
	{
		if (bodyTable == null || string.IsNullOrEmpty(bodyShapeName))
			return null;

		Texture matcap = null;

		if (matcapTextures.TryGetValue(bodyShapeName, out matcap) == false)
		{
			PartsBodyTable bodyTable = null;
			this.bodyTable.TryGetValue(bodyShapeName, out bodyTable);

			if (bodyTable != null)
			{
				matcap = ResourceManager.Load<Texture>(bodyTable.MatcapFileName);
			}

			matcapTextures[bodyShapeName] = matcap;
		}

		return matcap;
	}

	/// <summary>
	/// Returns a copy of partsList plus one generated entry for each distinct body file. That file
	/// comes from the shape's table for the BodyType of each part flagged needBodyParts. If two
	/// parts map to the same file, only one "body@name" entry, carrying the first part's type, is
	/// added.
	/// </summary>
	List<PartsData> GetPartsListWithBody(List<PartsData> partsList, string bodyShapeName)
	{
		List<PartsData> list = new List<PartsData>(partsList);
		if (string.IsNullOrEmpty(bodyShapeName) == false)
		{
			PartsBodyTable bodyTable = null;
			this.bodyTable.TryGetValue(bodyShapeName, out bodyTable);
			if (bodyTable != null)
			{
				HashSet<string> fileNameHash = new HashSet<string>();
				foreach (PartsData parts in partsList)
				{
					if (parts.needBodyParts == false)
						continue;
					string fileName = bodyTable.Get(parts.BodyType);
					if (string.IsNullOrEmpty(fileName) == false && fileNameHash.Contains(fileName) == false)
					{
						PartsData data = new PartsData();
						data.Type = parts.Type;
						data.FileName = fileName;
						data.Name = string.Format("body@{0}", parts.Name);
						list.Add(data);
						fileNameHash.Add(fileName);
					}
				}
			}
		}
		return list;
	}
	/// <summary>
	/// Transforms of the root, inactive ones included, are indexed by name so that part bones can
	/// be matched to the character's skeleton; with duplicate names the last one found wins.
	/// </summary>
	protected void CreateParts(GameObject root, List<PartsData> partsList, string bodyShapeName)
	{
		List<CombineInstance> combineInstances = new List<CombineInstance>();
		List<Material> materials = new List<Material>();
		List<Transform> bones = new List<Transform>();
		Dictionary<string, Transform> transforms = new Dictionary<string, Transform>();

		Transform[] objects = root.GetComponentsInChildren<Transform>(true);
		if (objects != null && objects.Length > 0)
		{
			for (int i = 0; i < objects.Length; i++)
			{
				transforms[objects[i].name] = objects[i];
			}
		}

		ApplyInstrudeParts(ref partsList);

		List<PartsData> realMateriaList = GetPartsListWithBody(partsList, bodyShapeName);

		// Order matters: materials are recorded while every renderer is still inside the instance,
		// then meshes and blend-shape renderers are moved onto the root, then the rest of the
		// instance is destroyed.
		foreach (var parts in realMateriaList)
		{
			var partsInstance = CreatePartsInstance(parts);

			if (partsInstance == null)
				continue;

			CompilePartsMaterials(root, partsInstance, parts);

			ApplyLinkTarget(root, transforms, parts, partsInstance);

			CompileSkinnedModel(root, partsInstance, transforms, combineInstances, materials, bones, (CostumeType)parts.Type);

			DestroyPartsInstsance(partsInstance);
		}

		// All merged pieces become one mesh. Matcap is then applied to every recorded material of
		// this root, not only the merged ones.
		CreateSkinnedMesh(root, combineInstances, materials, bones);

		Texture matcap = GetMatcapTexture(bodyShapeName);
		if (matcap != null)
		{
			foreach (Material mat in GetPartsMaterials(root))
			{
				PartsMaterial.ApplyMatcapTexture(mat, matcap);
			}
		}
	}

	/// <summary>
	/// For each part whose name matches a costume item that intrudes on other parts, it walks a
	/// snapshot of the list so that removing items from partsList is safe. With the Body flag, each
	/// pass removes one remaining part of type 3 or 5 while any exist. Otherwise it removes parts
	/// whose costume type is in the item's IntrudePartArray, and that can include the part itself.
	/// </summary>
	void ApplyInstrudeParts(ref List<PartsData> partsList)
	{
		var _partsList = new List<PartsData>(partsList);
		foreach (var item in _partsList.Where(item => Evdebex.Xml.BaseTable<int, CostumeItemData, CostumeItemContainer, CostumeItemTable>.Items.Any(t => t.Value.partsName == item.Name)))
		{
			var costumeItemData = Evdebex.Xml.BaseTable<int, CostumeItemData, CostumeItemContainer, CostumeItemTable>.Items.First(t => item.Name == t.Value.partsName);
			if (costumeItemData.Value.IntrudeParts == IntrudePart.Not)
			{
				continue;
			}
			foreach (var part in _partsList)
			{
				if (FlagExtension.HasFlag<IntrudePart>(costumeItemData.Value.IntrudeParts, IntrudePart.Body))
				{
					if (partsList.Any(t => t.Type == 3 || t.Type == 5))
					{
						partsList.Remove(partsList.First(t => t.Type == 3 || t.Type == 5));
						continue;
					}
				}

				if (Evdebex.Xml.BaseTable<int, CostumeItemData, CostumeItemContainer, CostumeItemTable>.Items.Any(t => part.Name == t.Value.partsName) == false)
				{
					continue;
				}

				var _costumeItemData = Evdebex.Xml.BaseTable<int, CostumeItemData, CostumeItemContainer, CostumeItemTable>.Items.First(t => part.Name == t.Value.partsName);
				if (costumeItemData.Value.IntrudePartArray.Contains(_costumeItemData.Value.costumeType))
				{
					partsList.Remove(part);
				}
			}
		}
	}

	/// <summary>
	/// Combines with mergeSubMeshes false and useMatrices false, so each CombineInstance becomes
	/// its own submesh in collection order and material i draws submesh i. That stays aligned only
	/// while each source renderer has as many materials as submeshes. A new Mesh is created on
	/// every call.
	/// </summary>
	public static void CreateSkinnedMesh(GameObject root, List<CombineInstance> combineInstances, List<Material> materials, List<Transform> bones)
	{
		// SkinnedMeshRenderer
		SkinnedMeshRenderer smr = GetSkinnedMeshRenderer(root);
		if (smr == null)
		{
			smr = root.AddComponent<SkinnedMeshRenderer>();
		}
		smr.sharedMesh = new Mesh();
		smr.sharedMesh.CombineMeshes(combineInstances.ToArray(), false, false);
		smr.bones = bones.ToArray();
		smr.materials = materials.ToArray();
		smr.updateWhenOffscreen = true;
		smr.sharedMesh.RecalculateBounds();
	}

	/// <summary>
	/// SkinnedMeshRenderer라면 CreateSkinnedModel, BlendShape라면 CompileBlendShapeModel을 호출해 동체 모델에 부착한다.
	/// </summary>
	/// <param name="instance"></param>
	public static void CompileSkinnedModel(GameObject root, GameObject instance, Dictionary<string, Transform> transforms, List<CombineInstance> combineInstances, List<Material> materials, List<Transform> bones, CostumeType partsType)
	{
		// Renderers that have blend shapes are kept as separate objects under the root. All others
		// have their submeshes, materials and remapped bones appended to the shared lists that
		// CreateSkinnedMesh merges.
		SkinnedMeshRenderer[] SMRs = instance.GetComponentsInChildren<SkinnedMeshRenderer>(true);

		foreach (SkinnedMeshRenderer smr in SMRs)
		{
			if (smr == null || smr.sharedMesh == null)
				continue;

			if (smr.sharedMesh.blendShapeCount > 0)
			{
				CompileBlendShapeMesh(smr, root, transforms, partsType);
			}
			else
			{
				// Outside play mode, sharedMaterials is read because Renderer.materials would
				// create material instances in the editor.
				if (Application.isEditor && ! Application.isPlaying ) 
				{
					materials.AddRange (smr.sharedMaterials);
				} 
				else 
				{
					materials.AddRange (smr.materials);
				}

				for (int i = 0; i < smr.sharedMesh.subMeshCount; i++)
				{
					CombineInstance combineInstance = new CombineInstance();
					combineInstance.mesh = smr.sharedMesh;
					combineInstance.subMeshIndex = i;
					combineInstances.Add(combineInstance);
				}

				Transform[] newBones = FindBones(transforms, smr.bones);
				bones.AddRange(newBones);
			}
		}
	}

	/// <summary>
	/// Maps each source bone to the root's transform of the same name; a name with no match leaves
	/// a null entry at that index.
	/// </summary>
	static Transform[] FindBones(Dictionary<string, Transform> transforms, Transform[] bones)
	{
		int count = bones != null ? bones.Length : 0;
		Transform[] newBones = new Transform[count];
		if (count > 0)
		{
			for (int i = 0; i < count; i++)
			{
				transforms.TryGetValue(bones[i].name, out newBones[i]);
			}
		}
		return newBones;
	}

	private static void CompileBlendShapeMesh(SkinnedMeshRenderer smr, GameObject root, Dictionary<string, Transform> transforms, CostumeType partsType)
	{
		if (smr == null || smr.sharedMesh == null || smr.sharedMesh.blendShapeCount == 0)
			return;

		Transform rootBone = null;
		// Falls back to the root transform when the renderer has no root bone or no bone of that
		// name exists on the character.
		if (smr.rootBone == null || transforms.TryGetValue(smr.rootBone.name, out rootBone) == false)
		{
			rootBone = root.transform;
		}

		// worldPositionStays is false, so the renderer keeps its local pose relative to the root;
		// the tag lets RemoveParts find it later.
		smr.transform.SetParent(root.transform, false);
		smr.gameObject.tag = tagName;
		smr.gameObject.layer = root.layer;

		smr.rootBone = rootBone;
		smr.bones = FindBones(transforms, smr.bones);
	
		bool isFace = (partsType == CostumeType.FACE) || (partsType == CostumeType.faceDual);
		if (isFace) {
			FacialExpressionTarget facialExpression = smr.gameObject.GetComponent<FacialExpressionTarget>();
			if (null == facialExpression) {
				smr.gameObject.AddComponent<FacialExpressionTarget>();
			}
		}

		AnimationHelper helper = smr.gameObject.GetComponent<AnimationHelper>();
		if (helper == null)
		{
			helper = smr.gameObject.AddComponent<AnimationHelper>();
		}
		if (helper != null)
		{
			// The helper id is the enum member name, for example "FACE".
			helper.SetHelperId(string.Format("{0}", partsType));
		}
	}

	/// <summary>
	///  Skinned 이펙트' boneName에 맞게 attach 해준다, 실제 본의 이름은 Transform names에 적용되어있다
	/// </summary>
	protected void ApplyLinkTarget(GameObject root, Dictionary<string, Transform> transforms, PartsData partsData, GameObject partsInstance)
	{
		// [[ parts will be destroyed, so only attach mesh, not skinned [[
		MeshRenderer[] MRs = partsInstance.GetComponentsInChildren<MeshRenderer>(true);

		// Each MeshRenderer is moved to the character bone named like its prefab parent, or to the
		// root when there is no match. It keeps its local offset, and any children move with it.
		foreach (MeshRenderer mr in MRs)
		{
			GameObject go = mr.gameObject;
			Transform targetBone = null;
			if (mr.transform.parent == null || transforms.TryGetValue(mr.transform.parent.name, out targetBone) == false)
			{
				targetBone = root.transform;
			}

			mr.transform.SetParent(targetBone, false);
			mr.gameObject.tag = tagName;
			mr.gameObject.layer = root.layer;
		}
		// ]] parts will be destroyed, so only attach mesh, not skinned ]]
	}

	//MeshRenderer.sharedMaterials가 Resources 메모리를 차지해서 따로 처리함.
	protected void CompilePartsMaterials(GameObject root, GameObject go, PartsData parts)
	{
		// Material lists are kept separately for each root, so several characters can share one
		// PartsAsset.
		Dictionary<string, Material[]> dictionary = null;

		if (materialParts.TryGetValue(root, out dictionary) == false)
		{
			dictionary = new Dictionary<string, Material[]>();
			materialParts.Add(root, dictionary);
		}

		string renderObjectName = null;
		HashSet<Material> materialHash = new HashSet<Material>();
		var renderers = go.GetComponentsInChildren<Renderer>(true);
		foreach (Renderer r in renderers)
		{
			renderObjectName = r.name;

			var check = Application.isEditor && ! Application.isPlaying ;
			// In play mode Renderer.materials returns per-renderer instances, so edits to them
			// affect only this character.
			var rms = check?r.sharedMaterials:r.materials;
			foreach (Material m in rms)
			{
				if (materialHash.Contains(m) == true)
					continue;
				materialHash.Add(m);
			}
		}

		string partsName = parts.Name;
		// Parts without a name are stored under the name of the last renderer visited, and a later
		// part with the same key replaces the earlier entry.
		if (string.IsNullOrEmpty(partsName))
		{
			partsName = renderObjectName;
		}
		Material[] materials = new Material[materialHash.Count];
		// HashSet order is unspecified, so the stored array order does not follow the renderer
		// order.
		materialHash.CopyTo(materials);
		dictionary[partsName] = materials;
	}

	protected void _ChangeEffectColor(UnityEngine.GameObject root, UnityEngine.Color color)
	{
	}
	protected void ChangeColor(GameObject root, string partsName, Color color)
	{
	}

	/// <summary>
	/// Allocates a TypeCount-sized array when given null or an empty one, then writes the name into
	/// the slot for its type; writing null clears the slot so GetPartsData skips it.
	/// </summary>
	public static void SetPartsName(ref string[] equips, CostumeType type, string partsName)
	{
		if (equips == null || equips.Length == 0)
			equips = new string[TypeCount];
		equips[(int)type] = partsName;
	}
	public static void ResetPartsName(ref string[] equips, CostumeType type)
	{
		SetPartsName(ref equips, type, null);
	}

	/// <summary>
	/// Returns null before the body tables are built, otherwise a copy of the shape names.
	/// </summary>
	public List<string> GetBodyShapeList()
	{
		if (bodyTable == null)
			return null;
		return new List<string>(bodyTable.Keys);
	}

	/// <summary>
	/// Returns an empty array for a type with no parts, otherwise a new array of that type's names
	/// in table order.
	/// </summary>
	public string[] GetPartsList(CostumeType type)
	{
		if (partsTypes == null)
		{
			InitPartsTable();
		}

		List<string> list = null;
		if (partsTypes.TryGetValue((int)type, out list) == false)
		{
			return new string[0];
		}
		return list.ToArray();
	}

	/// <summary>
	/// Materials whose parts type cannot be read by PartsMaterial.GetPartsType are left out.
	/// </summary>
	public Material[] GetPartsMaterials(GameObject root, CostumeType type)
	{
		List<Material> ms = new List<Material>();
		Dictionary<string, Material[]> dic = null;
		if (this.materialParts.TryGetValue(root, out dic) == true)
		{
			foreach (Material[] materials in dic.Values)
			{
				foreach (Material m in materials)
				{
					CostumeType t = CostumeType.FACE;
					if (PartsMaterial.GetPartsType(m, out t) == true)
					{
						if (t == type)
						{
							ms.Add(m);
						}
					}
				}
			}
		}
		return ms.ToArray();
	}

	/// <summary>
	/// Returns the stored array itself, so changes made to it alter the recorded entry; an empty
	/// array is returned when nothing is recorded.
	/// </summary>
	public Material[] GetPartsMaterials(GameObject root, string partsName)
	{
		Material[] materials = new Material[0];

		Dictionary<string, Material[]> dictionary = null;

		if (this.materialParts.TryGetValue(root, out dictionary) == true)
		{
			Material[] found = null;
			if (dictionary.TryGetValue(partsName, out found) == true)
			{
				materials = found;
			}
		}

		return materials;
	}

	/// <summary>
	/// A material shared by several parts appears once for each part.
	/// </summary>
	public Material[] GetPartsMaterials(GameObject root)
	{
		List<Material> ms = new List<Material>();

		Dictionary<string, Material[]> dic = null;
		if (this.materialParts.TryGetValue(root, out dic) == true)
		{
			foreach (Material[] materials in dic.Values)
			{
				foreach (Material m in materials)
				{
					ms.Add(m);
				}
			}
		}

		return ms.ToArray();
	}

	/// <summary>
	/// DLC가 이미 도착해서 재구성할 때 호출
	/// </summary>
	/// <param name="go"></param>
	public void CreateParts(GameObject go, string[] partsNames, string bodyShapeName)
	{
		// Nothing is removed here, so a call whose names are all unknown leaves the character as
		// it was.
		if (go == null)
			return;

		var parts = GetPartsData(partsNames);
		if (parts == null || parts.Count == 0)
			return;

		ReplaceDuplicateParts(parts);

		// 부계(faceDual) 파츠) 초기화
		ReplaceNoPrefabParts(parts);

		CreateParts(go, parts, bodyShapeName);
	}

	/// <summary>
	/// Existing parts are removed before the new set is built, and nothing happens if no PartsAsset
	/// has woken yet.
	/// </summary>
	public static void Refresh(GameObject root, string[] partsNames, string bodyShapeName)
	{
		if (instance == null)
			return;

		RemoveParts(root);
		instance.CreateParts(root, partsNames, bodyShapeName);
	}

	public static void RemoveParts(GameObject root)
	{
		Renderer[] objects = root.GetComponentsInChildren<Renderer>(true);

		foreach (Renderer obj in objects)
		{
			bool isPartsTag = obj.gameObject.tag.Equals(tagName);
			bool isRootObject = (obj.gameObject == root);

			// Untagged renderers and the root's own renderer are left alone; the root's combined
			// mesh is emptied below instead.
			if (!isPartsTag || isRootObject)
				continue;

			DestroyPartsInstsance(obj.gameObject);
		}

		SkinnedMeshRenderer __smr = GetSkinnedMeshRenderer(root);
		if (__smr != null)
		{
			if (__smr.sharedMesh != null)
			{
				__smr.sharedMesh.Clear();
			}
			__smr.bones = new Transform[0];
			__smr.materials = new Material[0];
		}

		if (instance != null)
		{
			// Drops the material records for this root so later queries return nothing until parts
			// are created again.
			instance.materialParts.Remove(root);
		}
	}
}
