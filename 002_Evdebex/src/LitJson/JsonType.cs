namespace TelteRex.LitJson
{
    /// <summary>The kind of value a JsonData node holds; None until something is put in it.</summary>
    public enum JsonType
    {
        None,
        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean
    }
}
