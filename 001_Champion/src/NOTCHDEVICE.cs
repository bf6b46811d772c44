/*
 * Internal enum whose single member is implicitly zero, the default value.
 */
using UnityEngine;

enum NOTCHDEVICE
{
    iPhone11
}
