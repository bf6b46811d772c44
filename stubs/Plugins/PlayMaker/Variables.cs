// Stand-in for PlayMaker's FSM variables (namespace HutongGames.PlayMaker): NamedVariable and the typed FsmBool,
// FsmInt, FsmFloat, FsmString, FsmGameObject, FsmObject, and FsmVariables, the named set an FSM holds.
// No editor data exists here, so FsmVariables makes a variable the first time its name is asked for.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class NamedVariable
    {
        public string Name = "";
        public bool UseVariable;

        // "None" in the editor: a variable slot left empty.
        public bool IsNone { get { return UseVariable && string.IsNullOrEmpty(Name); } }

        public abstract object RawValue { get; set; }

        public override string ToString() { return RawValue == null ? "" : RawValue.ToString(); }
    }

    public class FsmBool : NamedVariable
    {
        public bool Value;
        public override object RawValue { get { return Value; } set { Value = Convert.ToBoolean(value); } }
        public static implicit operator FsmBool(bool value) { return new FsmBool { Value = value }; }
    }

    public class FsmInt : NamedVariable
    {
        public int Value;
        public override object RawValue { get { return Value; } set { Value = Convert.ToInt32(value); } }
        public static implicit operator FsmInt(int value) { return new FsmInt { Value = value }; }
    }

    public class FsmFloat : NamedVariable
    {
        public float Value;
        public override object RawValue { get { return Value; } set { Value = Convert.ToSingle(value); } }
        public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
    }

    public class FsmString : NamedVariable
    {
        public string Value = "";
        public override object RawValue { get { return Value; } set { Value = value == null ? null : value.ToString(); } }
        public static implicit operator FsmString(string value) { return new FsmString { Value = value }; }
    }

    public class FsmGameObject : NamedVariable
    {
        public GameObject Value;
        public override object RawValue { get { return Value; } set { Value = value as GameObject; } }
        public static implicit operator FsmGameObject(GameObject value) { return new FsmGameObject { Value = value }; }
    }

    public class FsmObject : NamedVariable
    {
        public UnityEngine.Object Value;
        public override object RawValue { get { return Value; } set { Value = value as UnityEngine.Object; } }
    }

    public class FsmVariables
    {
        private readonly Dictionary<string, NamedVariable> vars = new Dictionary<string, NamedVariable>();

        public NamedVariable GetVariable(string name)
        {
            NamedVariable v;
            return vars.TryGetValue(name, out v) ? v : null;
        }

        private T Get<T>(string name) where T : NamedVariable, new()
        {
            T v = GetVariable(name) as T;
            if (v == null)
            {
                v = new T { Name = name };
                NamedVariable old = GetVariable(name);
                if (old != null && old.RawValue != null)
                {
                    try { v.RawValue = old.RawValue; } catch (Exception) { }
                }
                vars[name] = v;
            }
            return v;
        }

        /// <summary>
        /// PlayMaker's Get methods return a new, unstored variable for an unknown name, and its
        /// Find methods return null; in this stub both kinds create the variable and keep it in the
        /// set, so later lookups of that name share it.
        /// </summary>
        public FsmBool GetFsmBool(string name) { return Get<FsmBool>(name); }
        public FsmInt GetFsmInt(string name) { return Get<FsmInt>(name); }
        public FsmFloat GetFsmFloat(string name) { return Get<FsmFloat>(name); }
        public FsmString GetFsmString(string name) { return Get<FsmString>(name); }
        public FsmGameObject GetFsmGameObject(string name) { return Get<FsmGameObject>(name); }
        public FsmBool FindFsmBool(string name) { return Get<FsmBool>(name); }
        public FsmString FindFsmString(string name) { return Get<FsmString>(name); }
        public FsmGameObject FindFsmGameObject(string name) { return Get<FsmGameObject>(name); }

        // Sets a variable from a plain value, making one of the value's type when the name is new.
        internal void Set(string name, object value)
        {
            NamedVariable v = GetVariable(name);
            if (v == null)
            {
                if (value is bool) v = new FsmBool();
                else if (value is int) v = new FsmInt();
                else if (value is float || value is double) v = new FsmFloat();
                else if (value is GameObject) v = new FsmGameObject();
                else if (value is UnityEngine.Object) v = new FsmObject();
                else v = new FsmString();
                v.Name = name;
                vars[name] = v;
            }
            v.RawValue = value;
        }
    }
}
