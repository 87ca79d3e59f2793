// Stand-in for SharePoint's object model (the Microsoft.SharePoint assembly of the SharePoint host),
// which can't be had here. It holds only what GridViewUserControl.GetData calls. A list is read from
// the XML file "<list title>.xml" in the folder that the environment variable SHAREPOINT_LISTS names:
// one element per item, one attribute per field, and a Readers attribute on the root for a list that
// only some users may read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    public class SPSite : IDisposable
    {
        public SPSite(string url)
        {
        }

        public SPWeb OpenWeb()
        {
            return new SPWeb();
        }

        public void Dispose()
        {
        }
    }

    public class SPWeb : IDisposable
    {
        public SPListCollection Lists
        {
            get { return new SPListCollection(); }
        }

        public void Dispose()
        {
        }
    }

    public class SPListCollection
    {
        public SPList this[string title]
        {
            get { return new SPList(Path.Combine(Environment.GetEnvironmentVariable("SHAREPOINT_LISTS"), title + ".xml")); }
        }
    }

    public class SPList
    {
        private readonly string file;

        internal SPList(string file)
        {
            this.file = file;
        }

        public SPListItemCollection GetItems(SPQuery query)
        {
            XDocument list = XDocument.Load(file);
            // A list with a Readers attribute (user names split by commas) can be read only by them.
            XAttribute readers = list.Root.Attribute("Readers");
            if (readers != null && !readers.Value.Split(',').Contains(Thread.CurrentPrincipal.Identity.Name))
                throw new UnauthorizedAccessException("Access denied.");
            return new SPListItemCollection(list.Root.Elements().ToList());
        }
    }

    public class SPQuery
    {
    }

    public class SPListItemCollection
    {
        private readonly List<XElement> items;

        internal SPListItemCollection(List<XElement> items)
        {
            this.items = items;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public SPListItem this[int index]
        {
            get { return new SPListItem(items[index]); }
        }
    }

    public class SPListItem
    {
        private readonly XElement element;

        internal SPListItem(XElement element)
        {
            this.element = element;
        }

        // Null where the item has no such field.
        public object this[string field]
        {
            get
            {
                XAttribute value = element.Attribute(field);
                return value == null ? null : value.Value;
            }
        }
    }
}
