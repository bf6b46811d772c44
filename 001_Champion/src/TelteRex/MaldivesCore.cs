/*
 * Sets up the core service. Init scans the assembly once for MonoBehaviour methods tagged with
 * MaldivesServiceAttribute, registers LitJson importers for OS enums, DateTime and TimeSpan,
 * registers notifications, then runs the base Init. The scan builds a map from service kind to
 * behaviour type to method. CallAttributedMethod joins that map with the live behaviours in the
 * scene and invokes the tagged method on each one. CallRefreshAttribute is the public entry point
 * that triggers the OnRefresh set.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using TelteRex.LitJson;
using UnityEngine;
using Evdebex.Xml;
using Evdebex.Npc;
using Evdebex.Event;
using TelteRex.Util;
using JaltaVan;

namespace TelteRex
{
    public class MaldivesCore : MaldivesBase<MaldivesCore>
	{
		private static long InvalidMemberIdx = -1;
		
        /// <summary>
        /// MaldivesMethodAttribute 를 가진 모든 메서드를 게임에 로딩하는 시점에 한번만 등록한다.
        /// </summary>
        private Dictionary<eMaldivesService, Dictionary<Type, MethodInfo>> _maldivesAttributes;

        public static bool Available { get { return (_instance != null); } }

        public bool isLogin { get { return GameService.isLogin; } }

        public void Init() { Init(null); }

        public override void Init(Intent it)
        {
            LoadAttributes();

            JsonAttrib.Init();

            JsonMapper.RegisterImporter<string, Consts.OS>((value) => (EnumUtil<Consts.OS>.Instance.Parse(value)));
            // A numeric JSON value is read as DateTime ticks.
            JsonMapper.RegisterImporter<long, DateTime>((value) => (new DateTime(value)));
            // String values go through DateTime.Parse and TimeSpan.Parse, which throw on text they
            // cannot read.
            JsonMapper.RegisterImporter<string, DateTime>((value) => (DateTime.Parse(value)));
            JsonMapper.RegisterImporter<string, TimeSpan>((value) => (TimeSpan.Parse(value)));
            
            MaldivesNotification.Instance.Registeration();

            base.Init(it);
        }
        
        public void Reset()
        {

        }

        private void LoadAttributes()
        {
            Type[] excludeTypes = new Type[]
            {
                typeof(UIRect),
                typeof(USEventBase)
            };

            Type AttributeType = typeof(MaldivesServiceAttribute);
            _maldivesAttributes = new Dictionary<eMaldivesService, Dictionary<Type, MethodInfo>>();
            // Only types whose direct base is UIRect or USEventBase are dropped; a type that
            // derives from them further down the chain still passes.
            List<Type> allMonobehaviour =
                    Assembly.GetExecutingAssembly().GetTypes().
                    Where(o => typeof(MonoBehaviour).IsAssignableFrom(o) && (o.BaseType != excludeTypes[0]) && (o.BaseType != excludeTypes[1])).
                    ToList();
            
            Dictionary<Type, MethodInfo> onReset = new Dictionary<Type, MethodInfo>();
            Dictionary<Type, MethodInfo> onRefresh = new Dictionary<Type, MethodInfo>();

            for (int j = 0; j < allMonobehaviour.Count; j++)
            {
				// Only public instance methods declared on the type itself are checked, and
				// inherited attributes are not considered.
				List<MethodInfo> methods = allMonobehaviour[j].GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public).Where(o => o.IsDefined(AttributeType, false)).ToList();
                
                for (int i = 0; i < methods.Count; i++)
                {
                    foreach (MaldivesServiceAttribute attrib in methods[i].GetCustomAttributes(AttributeType, false))
                    {
                        // Each type keeps only the first tagged method found for each service
                        // kind; later matches and any other service values are ignored.
                        if (attrib.ServiceAttrib == eMaldivesService.OnRefresh && !onRefresh.ContainsKey(allMonobehaviour[j]))
                        {
                            onRefresh.Add(allMonobehaviour[j], methods[i]);
                        }
                        else if (attrib.ServiceAttrib == eMaldivesService.ResetComplete && !onReset.ContainsKey(allMonobehaviour[j]))
                        {
                            onReset.Add(allMonobehaviour[j], methods[i]);
                        }
                    }
                }
            }

            // Both entries are always added, even when empty, so CallAttributedMethod can look up
            // these two keys.
            _maldivesAttributes.Add(eMaldivesService.OnRefresh, onRefresh);
            _maldivesAttributes.Add(eMaldivesService.ResetComplete, onReset);
        }

        private void CallAttributedMethod(eMaldivesService serviceState)
        {
            if (_maldivesAttributes == null || _maldivesAttributes.Count == 0)
            {
                return;
            }

            // Only OnRefresh and ResetComplete are keys here; any other value makes the indexer
            // throw.
            Dictionary<Type, MethodInfo> methodList = _maldivesAttributes[serviceState];

            // The join matches on the exact runtime type, so a subclass of a registered type is
            // not called unless it was registered itself; FindObjectsOfType returns only active
            // objects.
            List<Pair<MonoBehaviour, MethodInfo>> allMonobehaviour =
                    Enumerable.Join(UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(),
                        methodList,
                        obj => obj.GetType(),
                        type => type.Key,
                        (obj, type) => new Pair<MonoBehaviour, MethodInfo>(obj, type.Value)).ToList();


            for (int i = 0; i < allMonobehaviour.Count; i++)
            {
                Pair<MonoBehaviour, MethodInfo> cachedType = allMonobehaviour[i];
                // MonoBehaviour.Invoke with zero delay schedules the method by name instead of
                // calling the MethodInfo directly, so it runs in Unity's invoke pass rather than
                // inside this loop.
                cachedType.Instance.Invoke(cachedType.Method.Name, 0);
            }
        }

        public void CallRefreshAttribute()
        {
            CallAttributedMethod(eMaldivesService.OnRefresh);
        }
    }
}
