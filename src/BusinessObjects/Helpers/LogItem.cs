/*
 * Carries one password-change record; PasswordLogHelper logs its Index and ProjectName and masks
 * both passwords.
 */
using System;

namespace evdeza.company.outlook.addin.BusinessObjects.Helpers
{
    public class LogItem
    {
        public bool IsChanged;
        public int Index;
        public string ProjectName;

        public string OldPassword;
        public string NewPassword;
    }
}
