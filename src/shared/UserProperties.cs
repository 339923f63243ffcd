using System;
using shared;

namespace evdeza.company.outlook.addin.shared
{
    /// <summary>
    /// This Class is used for setting User Properties in a option by Outlook Folders or Outlook Items.
    /// </summary>
    internal static class UserProperties
    {

        /// <summary>
        /// This proc is used for making a User Property with a string value in the option by Outlook Folders or Outlook Items.
        /// </summary>
        /// <param name="outlookObject">It means Outlook Item or Outlook Folder Object that is about to get a user defined property.</param>
        /// <param name="propName">A key name for new user property</param>
        /// <param name="value">A string value for new user property</param>
        public static void PutStringUserProperty(object outlookObject, string propName, string value)
        {
            try
            {
                object userProps = BindingHelper.GetProperty(outlookObject, "UserProperties");
                object userProp = BindingHelper.GetProperty(userProps, "Item", propName);
                if (userProp == null)
                {
                    userProp = BindingHelper.InvokeMethod(userProps, "Add", propName, (int)OlUserPropertyType.olText);
                }

                BindingHelper.PutProperty(userProp, "Value", value);
            }
            catch (Exception ex)
            {
                ErrorHandler.ShowError(ex);
            }
        }

        /// <summary>
        /// Gets a user defined property in the option by Outlook Folders or Items.
        /// </summary>
        /// <param name="outlookObject">It means Outlook Item or Outlook Folder Object that has to get a user defined property.</param>
        /// <param name="propName">A key name for looking into user property</param>
        /// <param name="isExist">It is return bool flag</param>
        /// <returns>A string value of new user property</returns>
        public static string GetStringUserProperty(object outlookObject, string propName, ref bool isExist)
        {
            string val = string.Empty;
            isExist = false;

            try
            {
                object userProps = BindingHelper.GetProperty(outlookObject, "UserProperties");
                object userProp = BindingHelper.GetProperty(userProps, "Item", propName);

                if (userProp != null)
                {
                    isExist = true;
                    object valObj = BindingHelper.GetProperty(userProp, "Value");
                    if (valObj != null)
                        val = valObj.ToString();
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.ShowError(ex);

            }

            return val;
        }

        /// <summary>
        /// This proc is used for making a User Property with a bool value in the option by Outlook Folders or Outlook Items.
        /// </summary>
        /// <param name="outlookObject">It means Outlook Item or Outlook Folder Object that is about to get a user defined property.</param>
        /// <param name="propName">A key name for new user property</param>
        /// <param name="value">A bool value for new user property</param>
        public static void PutBoolUserProperty(object outlookObject, string propName, bool value)
        {
            try
            {
                object userProps = BindingHelper.GetProperty(outlookObject, "UserProperties");
                object userProp = BindingHelper.GetProperty(userProps, "Item", propName);
                if (userProp == null)
                {
                    userProp = BindingHelper.InvokeMethod(userProps, "Add", propName, (int)OlUserPropertyType.olYesNo);
                }

                BindingHelper.PutProperty(userProp, "Value", value);
            }
            catch (Exception ex)
            {
                ErrorHandler.ShowError(ex);
            }
        }

        /// <summary>
        /// Gets a user defined property in the option by Outlook Folders or Items.
        /// </summary>
        /// <param name="outlookObject">It means Outlook Item or Outlook Folder Object that has to get a user defined property.</param>
        /// <param name="propName">A key name for looking into user property</param>
        /// <param name="isExist">It is return bool flag</param>
        /// <returns>A boolean value of new user property</returns>
        public static bool GetBoolUserProperty(object outlookObject, string propName, ref bool isExist)
        {
            bool val = false;
            isExist = false;

            try
            {
                object userProps = BindingHelper.GetProperty(outlookObject, "UserProperties");
                object userProp = BindingHelper.GetProperty(userProps, "Item", propName);

                if (userProp != null)
                {
                    isExist = true;

                    object valObj = BindingHelper.GetProperty(userProp, "Value");
                    if (valObj != null) val = Convert.ToBoolean(valObj);
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.ShowError(ex);
            }

            return val;
        }
    }
}
