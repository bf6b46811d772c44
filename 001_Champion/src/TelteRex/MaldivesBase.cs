/*
 * Generic lazy singleton base: Instance creates one T through reflection on first read, Available
 * checks for it without creating one, and Init marks the object loaded.
 */
using UnityEngine;
using System;

using TelteRex.Util;

namespace TelteRex
{
    public abstract class MaldivesBase<T>
    {
        #region Fields                
        protected static T _instance;        
		#endregion Fields

		#region Properties
		public static bool Available { get { return _instance != null; } }
        public static T Instance 
        { 
            get 
            {
                if (_instance == null)
                    _instance = (T)Activator.CreateInstance(typeof(T));
                    
                return _instance;
            } 
        }

        public virtual bool isLoaded { get; protected set; }
        public virtual bool isBusy { get; protected set; }
		#endregion Properties

		public delegate void OnActionResult(MaldivesResult result);

		public virtual void Init(Intent it)
		{
			// Overrides such as CommonResource.Init call base.Init, so isLoaded is set for them as
			// well.
			isLoaded = true;
		}
	}
}
