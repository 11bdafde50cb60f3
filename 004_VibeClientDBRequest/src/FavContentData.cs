/*
 * Carries the fields of one favorite content entry as strings, plus three TypeUri links and an
 * ArrayList of AttrItem attributes. Plain fields are read and written through properties. The
 * links and attributes go through get, set and Add methods that change objects the instance owns.
 * The default constructor makes every string empty and creates the link objects and the list, so
 * no getter returns null on a new instance. The copy constructor duplicates the link objects and
 * the list, so two instances can afterwards be changed apart.
 */
using System;
using System.Collections;

namespace VibeClientDBRequest
{
    public class FavContentData
    {
        private String favoriteid;
        private String name;
        private String spid;
        private String spcontentid;
        private String playertype;
        private String coverpicuri;
        /// <summary>
        /// The three TypeUri objects are created once in each constructor and never replaced; the
        /// set...Uri methods overwrite their two fields in place.
        /// </summary>
        private TypeUri previewuri;
        private TypeUri premiumuri;
        private TypeUri downloaduri;
        private String isfree;
        private String paid;
        private String tag1;
        private String tag2;
        /// <summary>
        /// Holds AttrItem objects in insertion order; AddAttribute appends without checking for a
        /// repeated index or name.
        /// </summary>
        private ArrayList attrlist;
        private String OsSet;
        private String maincategoryname;
        private String maincategoryid;
        private String subcategoryname;
        private String subcategoryid;

        /**
		 * default constructor
		 */
        public FavContentData()
        {
            favoriteid="";
            name="";
            spid="";
            spcontentid="";
            playertype="";
            coverpicuri="";
            previewuri = new TypeUri();
            premiumuri = new TypeUri();
            downloaduri = new TypeUri();
            isfree="";
            paid="";
            tag1="";
            tag2="";
            attrlist = new ArrayList();

            OsSet="";
            maincategoryid="";
            maincategoryname="";
            subcategoryid="";
            subcategoryname="";
        }

        /**
		 * copy constructor
		 */
        public FavContentData(FavContentData data)
        {
            // Sharing the strings is harmless because strings cannot change. The three link
            // objects and the attribute list are duplicated, so setPreviewUri or AddAttribute
            // on one instance does not show up in the other. A null argument throws here.
            favoriteid=data.favoriteid;
            name=data.name;
            spid=data.spid;
            spcontentid=data.spcontentid;
            playertype=data.playertype;
            coverpicuri=data.coverpicuri;
            this.previewuri = new TypeUri();
            this.previewuri.MIMEType=data.previewuri.MIMEType;
            this.previewuri.URL=data.previewuri.URL;
            this.premiumuri = new TypeUri();
            this.premiumuri.MIMEType=data.premiumuri.MIMEType;
            this.premiumuri.URL=data.premiumuri.URL;
            this.downloaduri = new TypeUri();
            this.downloaduri.MIMEType=data.downloaduri.MIMEType;
            this.downloaduri.URL=data.downloaduri.URL;
            isfree=data.isfree;
            paid=data.paid;
            tag1=data.tag1;
            tag2=data.tag2;
            // new ArrayList(ICollection) copies references, so both lists hold the same AttrItem
            // objects; setting AttrValue on an item fetched from either list is seen by both.
            this.attrlist=new ArrayList(data.attrlist);

            this.OsSet=data.OsSet;
            this.maincategoryid=data.maincategoryid;
            this.maincategoryname=data.maincategoryname;
            this.subcategoryid=data.subcategoryid;
            this.subcategoryname=data.subcategoryname;
        }

        public String FavoriteID
        {
            set
            {
                favoriteid = value;
            }

            get
            {
                return favoriteid;
            }
        }

        public String Name
        {
            set
            {
                name = value;
            }

            get
            {
                return name;
            }
        }

        public String SPID
        {
            set
            {
                spid = value;
            }

            get
            {
                return spid;
            }
        }

        public String SPContentID
        {
            set
            {
                spcontentid = value;
            }

            get
            {
                return spcontentid;
            }
        }

        public String PlayerType
        {
            set
            {
                playertype = value;
            }

            get
            {
                return playertype;
            }
        }

        public String CoverPicURI
        {
            set
            {
                coverpicuri = value;
            }

            get
            {
                return coverpicuri;
            }
        }

        /// <summary>
        /// Returns the owned object itself, not a copy, so assigning its MIMEType or URL changes
        /// this instance just as setPreviewUri does.
        /// </summary>
        public TypeUri getPreviewUri()
        {
            return previewuri;
        }

        /// <summary>
        /// Overwrites both fields of the existing object; any reference a caller got earlier from
        /// getPreviewUri sees the new values.
        /// </summary>
        public void setPreviewUri(String mimetype,String url)
        {
            previewuri.MIMEType=mimetype;
            previewuri.URL=url;
        }

        /// <summary>
        /// Like getPreviewUri, this hands out the live premium link object.
        /// </summary>
        public TypeUri getPremiumUri()
        {
            return premiumuri;
        }

        public void setPremiumUri(String mimetype,String url)
        {
            premiumuri.MIMEType=mimetype;
            premiumuri.URL=url;
        }

        public TypeUri getDownloadUri()
        {
            return downloaduri;
        }

        /// <summary>
        /// Changes the download link in place, the same way the other two link setters do.
        /// </summary>
        public void setDownloadUri(String mimetype,String url)
        {
            downloaduri.MIMEType=mimetype;
            downloaduri.URL=url;
        }

        /// <summary>
        /// IsFree and Paid are kept as strings and never parsed here, so any text, including null,
        /// is stored as given.
        /// </summary>
        public String IsFree
        {
            set
            {
                isfree = value;
            }

            get
            {
                return isfree;
            }
        }

        public String Paid
        {
            set
            {
                paid = value;
            }

            get
            {
                return paid;
            }
        }

        public String Tag1
        {
            set
            {
                tag1 = value;
            }

            get
            {
                return tag1;
            }
        }

        public String Tag2
        {
            set
            {
                tag2 = value;
            }

            get
            {
                return tag2;
            }
        }

        /// <summary>
        /// Returns the live list, so items a caller adds or removes become part of this entry;
        /// elements are AttrItem when they come from AddAttribute.
        /// </summary>
        public ArrayList getAttributes()
        {
            return attrlist;
        }

        /// <summary>
        /// For example, AddAttribute("1", "size", "3MB") appends one AttrItem holding those three
        /// strings; calling it again with the same values adds a second, equal item rather than
        /// replacing the first.
        /// </summary>
        public void AddAttribute(String index,String attrname,String attrvalue)
        {
            AttrItem ai = new AttrItem();
            ai.Index=index;
            ai.AttrName=attrname;
            ai.AttrValue=attrvalue;

            attrlist.Add(ai);
        }

        /// <summary>
        /// Unlike the other properties, here the property name is the lower-case one and its
        /// backing field is OsSet.
        /// </summary>
        public String osset
        {
            set
            {
                OsSet = value;
            }

            get
            {
                return OsSet;
            }
        }

        /// <summary>
        /// Category names and IDs are separate strings; nothing here keeps a name matched to its
        /// ID.
        /// </summary>
        public String MainCategoryName
        {
            set
            {
                maincategoryname = value;
            }

            get
            {
                return maincategoryname;
            }
        }

        public String MainCategoryID
        {
            set
            {
                maincategoryid = value;
            }

            get
            {
                return maincategoryid;
            }
        }

        public String SubcategoryName
        {
            set
            {
                subcategoryname = value;
            }

            get
            {
                return subcategoryname;
            }
        }

        public String SubcategoryID
        {
            set
            {
                subcategoryid = value;
            }

            get
            {
                return subcategoryid;
            }
        }
    }
}
