// Dictionaryのキーにcustomがくるときによくわからんエラー吐くので修正したやつ

using UnityEngine;

using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Security.Permissions;

/// <summary>
/// Dictionary that implements IXmlSerializable with empty ReadXml and WriteXml, so the XML
/// serializer writes no entries for it and reads none back.
/// </summary>
public class XDictionary<T, V> : Dictionary<T, V>, IXmlSerializable{
    
    #region Implementation of IXmlSerializable

    System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema(){
        // Returning null is the usual IXmlSerializable answer when no schema is provided.
        return null;
    }

    void IXmlSerializable.ReadXml(System.Xml.XmlReader reader){}

    void IXmlSerializable.WriteXml(System.Xml.XmlWriter writer){}

    #endregion

}

/// <summary>
/// Marker attribute with no members. It can be placed on any target, more than once.
/// </summary>
[AttributeUsage (AttributeTargets.All, AllowMultiple=true)]
public class XmlKeyAttribute : Attribute{}

/// <summary>
/// Marker attribute with no members, limited to fields and allowed more than once.
/// </summary>
[AttributeUsage (AttributeTargets.Field, AllowMultiple=true)]
public class XmlListAttribute : Attribute{}
