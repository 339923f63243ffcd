/*
 * Wraps late-bound access to Outlook's object model through BindingUtil, so callers pass plain
 * objects and property names. A single lazily created instance serves all callers. The collection
 * helpers use Outlook's 1-based indexing and treat a null collection as empty. The selection and
 * attachment methods build on them to filter selected items by class and to list attachment names.
 */
using System.Collections.Generic;
using System.Net.Mail;
using System.Windows.Forms;
 
using evdeza.company.outlook.addin.DataAccess;
using evdeza.company.outlook.addin.DataAccess.Repositories;
using evdeza.company.outlook.addin.Utils;
using evdeza.company.outlook.addin.BusinessObjects;
using evdeza.company.outlook.addin.Exceptions;
using evdeza.company.outlook.addin.BusinessObjects.Helpers;
using evdeza.company.outlook.addin.Properties;

namespace evdeza.company.outlook.addin.BusinessObjects.Helpers
{
    public sealed class OutlookHelper
    {
        /// <summary>
        /// The explicit static constructor stops the compiler from marking Nested beforefieldinit,
        /// so the instance is created on the first GetInstance call.
        /// </summary>
        private class Nested
        {        
            static Nested() { }

            internal static readonly OutlookHelper _helper = new OutlookHelper();
        }

        public static OutlookHelper GetInstance()
        {
            return Nested._helper;
        }
              
        public string GetStringProperty(object obj, string propertyName, string defaultValue = null)
        {
            // A null property value yields defaultValue; anything else is converted with ToString.
            object value = BindingUtil.GetProperty(obj, propertyName);
            if (value != null)
                return value.ToString();
            return defaultValue;
        }

        public void PutStringProperty(object obj, string propertyName, string value)
        {
            BindingUtil.PutProperty(obj, propertyName, value);            
        }

        public object GetActiveExplorer(object application)
        {
            object activeExplorer = BindingUtil.GetProperty(application, "ActiveExplorer");
            // A missing explorer throws AddinException, so callers never receive null from this
            // method.
            if (activeExplorer == null)
                throw new AddinException("Cannot get the Outlook ActiveExplorer property");
            return activeExplorer;
        }
        
        /// <summary>The mail in the open window, else the one answered in the reading pane.</summary>
        public object GetCurrentItem(object application)
        {
            object item = BindingUtil.GetProperty(BindingUtil.GetProperty(application, "ActiveInspector"), "CurrentItem");
            // An open inspector's item takes priority over an inline reply in the explorer.
            return item ?? BindingUtil.GetProperty(GetActiveExplorer(application), "ActiveInlineResponse");
        }

        public object GetExplorers(object application)
        {
            return BindingUtil.GetProperty(application, "Explorers");
        }

        public object GetInspectors(object application)
        {
            return BindingUtil.GetProperty(application, "Inspectors");
        }

        public int GetItemsCount(object items)
        {
            if (items == null)
                return 0;
            // Count is unboxed directly to int, so the late-bound value must come back as a boxed
            // int.
            return (int)BindingUtil.GetProperty(items, "Count");
        }

        public object GetItemByIndex(object items, int index)
        {
            if (items == null)
                return null;
            // The index is passed through unchanged and is 1-based, as Outlook collections expect.
            return BindingUtil.GetProperty(items, "Item", index);
        }

        public int GetEplorerSelectedItemsCount(object application,OlObjectClass classType)
        {
 	        // The count is taken from the fully built filtered list, so it costs the same as
 	        // fetching the items.
 	        List<object> result = GetEplorerSelectedItems(application,classType);
            return result.Count;
        }

        public List<object> GetEplorerSelectedItems(object application, OlObjectClass classType)
        {
            List<object> result = new List<object>();
            object activeExplorer  = GetActiveExplorer(application);
            if (activeExplorer != null)
            {                  
                object selectionItems = BindingUtil.GetProperty(activeExplorer, "Selection");
                int count = GetItemsCount(selectionItems);                
                // Loops from 1 to count inclusive, matching Outlook's 1-based Selection.
                for (int i = 1; i <= count; i++)
                {
                    object selectedItem = GetItemByIndex(selectionItems, i);
                    // Class is converted with Convert.ToInt32 and compared with the enum's numeric
                    // value; items of any other class are skipped.
                    if (System.Convert.ToInt32(BindingUtil.GetProperty(selectedItem, "Class")) == (int)classType)
                    {
                        result.Add(selectedItem);
                    }
                }                
            }
            return result;
		}

        public List<string> GetAttachmentsNames(object item)
        {
            List<string> result = new List<string>();
            object attachments = BindingUtil.GetProperty(item, "Attachments");            
            if (attachments != null)
            {
                int count = GetItemsCount(attachments);
                for (int i = 1; i <= count; i++)
                {
                    object attachment = GetItemByIndex(attachments, i);
                    string displayName = GetStringProperty(attachment, "DisplayName", null);
                    // DisplayName is tried first and FileName is the fallback. If both are empty
                    // the entry is null or empty, but one entry is still added for each
                    // attachment.
                    if (string.IsNullOrEmpty(displayName))
                        displayName = GetStringProperty(attachment, "FileName", null);
                    result.Add(displayName);
                }
            }
            return result;
        }        
    }
}
