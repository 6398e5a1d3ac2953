// Stand-in for the Google Data client library (Google.GData.Client): the Atom feed, entry, link and
// request-settings types the engine calls. Google's old spreadsheet service no longer exists, so the
// feeds are read from and written to a local store (see LocalStore) instead of over the network.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Google.GData.Client
{
    public class AtomUri
    {
        public AtomUri(string content) { Content = content; }

        public string Content { get; private set; }

        public override string ToString() { return Content; }
    }

    public class AtomTextConstruct
    {
        public string Text { get; set; }
    }

    public class AtomLink
    {
        public AtomLink(string rel, string type, string href)
        {
            Rel = rel;
            Type = type;
            HRef = new AtomUri(href);
        }

        public string Rel { get; private set; }
        public string Type { get; private set; }
        public AtomUri HRef { get; private set; }
        public string Title { get; set; }
        public string AbsoluteUri { get { return HRef.Content; } }
    }

    public class AtomLinkCollection : Collection<AtomLink>
    {
        /// <summary>The first link of that relation (and media type, unless null), or null.</summary>
        public AtomLink FindService(string rel, string type)
        {
            foreach (AtomLink link in this)
                if (link.Rel == rel && (type == null || link.Type == type))
                    return link;
            return null;
        }
    }

    public class AtomCategory
    {
        public AtomCategory(string label) { Label = label; }

        public string Label { get; private set; }
    }

    public class AtomEntry
    {
        private readonly AtomTextConstruct title = new AtomTextConstruct();
        private readonly AtomLinkCollection links = new AtomLinkCollection();

        public AtomTextConstruct Title { get { return title; } }
        public AtomLinkCollection Links { get { return links; } }
        public DateTime Updated { get; set; }

        /// <summary>Writes the entry's changes back to where it came from.</summary>
        public virtual void Update()
        {
            throw new NotSupportedException("This entry was not read from a feed.");
        }
    }

    public class AtomEntryCollection : Collection<AtomEntry>
    {
    }

    public class AtomFeed
    {
        private readonly AtomEntryCollection entries = new AtomEntryCollection();

        public AtomEntryCollection Entries { get { return entries; } }
    }

    /// <summary>A typed list of entries, as the documents request returns them.</summary>
    public class Feed<T>
    {
        private readonly List<T> entries;

        public Feed(IEnumerable<T> entries) { this.entries = new List<T>(entries); }

        public IEnumerable<T> Entries { get { return entries; } }
    }

    public class GDataCredentials
    {
        public GDataCredentials(string username, string password)
        {
            Username = username;
            Password = password;
        }

        public string Username { get; private set; }
        public string Password { get; private set; }
        public string AccountType { get; set; }
    }

    public class RequestSettings
    {
        public RequestSettings(string applicationName, GDataCredentials credentials)
        {
            Application = applicationName;
            Credentials = credentials;
        }

        public string Application { get; private set; }
        public GDataCredentials Credentials { get; private set; }
        public bool AutoPaging { get; set; }
        public int PageSize { get; set; }
    }

    public class FeedQuery
    {
        public FeedQuery(string baseUri) { Uri = new Uri(baseUri); }

        public Uri Uri { get; private set; }
    }
}

// ShuttleServices imports this namespace without using a type from it; the marker lets the import resolve.
namespace Google.GData.Extensions { internal static class NamespaceMarker { } }
