using System;
using System.Reflection;

namespace TelteRex.LitJson
{
    /// <summary>
    /// Names a public field or property on the wire (Name) and, with NullValueIgnore, leaves it out of
    /// the written JSON while it is null. Members without it go by their own name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonAttrib : Attribute
    {
        public string Name { get; set; }

        public bool NullValueIgnore { get; set; }

        /// <summary>Builds the mapper's member tables up front for every loaded type of the program that uses the attribute.</summary>
        public static void Init()
        {
            Assembly own = typeof(JsonAttrib).Assembly;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm != own && !Array.Exists(asm.GetReferencedAssemblies(), n => n.Name == own.GetName().Name))
                    continue;
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                {
                    if (t == null || t.IsGenericTypeDefinition)
                        continue;
                    foreach (MemberInfo m in t.GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    {
                        if (m.IsDefined(typeof(JsonAttrib), false))
                        {
                            JsonMapper.MembersOf(t);
                            break;
                        }
                    }
                }
            }
        }
    }
}
