namespace NorveVan
{
    /*
     * 새로운 언어가 추가될 때에는 반드시 맨 마지막에 추가 해줘야 한다
     * StringUtil.cs 참조
     */
    public enum NewLang
    {
        Common = 1,
        ko = 2,
        en = 3,
        vi = 4,
        id = 5,
        zh_cn = 6,
        zh_tw = 7,
        ja = 8,
        fr = 9,
        de = 10,
        it = 11,
        pt = 12,
        tr = 13,
        es = 14,
        th = 15
    }
}
