/*
 * Defines three answer enums: CO2Veilig has two values and the other two have three.
 */
namespace TORDAFEN
{

    #region Enums
    public enum CO2Veilig
    {
        Ja,
        Nee
    }
    public enum JaNeeNvt
    {
        Ja,
        Nee,
        nvt
    }
    public enum LuchtAanAfvoerAanwezig
    {
        Ja,
        Nee,
        nvt
    }
    #endregion 


}
