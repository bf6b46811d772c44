/*
 * Language set as bit flags: each locale owns one bit, so several locales can be OR-ed into a
 * single uint mask.
 */
namespace Evdebex.StringTable
{
    using System;

    [Flags]
    public enum LangId : uint
    {
        None = 0,
        en_US = 1,
        ko_KR = 2,
        ja_JP = 4,
        zh_CN = 8,
        zh_TW = 0x10,
        th_TH = 0x20,
        de_DE = 0x40,
        fr_FR = 0x80,
        it_IT = 0x100,
        pt_PT = 0x200,
        es_ES = 0x400,
        ru_RU = 0x800,
        ar_AR = 0x1000, // Arabic: only FilterExtension names it; outside All
        /// <summary>
        /// 0xfff sets exactly the twelve bits en_US through ru_RU, so All &amp; ko_KR is nonzero.
        /// </summary>
        All = 0xfff,
        Common = 0x2000,
        Dummy = 0x4000,
        English = 0x8000,
        KO = 0x10000,
        KO_EN = 0x20000,
        BitFlag_ALL = 0x40000,
    }
}
