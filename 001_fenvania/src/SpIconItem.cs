/*
 * A plain data holder pairing spid with spIconUrl as public strings.
 */
using System;

namespace fenvania
{
    public class SpIconItem
    {
        public String spid;
        public String spIconUrl;
        /// <summary>
        /// Both fields start as empty strings, not null.
        /// </summary>
        public SpIconItem() {
            spid = "";
            spIconUrl = "";
        }
    }
}
