/*
 * Serializable inspector holder that pairs a kind string with a parent Transform and a GameObject.
 */
using Assets.Scripts.Maldives_PH2;
using Evdebex.Gym;
using Evdebex.StringTable;
using Evdebex.Stat;
using Evdebex.Xml;
using System;
using UnityEngine;

[Serializable]
public class GoodsKind
{
    public string kind;
    public Transform parent;
    public GameObject objKind;
}
