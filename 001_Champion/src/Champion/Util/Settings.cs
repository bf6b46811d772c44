/*
 * Gives each concrete Settings subclass one shared ScriptableObject. The first read of Instance
 * loads an asset named after the type from Resources, or creates an in-memory one if no such asset
 * exists, and then calls Init on it once.
 */
using UnityEngine;

namespace Champion.Util
{
	public abstract class Settings : ScriptableObject
	{
		protected Settings(){}

		protected virtual void Init(){}
	}

    public abstract class Settings<T> : Settings where T : Settings<T>
    {
		private static T instance;

        protected Settings()
        {
        }

		public static T Instance
		{
			get
			{
				if(Settings<T>.instance == null)
				{
					Settings<T>.instance = GetOrCreateInstance();
					Settings<T>.instance.Init();
				}
				return Settings<T>.instance;
			}
		}

        public static string ResourcesName
        {
            get
            {
                return typeof(T).Name;
            }
        }
       
        public static string ResourcesPath
        {
            get
            {
                return "assets/resources";
            }
        }

	    private static T GetOrCreateInstance()
		{
            T Setting = Resources.Load<T>(ResourcesName);
            // A missing asset does not cause a failure: CreateInstance returns a default object
            // that is not saved as an asset.
            if (Setting == null)
                Setting = CreateInstance<T>();

			return Setting;			
		}

        void OnDestroy()
        {
            // Clearing the cached field makes the next Instance read load or create the object
            // again and run Init again.
            Settings<T>.instance = null;
        }
	}
}
