namespace fenvania
{
    /// <summary>
    /// Localised texts. The program ships English only: every IDS_ text is the English default in
    /// CommonString, and the licence page shows its built-in agreement.
    /// </summary>
    public static class MulStr
    {
        /// <summary>
        /// The localised text of an IDS_ id; "" means the English default.
        /// </summary>
        public static string GetStr(string id)
        {
            return "";
        }

        /// <summary>
        /// The path of the localised licence agreement file; "" means the built-in text.
        /// </summary>
        public static string GetLicenseAgreementPath()
        {
            return "";
        }
    }
}
