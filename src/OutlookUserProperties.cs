/*
 * Reads, writes and deletes named custom properties on an Outlook item through late-bound calls to
 * its UserProperties collection. Each method looks up the name through the collection's Item
 * property. The setters add a text or yes/no property when that lookup returns null, then set
 * Value. Every exception is passed to ErrorHandler.ShowError and swallowed. Callers therefore get
 * a default value with isExist false, or a false return, instead of an exception.
 */
using System;

using evdeza.company.outlook.addin.Utils;
using shared;

namespace evdeza.company.outlook.addin
{
	static class OutlookUserProperties
	{
		public static void PutStringUserProperty(object outlookObject, string propName, string value)
		{
			try
			{
				object userProperties = BindingUtil.GetProperty(outlookObject, "UserProperties");
				// A null result sends control to Add; if the lookup throws instead, the catch
				// reports it and nothing is written.
				object customItem = BindingUtil.GetProperty(userProperties, "Item", propName);
				if (customItem == null)
				{
					customItem = BindingUtil.InvokeMethod(userProperties, "Add", propName, (int)OlUserPropertyType.olText);
				}
				BindingUtil.PutProperty(customItem, "Value", value);
			}
			catch (Exception ex)
			{
				ErrorHandler.ShowError(ex);
			}
		}

		public static string GetStringUserProperty(object outlookObject, string propName, ref bool isExist)
		{
			string value = string.Empty;
			// Cleared first so it reads false on every path that does not find the property,
			// including exceptions.
			isExist = false;
			try
			{
				object userProperties = BindingUtil.GetProperty(outlookObject, "UserProperties");
				object customItem = BindingUtil.GetProperty(userProperties, "Item", propName);
				if (customItem != null)
				{
					isExist = true;
					object oValue = BindingUtil.GetProperty(customItem, "Value");
					// A property that exists with a null Value still sets isExist and yields the
					// empty string.
					if (oValue != null)
						value = oValue.ToString();
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.ShowError(ex);
			}

			return value;
		}

		public static void PutBoolUserProperty(object outlookObject, string propName, bool value)
		{
			try
			{
				object userProperties = BindingUtil.GetProperty(outlookObject, "UserProperties");
				object customItem = BindingUtil.GetProperty(userProperties, "Item", propName);
				if (customItem == null)
				{
					// Same flow as the string setter, but a new property is created with the
					// yes/no type so it holds a bool.
					customItem = BindingUtil.InvokeMethod(userProperties, "Add", propName, (int)OlUserPropertyType.olYesNo);
				}
				BindingUtil.PutProperty(customItem, "Value", value);
			}
			catch (Exception ex)
			{
				ErrorHandler.ShowError(ex);
			}
		}

		public static bool GetBoolUserProperty(object outlookObject, string propName, ref bool isExist)
		{
			bool value = false;
			isExist = false;
			try
			{
				object userProperties = BindingUtil.GetProperty(outlookObject, "UserProperties");
				object customItem = BindingUtil.GetProperty(userProperties, "Item", propName);
				if (customItem != null)
				{
					isExist = true;
					object oValue = BindingUtil.GetProperty(customItem, "Value");
					// Convert.ToBoolean accepts a stored bool, the strings true or false, or a
					// number. Any other string throws after isExist was already set, so the caller
					// sees false with isExist true.
					if (oValue != null)
						value = Convert.ToBoolean(oValue);
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.ShowError(ex);
			}

			return value;
		}

		public static bool DeleteUserProperty(object outlookObject, string propName)
		{
			try
			{
				object userProperties = BindingUtil.GetProperty(outlookObject, "UserProperties");
				object customItem = BindingUtil.GetProperty(userProperties, "Item", propName);
				if (customItem != null)
				{
					// A missing name skips Delete, and the method still returns true.
					BindingUtil.InvokeMethod(customItem, "Delete");
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.ShowError(ex);
				// False means only that an exception occurred, not that the property was absent.
				return false;
			}
			return true;
		}
	}
}
