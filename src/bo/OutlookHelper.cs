/*
 * Wraps late-bound access to Outlook objects through BindingHelper, so callers pass plain objects
 * and property names instead of typed interop members. One shared instance comes from GetInstance.
 * The collection helpers follow Outlook's Count/Item pattern with 1-based indexes.
 * GetEplorerSelectedItems and GetAttachmentsNames build on them to filter the active explorer's
 * selection by class and to list attachment names.
 */
using evdeza.company.outlook.addin.shared;
using evdeza.company.outlook.addin.Exceptions;
using System.Collections.Generic;
using System.Windows.Forms;

namespace evdeza.company.outlook.addin.bo
{
    public sealed class OutlookHelper
    {
        public static OutlookHelper GetInstance()
        {
            return Nested._helper;
        }

        /// <summary>
        /// Returns the fetched value's ToString() when it is non-null, otherwise defaultValue; an
        /// empty string from Outlook comes back as empty, not as the default.
        /// </summary>
        public string GetStringProperty(object obj, string propertyName, string defaultValue = null)
        {
            object prop = BindingHelper.GetProperty(obj, propertyName);
            if (prop != null) return prop.ToString();
            return defaultValue;
        }

        public void PutStringProperty(object obj, string propertyName, string value)
        {
            BindingHelper.PutProperty(obj, propertyName, value);
        }

        /// <summary>
        /// Unlike the other getters, this throws AddinException instead of returning null, so
        /// callers such as GetEplorerSelectedItems never receive a null explorer.
        /// </summary>
        public object GetActiveExplorer(object application)
        {
            object explorer = BindingHelper.GetProperty(application, "ActiveExplorer");
            if (explorer == null) throw new AddinException("Cannot get the Outlook ActiveExplorer property");
            return explorer;
        }

        public object GetExplorers(object application)
        {
            return BindingHelper.GetProperty(application, "Explorers");
        }

        public object GetInspectors(object application)
        {
            return BindingHelper.GetProperty(application, "Inspectors");
        }

        /// <summary>
        /// A null collection counts as empty; otherwise Count is unboxed straight to int, so a
        /// value that is not a boxed int would throw InvalidCastException.
        /// </summary>
        public int GetItemsCount(object items)
        {
            if (items == null) return 0;
            return (int)BindingHelper.GetProperty(items, "Count");
        }

        /// <summary>
        /// Outlook collections are indexed from 1, so callers loop from 1 to Count inclusive.
        /// </summary>
        public object GetItemByIndex(object items, int index)
        {
            if (items == null) return null;
            return BindingHelper.GetProperty(items, "Item", index);
        }

        /// <summary>
        /// Builds the full filtered list only to count it.
        /// </summary>
        public int GetEplorerSelectedItemsCount(object application, OlObjectClass classType)
        {
            List<object> selection = GetEplorerSelectedItems(application, classType);
            return selection.Count;
        }

        public List<object> GetEplorerSelectedItems(object application, OlObjectClass classType)
        {
            List<object> items = new List<object>();

            object explorer = GetActiveExplorer(application);
            if (explorer != null)
            {
                object selection = BindingHelper.GetProperty(explorer, "Selection");
                int count = GetItemsCount(selection);
                // Each selected item's Class is compared with the requested OlObjectClass; e.g. a
                // selection of three items of which two match yields a list of two.
                for (int i = 1; i <= count; i ++)
                {
                    object item = GetItemByIndex(selection, i);
                    if (System.Convert.ToInt32(BindingHelper.GetProperty(item, "Class")) == (int)classType)
                        items.Add(item);
                }
            }
            return items;
        }

        public List<string> GetAttachmentsNames(object item)
        {
            List<string> attachmentsNames = new List<string>();
            object attachments = BindingHelper.GetProperty(item, "Attachments");
            if (attachments != null)
            {
                int count = GetItemsCount(attachments);
                for (int i = 1; i <= count; i++)
                {
                    object attachment = GetItemByIndex(attachments, i);
                    string attachmentName = GetStringProperty(attachment, "DisplayName", null);
                    // DisplayName is preferred and FileName is the fallback when it is null or
                    // empty; if both are missing a null entry is still added, keeping one entry
                    // per attachment in collection order.
                    if (string.IsNullOrEmpty(attachmentName))
                        attachmentName = GetStringProperty(attachment, "FileName", null);
                    attachmentsNames.Add(attachmentName);
                }
            }
            return attachmentsNames;
        }

        private class Nested
        {
            static Nested() { }
            internal static readonly OutlookHelper _helper = new OutlookHelper();
        }
    }
}
