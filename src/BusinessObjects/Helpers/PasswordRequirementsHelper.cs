using evdeza.company.outlook.addin.Properties;
using evdeza.company.outlook.addin.Utils;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace evdeza.company.outlook.addin.BusinessObjects.Helpers
{
    internal static class PasswordRequirementsHelper
    {
        private static string PASSWORD_CHARS_LCASE = "abcdefgijkmnopqrstuvwxyz"; // Only Lower Case - no "h" and no "l"

        private static string PASSWORD_CHARS_UCASE = "ABCDEFGHJKLMNPQRSTUVWXYZ"; // Only Upper Case  - no "I" and no "O" to avoid confusion

        private static string PASSWORD_CHARS_NUMERIC= "0123456789"; // Only Numeric

        private static string PASSWORD_CHARS_SPECIAL = "*$-+?_&=!%{}/"; // Special Characters from this list

        /// <summary>
        /// Generates new PW
        /// </summary>
        /// <returns>new generated pw</returns>
        public static string Generate()
        {
            return Generate(RegistryUtility.GetPasswordRequirementsMinLength(8));
        }

        public static string Generate(int length)
        {
            return Generate(length, length);
        }
            
        public static string Generate(int minLength, int maxLength)
        {
            // Make sure that input parameters are valid.
            if (minLength <= 0 || maxLength <= 0 || minLength > maxLength)
                return null;

            // Create a local array containing supported password characters
            // grouped by types. You can remove character groups from this
            // array, but doing so will weaken the password strength.
            char[][] charGroups = new char[][] 
            {
            PASSWORD_CHARS_LCASE.ToCharArray(),
            PASSWORD_CHARS_UCASE.ToCharArray(),
            PASSWORD_CHARS_NUMERIC.ToCharArray(),
            PASSWORD_CHARS_SPECIAL.ToCharArray()
            };

            // Use this array to track the number of unused characters in each
            // character group.
            int[] charsLeftInGroup = new int[charGroups.Length];

            // Initially, all characters in each group are not used.
            for (int i = 0; i < charsLeftInGroup.Length; i++)
                charsLeftInGroup[i] = charGroups[i].Length;

            // Use this array to track (iterate through) unused character groups.
            int[] leftGroupsOrder = new int[charGroups.Length];

            // Initially, all character groups are not used.
            for (int i = 0; i < leftGroupsOrder.Length; i++)
                leftGroupsOrder[i] = i;

            // Cryptographic random number generator for all random choices.
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();

            // This array will hold password characters.
            char[] password = null;

            // Allocate appropriate memory for the password.
            if (minLength < maxLength)
                password = new char[NextRandom(rng, minLength, maxLength + 1)];
            else
                password = new char[minLength];

            // Index of the next character to be added to password.
            int nextCharIdx;

            // Index of the next character group to be processed.
            int nextGroupIdx;

            //index of next iteration
            int nextLeftGroupsOrderIdx = leftGroupsOrder.Length - 1;

            // Index of the last non-processed character in a group.
            int lastCharIdx;

            // Index of the last non-processed group.
            int lastLeftGroupsOrderIdx = leftGroupsOrder.Length - 1;

            // Generate password characters one at a time.
            for (int i = 0; i < password.Length; i++)
            {
                // If only one character group remained unprocessed, process it;
                // otherwise, pick a random character group from the unprocessed
                // group list. To allow a special character to appear in the
                // first position, increment the second parameter of the
                // NextRandom call by one, i.e. lastLeftGroupsOrderIdx + 1.
                if (lastLeftGroupsOrderIdx == 0)
                    nextLeftGroupsOrderIdx = 0;
                else
                {
                    nextLeftGroupsOrderIdx = NextRandom(rng, 0,
                                                         lastLeftGroupsOrderIdx);
                }

                // Get the actual index of the character group, from which we will
                // pick the next character.
                nextGroupIdx = leftGroupsOrder[nextLeftGroupsOrderIdx];

                // Get the index of the last unprocessed characters in this group.
                lastCharIdx = charsLeftInGroup[nextGroupIdx] - 1;

                // If only one unprocessed character is left, pick it; otherwise,
                // get a random character from the unused character list.
                if (lastCharIdx == 0)
                    nextCharIdx = 0;
                else
                    nextCharIdx = NextRandom(rng, 0, lastCharIdx + 1);

                // Add this character to the password.
                password[i] = charGroups[nextGroupIdx][nextCharIdx];

                // If we processed the last character in this group, start over.
                if (lastCharIdx == 0)
                    charsLeftInGroup[nextGroupIdx] =
                                              charGroups[nextGroupIdx].Length;
                // There are more unprocessed characters left.
                else
                {
                    // Swap processed character with the last unprocessed character
                    // so that we don't pick it until we process all characters in
                    // this group.
                    if (lastCharIdx != nextCharIdx)
                    {
                        char temp = charGroups[nextGroupIdx][lastCharIdx];
                        charGroups[nextGroupIdx][lastCharIdx] =
                                    charGroups[nextGroupIdx][nextCharIdx];
                        charGroups[nextGroupIdx][nextCharIdx] = temp;
                    }
                    // Decrement the number of unprocessed characters in
                    // this group.
                    charsLeftInGroup[nextGroupIdx]--;
                }

                // If we processed the last group, start all over.
                if (lastLeftGroupsOrderIdx == 0)
                    lastLeftGroupsOrderIdx = leftGroupsOrder.Length - 1;
                // There are more unprocessed groups left.
                else
                {
                    // Swap processed group with the last unprocessed group
                    // so that we don't pick it until we process all groups.
                    if (lastLeftGroupsOrderIdx != nextLeftGroupsOrderIdx)
                    {
                        int temp = leftGroupsOrder[lastLeftGroupsOrderIdx];
                        leftGroupsOrder[lastLeftGroupsOrderIdx] =
                                    leftGroupsOrder[nextLeftGroupsOrderIdx];
                        leftGroupsOrder[nextLeftGroupsOrderIdx] = temp;
                    }
                    // Decrement the number of unprocessed groups.
                    lastLeftGroupsOrderIdx--;
                }
            }

            // Convert password characters into a string and return the result.
            return new string(password);
        }

        // Returns a uniformly distributed value in [minValue, maxValue).
        private static int NextRandom(RandomNumberGenerator rng, int minValue, int maxValue)
        {
            if (maxValue <= minValue)
                return minValue;

            uint range = (uint)(maxValue - minValue);
            uint limit = uint.MaxValue - (uint.MaxValue % range);
            byte[] bytes = new byte[4];
            uint value;
            do
            {
                rng.GetBytes(bytes);
                value = BitConverter.ToUInt32(bytes, 0);
            } while (value >= limit);

            return (int)(minValue + value % range);
        }

        public static bool PasswordMeetsRequirements(string password)
        {
            if (!RegistryUtility.IsPasswordRequirementsEnabled(false))
            {
                return true;
            }
            else if (RegistryUtility.IsPasswordRequirementsNumbersEnabled(false) && !password.Any(Char.IsDigit))
            {
                return false;
            }
            else if (RegistryUtility.IsPasswordRequirementsPunctuationsEnabled(false) && !password.Any(c => Char.IsPunctuation(c) || Char.IsSymbol(c)))
            {
                return false;
            }
            else if (RegistryUtility.IsPasswordRequirementsUpperCasEnabled(false) && !password.Any(Char.IsUpper))
            {
                return false;
            }
            else if (RegistryUtility.IsPasswordRequirementsLowerCasEnabled(false) && !password.Any(Char.IsLower))
            {
                return false;
            }
            else if (RegistryUtility.GetPasswordRequirementsMinLength(8) > password.Length)
            {
                return false;
            }
            
            return true;
        }

        public static string GetPasswordRequirementsFormattedText()
        {

            StringBuilder formattedText = new StringBuilder(Resources.DoesNotMeetPasswordRequirements);
            formattedText.AppendLine()
                         .AppendLine()
                         .Append(Resources.PasswordRequirements);
            formattedText.AppendLine()
                         .Append(Resources.PasswordRequirement_MinimumLength)
                         .Append(" ")
                         .Append(RegistryUtility.GetPasswordRequirementsMinLength(8).ToString());
            formattedText.AppendLine()
                         .Append(Resources.PasswordRequirements_LowerCaseLetters)
                         .Append(" ")
                         .Append(RegistryUtility.IsPasswordRequirementsLowerCasEnabled(false) ? Resources.PasswordRequirements_Y : Resources.PasswordRequirements_N);
            formattedText.AppendLine()
                         .Append(Resources.PasswordRequirements_UpperCaseLetters)
                         .Append(" ")
                         .Append(RegistryUtility.IsPasswordRequirementsUpperCasEnabled(false) ? Resources.PasswordRequirements_Y : Resources.PasswordRequirements_N);
            formattedText.AppendLine()
                         .Append(Resources.PasswordRequirements_Number)
                         .Append(" ")
                         .Append(RegistryUtility.IsPasswordRequirementsNumbersEnabled(false) ? Resources.PasswordRequirements_Y : Resources.PasswordRequirements_N);
            formattedText.AppendLine()
                         .Append(Resources.PasswordRequirements_SpecialCharacters)
                         .Append(" ")
                         .Append(RegistryUtility.IsPasswordRequirementsPunctuationsEnabled(false) ? Resources.PasswordRequirements_Y : Resources.PasswordRequirements_N);

            return formattedText.ToString();
        }
    }

}
