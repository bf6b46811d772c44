/*
 * Marker base for parsed replies; the internal constructor limits subclasses to this assembly.
 */
using NorveVan.Model; using System;
using TelteRex.LitJson;

namespace NorveVan
{
    public abstract class NorveVanResult
    {
        internal NorveVanResult()
        {
        }
    }
}
