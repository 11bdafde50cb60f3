/*
 * Value type pairing a promotion id string with an ad URL string.
 */
namespace fenvania
{
    public struct PromotionInfo
    {
        public string strPromotionId;
        public string strAdUrl;
    }
}
