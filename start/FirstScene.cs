// The first scene, built as the engine would load it (the engine's scene files are not shipped): the root objects
// described in Resources/FirstScene/*.prefab, the game modes that the scene holds on its GameModeManager (and the FSMs
// the scene's fight modes and boxers hold, Fsms), Config
// pointed at the server stand-in on 127.0.0.1, and the tables read from the repo as a local build does.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Champion.Start
{
    public static class FirstScene
    {
        /// <summary>Root objects of the scene, in the order the scene creates them.</summary>
        static readonly string[] Roots = { "SingletonManager", "Config", "UI Root", "GameModeManager", "Player", "Enemy", "GameManager" };

        /// <summary>The folder that holds Champion.sln, found from where the start was built, its folder or the current one.</summary>
        public static string RepoRoot
        {
            get
            {
                string built = typeof(FirstScene).Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyMetadataAttribute), false)
                    .Cast<System.Reflection.AssemblyMetadataAttribute>().Where(a => a.Key == "RepoRoot").Select(a => a.Value).FirstOrDefault();
                foreach (string start in new[] { built ?? "", AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                    for (var dir = start.Length > 0 ? new DirectoryInfo(start) : null; dir != null; dir = dir.Parent)
                        if (File.Exists(Path.Combine(dir.FullName, "Champion.sln")))
                            return dir.FullName;
                throw new DirectoryNotFoundException("Champion.sln not found above " + AppContext.BaseDirectory);
            }
        }

        /// <summary>Sets the engine up and builds the scene; the server stand-in's port comes from GAMESERVER_PORT.</summary>
        public static void Build()
        {
            string repo = RepoRoot;
            if (EngineLoop.resourceRoots.Count == 0)
            {
                EngineLoop.resourceRoots.Add(Path.Combine(repo, "start", "Resources"));
                EngineLoop.resourceRoots.Add(Path.Combine(repo, "001_Champion", "Resources"));
                EngineLoop.buildScenes.Add("main");
                EngineLoop.sceneBuilder = name => { if (name == "main") Objects(); };
            }
            ContainerLoader.isLocalBuild = true;
            ContainerLoader.localTablePath = Path.Combine(repo, "001_Champion", "Resources", "XML");
            Objects();
        }

        static void Objects()
        {
            foreach (string name in Roots)
            {
                var prefab = Resources.Load<GameObject>("FirstScene/" + name);
                var go = (GameObject)UnityEngine.Object.Instantiate(prefab);
                go.name = name;
                if (name == "GameModeManager")
                    AddModes(go.GetComponent<GameModeManager>());
                if (name == "Player" || name == "Enemy")
                    Fsms.Boxer(go);
            }
            string port = Environment.GetEnvironmentVariable("GAMESERVER_PORT");
            if (!string.IsNullOrEmpty(port))
                typeof(TelteRex.Config).GetField("_accountServerPort", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .SetValue(UnityEngine.Object.FindObjectOfType<TelteRex.Config>(), int.Parse(port));
        }

        /// <summary>Every mode of the program, each on its own object under the scene's GameModeManager, as the
        /// manager makes the modes it creates on demand.</summary>
        static void AddModes(GameModeManager manager)
        {
            manager._gameModes = typeof(GameMode).Assembly.GetTypes()
                .Where(t => typeof(GameMode).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .Select(t =>
                {
                    var go = new GameObject(t.Name);
                    go.transform.SetParent(manager.transform, false);
                    var mode = (GameMode)go.AddComponent(t);
                    if (mode is FightMode)
                        Fsms.FightMode((FightMode)mode);
                    return mode;
                }).ToArray();
        }
    }
}
