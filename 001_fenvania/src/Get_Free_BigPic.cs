/*
 * Asks the server's /rss/getcontent/ endpoint for one content item by id, locale and region, and
 * pulls an image link out of the XML reply, returning the text NULL when none can be obtained.
 */
using System;
using System.Text;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using System.Xml;

namespace fenvania
{
    /// <summary>
    /// Fetches the detail picture link for one free item. It uses the static URL and token of
    /// FreeContentList_Dradefen, so those must be set first.
    /// </summary>
    class Get_Free_BigPic
    {
        /// <summary>
        /// Content id, locale and region sent in the request, fixed at construction.
        /// </summary>
        string thiscontentid;
        string thislocal;
        string thisregion;
        public Get_Free_BigPic(string contentid, string local, string region)
        {
            thiscontentid = contentid; thislocal = local; thisregion = region;
        }
        //自由内容页展示图片链接
        public string get_FreeItemDetailPic()
        {
            XmlTextReader oxmlreader = null;
            HttpWebResponse httpwebresponse = null;
            // The string "NULL", not a null reference, is what comes back when the request fails
            // or the reply has no imglink.
            string strimglink = "NULL";
            try
            {
                HttpWebRequest httpwebrequest;
                httpwebrequest = (HttpWebRequest)WebRequest.Create(FreeContentList_Dradefen.m_gsrsurl + "/rss/getcontent/");
                string strrequest = "<getcontent><content>" + thiscontentid + "</content><locale>" + thislocal + "</locale><region>" + thisregion + "</region></getcontent>";

                set_HttpWebRequest(httpwebrequest, strrequest);
                httpwebresponse = (HttpWebResponse)httpwebrequest.GetResponse();
                Stream stream;
                stream = httpwebresponse.GetResponseStream();
                oxmlreader = new XmlTextReader(stream);
                oxmlreader.XmlResolver = null;
            }
            catch (SystemException)
            {
               
                // Only SystemException is caught here. If a response was received, it is closed
                // before giving up.
                if (httpwebresponse != null)
                {
                    httpwebresponse.Close();
                }
                return strimglink;
            }
            try
            {
                
                // bfind lets the loop pass the first imglink. The first sets strimglink and bfind,
                // and a second overwrites it and ends the loop. A reply with two or more links
                // therefore yields the second, one link yields that link, and none yields NULL.
                bool bfind = false;
                while (oxmlreader.Read())
                {
                    if (oxmlreader.NodeType == XmlNodeType.Element)
                    {
                        if (String.Compare(oxmlreader.Name, "imglink") == 0)
                        {
                            oxmlreader.Read();
                            strimglink = oxmlreader.Value;
                            if (bfind)
                            {
                                break;
                            }
                            else
                            {
                                bfind = true;
                            }
                        }
                    }
                }
                return strimglink;
            }
            catch (SystemException)
            {
                return "NULL";
            }
            finally
            {
                // Reader and response are closed after the request succeeded, including when the
                // parse returns early or throws.
                oxmlreader.Close();
                httpwebresponse.Close();
            }
        }
        /// <summary>
        /// Unlike the copy in FreeContentList_Dradefen, this version does not check the network before
        /// filling in the request.
        /// </summary>
        private void set_HttpWebRequest(HttpWebRequest httpwebrequest, string request)
        {
            httpwebrequest.Method = "POST";
            httpwebrequest.Headers.Add("x-application", "1");
            httpwebrequest.Headers.Add("x-version", "1.0");
            httpwebrequest.Headers.Add("x-os", "windows-xp");//windowsxp
            httpwebrequest.Headers.Add("x-manufact", "briveria");
            httpwebrequest.Headers.Add("x-product", "T91");
            httpwebrequest.Headers.Add("x-token", FreeContentList_Dradefen.m_token);
            //Set 10 seconds timeout
            httpwebrequest.Timeout = 10000;
            // Encoding.ASCII turns any non-ASCII character in the body into '?'.
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(request);
            httpwebrequest.ContentType = "application/x-www-form-urlencoded";
            httpwebrequest.ContentLength = bytes.Length;
            // The body write is retried once. If both tries fail, the method returns quietly and
            // the caller still calls GetResponse.
            try
            {
                Stream outStream = httpwebrequest.GetRequestStream();
                outStream.Write(bytes, 0, bytes.Length);
                outStream.Close();
            }
            catch
            {
                try
                {
                    Stream outStream = httpwebrequest.GetRequestStream();
                    outStream.Write(bytes, 0, bytes.Length);
                    outStream.Close();
                }
                catch
                {
                    return;
                }
            }
        }
    }
}
