using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using TelteRex.LitJson;

/// <summary>
/// Every attack's settings (punches by id such as "Jab_L", skill attacks by their param and side), the mega
/// punches by skill id, and the clinch. Read once from the JSON text "Data/AttackAttributeTable" in Resources:
/// {"attacks":[{...}], "megaPunches":[{...}], "clinchAttribute":{...}}, each object naming the serialized fields
/// (public or [SerializeField]) of its class, as the engine's serializer fills them.
/// </summary>
public class AttackAttributeTable
{
    public const string ResourcePath = "Data/AttackAttributeTable";

    private static AttackAttributeTable _instance;

    public AttackAttribute[] attacks = new AttackAttribute[0];
    public MegaPunchAttribute[] megaPunches = new MegaPunchAttribute[0];
    public ClinchAttribute clinchAttribute = new ClinchAttribute();

    private Dictionary<string, AttackAttribute> byId;

    public static AttackAttributeTable instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AttackAttributeTable();
                TextAsset text = Resources.Load<TextAsset>(ResourcePath);
                if (text != null)
                    Fill(_instance, JsonMapper.ToObject(text.text));
            }
            return _instance;
        }
    }

    /// <summary>Replaces the table (data loaded elsewhere, or none when null).</summary>
    public static void Set(AttackAttributeTable table)
    {
        _instance = table;
    }

    public AttackAttribute this[string id]
    {
        get
        {
            if (byId == null)
            {
                byId = new Dictionary<string, AttackAttribute>();
                foreach (AttackAttribute a in attacks)
                    if (a != null && !string.IsNullOrEmpty(a.ID)) byId[a.ID] = a;
            }
            AttackAttribute attack;
            return id != null && byId.TryGetValue(id, out attack) ? attack : null;
        }
    }

    public static AttackAttribute GetAttack(string id)
    {
        return instance[id];
    }

    /// <summary>The attack of a name on a side ("Jab" and Left give "Jab_L"); the bare name when it has no sides.</summary>
    public static AttackAttribute GetAttack(string name, SideType side)
    {
        string hand = GameManager.GetSideName(side);
        return (string.IsNullOrEmpty(hand) ? null : instance[name + "_" + hand]) ?? instance[name];
    }

    public static AttackAttribute GetAttack(CommandID command)
    {
        return instance[command.ToString()];
    }

    /// <summary>The attack of a name whichever side it has.</summary>
    public static AttackAttribute FindAttackAttribute(string name)
    {
        return GetAttack(name) ?? GetAttack(name, SideType.Left) ?? GetAttack(name, SideType.Right);
    }

    public AttackAttribute FindAttackByAnim(string animName)
    {
        if (string.IsNullOrEmpty(animName)) return null;
        foreach (AttackAttribute a in attacks)
            if (a != null && a.animName == animName) return a;
        return null;
    }

    public MegaPunchAttribute GetMegaPunchAttribute(int skillId)
    {
        foreach (MegaPunchAttribute m in megaPunches)
            if (m != null && m.skillId == skillId) return m;
        return null;
    }

    private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>
    /// Sets the object's fields named in a JSON object; serialized strings, arrays and lists left unnamed get
    /// empty values, as the engine's serializer gives them.
    /// </summary>
    private static void Fill(object target, JsonData data)
    {
        if (data != null && data.IsObject)
            foreach (string key in data.Keys)
                for (Type t = target.GetType(); t != null; t = t.BaseType)
                {
                    FieldInfo f = t.GetField(key, Fields);
                    if (f == null) continue;
                    f.SetValue(target, Value(data[key], f.FieldType));
                    break;
                }
        for (Type t = target.GetType(); t != null; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(Fields))
            {
                if (f.GetValue(target) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                if (f.FieldType == typeof(string)) f.SetValue(target, string.Empty);
                else if (f.FieldType.IsArray) f.SetValue(target, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (typeof(IList).IsAssignableFrom(f.FieldType) && f.FieldType.IsGenericType) f.SetValue(target, Activator.CreateInstance(f.FieldType));
            }
    }

    private static object Value(JsonData data, Type type)
    {
        if (data == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
        if (type == typeof(string)) return (string)data;
        if (type == typeof(bool)) return (bool)data;
        if (type.IsEnum) return data.IsString ? Enum.Parse(type, (string)data) : Enum.ToObject(type, (int)data);
        if (type.IsPrimitive) return Convert.ChangeType((double)data, type, System.Globalization.CultureInfo.InvariantCulture);
        if (type == typeof(Vector3)) return new Vector3(Float(data, "x"), Float(data, "y"), Float(data, "z"));
        if (type.IsArray)
        {
            Type et = type.GetElementType();
            Array array = Array.CreateInstance(et, data.IsArray ? data.Count : 0);
            for (int i = 0; i < array.Length; i++) array.SetValue(Value(data[i], et), i);
            return array;
        }
        if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType)
        {
            IList list = (IList)Activator.CreateInstance(type);
            for (int i = 0; data.IsArray && i < data.Count; i++) list.Add(Value(data[i], type.GetGenericArguments()[0]));
            return list;
        }
        object o = Activator.CreateInstance(type, true);
        Fill(o, data);
        return o;
    }

    private static float Float(JsonData data, string key)
    {
        return data.ContainsKey(key) ? (float)(double)data[key] : 0f;
    }
}
