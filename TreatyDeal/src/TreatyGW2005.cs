namespace TreatyDeal
{
    /// <summary>
    /// 2005年国网规约
    /// </summary>
    public class TreatyGW2005:TreatyGWFK
    {
 

    }
}
