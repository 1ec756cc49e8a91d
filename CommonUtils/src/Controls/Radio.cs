using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;

namespace CommonUtils
{
    /// <summary>Internet radio directory helpers.</summary>
    public static class Radio
    {
        /// <summary>
        /// Reads the genre list of the TuneIn (RadioTime) OPML directory into Genres as
        /// (guide id, name) pairs. Without a connection the list stays as it is.
        /// </summary>
        public class TuneInApiHandler
        {
            private const string GenresUrl = "http://opml.radiotime.com/Describe.ashx?c=genres";

            /// <summary>List the genres are added to; set by the caller before GetGenres.</summary>
            public static List<KeyValuePair<string, string>> Genres { get; set; }

            public void GetGenres()
            {
                List<KeyValuePair<string, string>> genres = Genres;
                if (genres == null)
                    return;
                List<KeyValuePair<string, string>> read;
                try
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(GenresUrl);
                    request.Timeout = 15000;
                    using (WebResponse response = request.GetResponse())
                    using (Stream stream = response.GetResponseStream())
                        read = ParseOutlines(stream);
                }
                catch (WebException)
                {
                    return;
                }
                catch (XmlException)
                {
                    return;
                }
                catch (IOException)
                {
                    return;
                }
                lock (genres)
                    genres.AddRange(read);
            }

            /// <summary>Pairs of the guide_id and text attributes of the outline elements of an OPML document.</summary>
            private static List<KeyValuePair<string, string>> ParseOutlines(Stream stream)
            {
                List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(stream);
                foreach (XmlElement outline in doc.GetElementsByTagName("outline"))
                {
                    string id = outline.GetAttribute("guide_id");
                    string text = outline.GetAttribute("text");
                    if (id.Length > 0 && text.Length > 0)
                        list.Add(new KeyValuePair<string, string>(id, text));
                }
                return list;
            }
        }
    }
}
