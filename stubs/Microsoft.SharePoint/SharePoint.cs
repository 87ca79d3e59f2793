// Stand-in for SharePoint's object model (the Microsoft.SharePoint assembly of the SharePoint host),
// which can't be had here. It holds only what GridViewUserControl.GetData calls. A list is read from
// the XML file "<list title>.xml" in the folder that the environment variable SHAREPOINT_LISTS names:
// one element per item, one attribute per field.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    public static class SPSecurity
    {
        public static void RunWithElevatedPrivileges(Action secureCode)
        {
            secureCode();
        }
    }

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
            return new SPListItemCollection(XDocument.Load(file).Root.Elements().ToList());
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
