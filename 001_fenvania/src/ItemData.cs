using System;

namespace fenvania
{
    /// <summary>
    /// 此類別基本上為xml mapping 到program的格式
    /// </summary>
    public class ItemData
    {
        
        /// <summary>
        /// Every field starts as an empty string, so an unset field is never null.
        /// </summary>
        public String Name = "";
        public String CoverPicURI1 = "";
        public String PremiumURI = "";
    }
}
