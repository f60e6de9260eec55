// Stand-in for NAppUpdate.Framework, written for SteamEdit: only the members its Program.cs calls.
using System;
using System.Net;
using System.Xml;

namespace NAppUpdate.Framework.Sources
{
    /// <summary>
    /// The feed is an XML file over HTTP; the files it lists are fetched from beside it.
    /// </summary>
    public class SimpleWebSource
    {
        private readonly string _feedUrl;

        public SimpleWebSource(string feedUrl)
        {
            _feedUrl = feedUrl;
        }

        internal XmlDocument GetFeed()
        {
            var feed = new XmlDocument();
            feed.Load(_feedUrl);
            return feed;
        }

        internal void DownloadFile(string name, string path)
        {
            using (var client = new WebClient())
                client.DownloadFile(new Uri(new Uri(_feedUrl), name), path);
        }
    }
}
