/*
 * Holds scene, background and camera-mode definitions from one XML table and looks them up by
 * name. Load deserializes the table and builds three dictionaries keyed by name. Each getter
 * returns null for a null, empty or unknown name. BackgroundData stores its comma-separated intro
 * list as an array, which the serializer fills through the write-only intro property, and
 * GetRandomIntro picks one entry from it.
 */
using Evdebex.Xml;
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
using Evdebex;

namespace Champion.SceneManagement
{
    public class BackgroundData
    {
        [XmlAttribute("Name")]
        public string name;

        [XmlAttribute("BGM")]
        public string bgm;

        [XmlAttribute("BGM2")]
        public string ambienceSound;

        [XmlAttribute("Flash")]
        public bool useFlash;

        private static readonly char Seperator = ',';
        private string[] introList;

        [XmlAttribute("Intro")]
        public string intro
        {
            get
            {
                throw new System.AccessViolationException("Use GetRandomIntro");
            }
            set
            {
                // When XmlUtil.IsValidValue rejects the value, introList stays null and
                // GetRandomIntro returns null.
                if (XmlUtil.IsValidValue(value))
                {
                    // Split does not trim and keeps empty entries. For example, "a,,b" gives three
                    // intros including an empty one, and "a, b" gives "a" and " b".
                    introList = value.Split(Seperator);
                }
            }
        }

        public string GetRandomIntro()
        {
            if (introList == null) return null;

            int index = 0;
            // The int overload of Random.Range excludes its upper bound, so with three intros the
            // index is 0, 1 or 2. A single intro skips the random call.
            if (introList.Length > 1)
            {
                index = UnityEngine.Random.Range(0, introList.Length);
            }

            return introList[index];
        }
    }

	public class GameSceneData
	{
		[XmlAttribute("Name")]
		public string name;

		[XmlAttribute("GameMode")]
		public string gameMode;
		
		[XmlAttribute("BackgroundName")]
		public string backgroundName;

		[XmlAttribute("BGM")]
		public string bgm;

        [XmlAttribute("AmbienceSound")]
        public string ambienceSound;

		[XmlAttribute("PanelName")]
		public string panelName;

		[XmlAttribute("TitleStringId")]
		public string titleStringId;

		[XmlAttribute("MenuStyle")]
		public string menuStyle;

		[XmlAttribute("CanBack")]
		public bool canBack;

		[XmlAttribute("ResetBackup")]
		public bool resetBackup;

		[XmlAttribute("Toast")]
		public bool showToast;

		[XmlAttribute("Notification")]
		public bool showNotification;

		[XmlAttribute("UseFade")]
		public bool useFade;
		
		[XmlAttribute("ChatButton")]
		public bool chatButton;

		[XmlAttribute("CameraMode")]
		public string cameraMode;

		/// <summary>
		/// Copies every field of GameSceneData from copy, which must not be null.
		/// </summary>
		public void Set(GameSceneData copy)
		{
			name = copy.name;
			gameMode = copy.gameMode;
			backgroundName = copy.backgroundName;
			bgm = copy.bgm;
            ambienceSound = copy.ambienceSound;
			panelName = copy.panelName;
			titleStringId = copy.titleStringId;
			menuStyle = copy.menuStyle;
			canBack = copy.canBack;
			resetBackup = copy.resetBackup;
			showToast = copy.showToast;
			showNotification = copy.showNotification;
			useFade = copy.useFade;
			chatButton = copy.chatButton;
			cameraMode = copy.cameraMode;
		}
	}

	[XmlRoot("GameSceneTable")]
    public class GameSceneTable
        : XmlContainer<GameSceneTable>
	{
        [XmlIgnore]
        public static readonly string XmlFileName = "GameSceneTable";

		[XmlArray("GameScenes")]
		[XmlArrayItem("Data", typeof(GameSceneData))]
		public List<GameSceneData> scenes;

        [XmlArray("Backgrounds")]
        [XmlArrayItem("Data", typeof(BackgroundData))]
        public List<BackgroundData> backgrounds;

		[XmlArray("CameraModes")]
		[XmlArrayItem("Data", typeof(CameraMode))]
		public List<CameraMode> cameraModes;

		private Dictionary<string, GameSceneData> sceneTable;
        private Dictionary<string, BackgroundData> backgroundTable;
		private Dictionary<string, CameraMode> cameraModeTable;

		public static GameSceneTable Load()
		{
            GameSceneTable table = XmlContainer<GameSceneTable>.Load(XmlFileName, !Application.isPlaying || ContainerLoader.isLocalBuild);
            // ToDictionary throws on a null list, a null name or a duplicate name, and the catch
            // swallows it. Dictionaries built before the failure stay set and later ones stay
            // null. For example, a duplicate background name leaves the scene and camera tables
            // built but the background table null.
            try
            {
                table.sceneTable = table.scenes.ToDictionary(p => p.name, p => p);
				table.cameraModeTable = table.cameraModes.ToDictionary(p => p.name, p => p);
                table.backgroundTable = table.backgrounds.ToDictionary(p => p.name, p => p);
            }
            catch (Exception) { }

			return table;
		}

		public GameSceneData GetScene(string sceneName)
		{
			GameSceneData scene = null;
			if (!string.IsNullOrEmpty(sceneName))
			{
				// Relies on Load having built sceneTable; GetBackground and GetCameraMode rely on
				// their tables the same way.
				sceneTable.TryGetValue(sceneName, out scene);
			}

			return scene;
		}

        public BackgroundData GetBackground(string name)
        {
            BackgroundData data = null;
            if (!string.IsNullOrEmpty(name))
            {
                backgroundTable.TryGetValue(name, out data);
            }

            return data;
        }

		public CameraMode GetCameraMode(string name)
		{
			CameraMode mode = null;
			if (!string.IsNullOrEmpty(name))
			{
				cameraModeTable.TryGetValue(name, out mode);
			}
			
			return mode;			
		}
	}
}
