/*
 * Usage flags combined with OR; All = 15 sets Client, Server, DB and Optional together.
 */
namespace Evdebex.Xml
{
    using System;

    [Flags]
    public enum UsingFlags
    {
        Invalid = 0,
        Client = 1,
        Server = 2,
        DB = 4,
        Optional = 8,
        All = 15
    }
}
