using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Champion.DataTable;
using Evdebex.Xml;
using UnityEngine;

/// <summary>
/// Loads the server-side data tables (every IDataTable class whose container is for the client)
/// from their XML files, each on its own thread through CustomTableLoader (a table whose Build
/// reads other tables once those are built). A table whose file is absent is skipped with a
/// message. A local build reads plain files from localTablePath;
/// otherwise the files unpacked by the resource patch are read, decrypted with its key.
/// </summary>
public class ContainerLoader : MonoSingleton<ContainerLoader>
{
	public delegate void OnLoadDone();

	/// <summary>Tables the game loads on first use (Load(table, done)), not at start.</summary>
	private static readonly string[] OnDemandTables = { "GearUpgradeTable", "BannedWordTable" };

	/// <summary>Tables whose Build reads other tables (ArcadeNpcTable: NpcMissionTable, CostumeSetPresetTable), read once the rest are built.</summary>
	private static readonly string[] DependentTables = { "ArcadeNpcTable" };

	public static bool isLocalBuild { get; set; }

	/// <summary>Folder of the local build's plain table files.</summary>
	public static string localTablePath = string.Format("{0}/../../../../Patch/XML", Application.dataPath);

	private readonly HashSet<IDataTable> _loaded = new HashSet<IDataTable>();
	private string _resourceKey;

	/// <summary>Path of a table file; a name without extension gets ".xml".</summary>
	public static string GetTablePathName(string name, bool localBuild)
	{
		if (!Path.HasExtension(name))
			name += ".xml";
		// The non-local folder is MaldivesResources.decompressionDirPath + "/XML".
		return localBuild ? Path.Combine(localTablePath, name)
			: string.Format("{0}/_maldives_decompression_ver2_/XML/{1}", Application.persistentDataPath, name);
	}

	public bool IsLoaded(IDataTable table)
	{
		return table != null && _loaded.Contains(table);
	}

	/// <summary>Loads every start-up table; throws at the end if one failed to read or build.</summary>
	public IEnumerator Load(string resourceKey)
	{
		_resourceKey = resourceKey;
		List<CustomTableLoader> loaders = new List<CustomTableLoader>();
		foreach (bool dependent in new[] { false, true })
		{
			foreach (IDataTable table in AllTables())
			{
				if (_loaded.Contains(table) || Array.IndexOf(OnDemandTables, table.GetType().Name) >= 0
					|| (Array.IndexOf(DependentTables, table.GetType().Name) >= 0) != dependent)
					continue;
				CustomTableLoader loader = Begin(table, null);
				if (loader != null)
					loaders.Add(loader);
			}
			while (loaders.Exists(l => !l.Done))
				yield return null;
		}

		StringBuilder errors = new StringBuilder();
		foreach (CustomTableLoader loader in loaders)
			End(loader, errors);
		if (errors.Length > 0)
			throw new Exception("table load failed:\n" + errors);
		// The shop's lookup joins the product tables and the shop prices once they are all read.
		string message = null;
		Evdebex.Shop.ShopPurchaseTable.Instance.Build(ref message);
		Evdebex.GameItem.GameItemTable.Instance.Build(ref message);
		LoadStrings();
	}

	/// <summary>The string table: one file a language (StringTable_en_US.xml, root Items, rows ID/Item), the
	/// player's language read (none when its file is absent).</summary>
	private void LoadStrings()
	{
		Evdebex.StringTable.LangId lang = Evdebex.StringTable.MaldivesLocale.userLanguage;
		string path = GetTablePathName("StringTable_" + lang, isLocalBuild);
		SystemStringContainer file = XmlUtil.DecryptDeserialize(typeof(SystemStringContainer), path, isLocalBuild ? null : _resourceKey) as SystemStringContainer;
		if (file == null)
			return;
		Evdebex.StringTable.StringContainer strings = new Evdebex.StringTable.StringContainer();
		strings.Items[lang] = file.Items;
		Evdebex.StringTable.StringTable.Language = lang;
		string message = null;
		Evdebex.StringTable.StringTable.Instance.Build(ref message, strings, false);
	}

	/// <summary>Loads one table in the background; done runs when it is over (also when skipped).</summary>
	public void Load(IDataTable table, OnLoadDone done)
	{
		CustomTableLoader loader = Begin(table, done);
		if (loader == null)
		{
			if (done != null)
				done();
			return;
		}
		StartCoroutine(LoadOne(loader));
	}

	private IEnumerator LoadOne(CustomTableLoader loader)
	{
		while (!loader.Done)
			yield return null;
		StringBuilder errors = new StringBuilder();
		End(loader, errors);
		if (errors.Length > 0)
			Debug.LogError(errors.ToString());
	}

	private CustomTableLoader Begin(IDataTable table, OnLoadDone done)
	{
		string path = GetTablePathName(table.XmlFileName, isLocalBuild);
		if (!File.Exists(path))
		{
			Debug.Log(string.Format("{0} Build Skip: no file {1}", table.XmlFileName, path));
			return null;
		}
		// A table read again (a new start in the same process) drops its old rows first.
		MethodInfo release = table.GetType().GetMethod("Release", Type.EmptyTypes);
		if (release != null)
			release.Invoke(table, null);
		CustomTableLoader loader = new CustomTableLoader(table, path, isLocalBuild ? null : _resourceKey, done);
		loader.LoadAsync();
		return loader;
	}

	private void End(CustomTableLoader loader, StringBuilder errors)
	{
		if (loader.Error == null)
			_loaded.Add(loader.Table);
		else
			errors.AppendFormat("{0}: {1}\n", loader.Table.XmlFileName, loader.Error);
		if (!string.IsNullOrEmpty(loader.Message))
			Debug.Log(loader.Message);
		loader.Dispose();
	}

	/// <summary>One instance of each table class in the loaded assemblies, if its container is for the client.</summary>
	private static IEnumerable<IDataTable> AllTables()
	{
		foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
		{
			Type[] types;
			try { types = assembly.GetTypes(); }
			catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
			foreach (Type type in types)
			{
				if (type.IsAbstract || type.ContainsGenericParameters || !typeof(IDataTable).IsAssignableFrom(type))
					continue;
				PropertyInfo shared = Array.Find(type.GetProperties(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy),
					p => p.Name == "Instance" && typeof(IDataTable).IsAssignableFrom(p.PropertyType));
				IDataTable table = (shared != null ? shared.GetValue(null, null) : null) as IDataTable;
				if (table == null || table.GetType() != type)
					continue;
				XmlOptionAttribute option = (XmlOptionAttribute)Attribute.GetCustomAttribute(table.Container, typeof(XmlOptionAttribute), true);
				if (option == null || (option.UsingAttr & UsingFlags.Client) != 0)
					yield return table;
			}
		}
	}
}
