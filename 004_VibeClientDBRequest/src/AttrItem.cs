/*
 * Holds one attribute as three plain strings: an index, a name and a value.
 * FavContentData.AddAttribute builds these items and appends them to its attribute list.
 */
using System;

namespace VibeClientDBRequest
{
    public class AttrItem
    {
        private String index;
        private String attrname;
        private String attrvalue;

        /// <summary>
        /// Every field starts as an empty string, so a new item never returns null, though the
        /// setters accept null.
        /// </summary>
        public AttrItem()
        {
            index="";
            attrname="";
            attrvalue="";
        }

        public String Index
        {
            set
            {
                index = value;
            }

            get
            {
                return index;
            }
        }

        public String AttrName
        {
            set
            {
                attrname = value;
            }

            get
            {
                return attrname;
            }
        }

        public String AttrValue
        {
            set
            {
                attrvalue = value;
            }

            get
            {
                return attrvalue;
            }
        }
    }
}
