/*
 * Pairs a MIME type string with a URL string. FavContentData keeps three of these for its preview,
 * premium and download links and fills them through its setter methods.
 */
using System;

namespace VibeClientDBRequest
{
    public class TypeUri
    {
        private String mimetype;
        private String url;

        public TypeUri()
        {
            mimetype="";
            url="";
        }

        public String MIMEType
        {
            set
            {
                mimetype = value;
            }

            get
            {
                return mimetype;
            }
        }

        public String URL
        {
            set
            {
                url = value;
            }

            get
            {
                return url;
            }
        }
    }
}
