/*
 * One shared instance exposes the default PDF container text and email footer, stored through
 * Preferences, with resource strings passed to each getter as the fallback. The footer is stored
 * as plain text with its tags removed. It is turned into HTML on read by making URLs into links
 * and line breaks into <br>.
 */
using System;
using System.Text.RegularExpressions;

namespace evdeza.company.outlook.addin.shared
{
    public class DefaultTextsHelper
    {
        private DefaultTextsHelper() { }

        private static DefaultTextsHelper _instance = new DefaultTextsHelper();

        public static DefaultTextsHelper Instance
        {
            get { return _instance; }
        }

        public string DefaultContainerPDFText
        {
            get { return Preferences.GetDefaultContainerPDFText(Properties.Resources.PDF_CONTAINER_TEXT); }
            set { Preferences.SetDefaultContainerPDFText(value); }
        }

        public string DefaultEmailFooterText
        {
            get { return Preferences.GetDefaultEmailFooterText(Properties.Resources.HOWTO_REMOVE_FOOTER_PLAINTEXT); }
            // Each tag becomes a space, so "<b>Hi</b>" is stored as " Hi ".
            set { Preferences.SetDefaultEmailFooterText(StripHTML(value)); }
        }

        public string DefaultEmailFooterTextHTML
        {
            get 
            {
                string footerText = DefaultEmailFooterText;
                footerText = ConvertUrlsToLinks(footerText);
                footerText = PlainTextNewLlineReplaceWithHtml(footerText);
                return footerText;
            }
        }

        /// <summary>
        /// Remove HTML tags from string using Regex.
        /// </summary>
        public static string StripHTML(string input)
        {
            return Regex.Replace(input, "<.*?>", " ");
        }

        private string ConvertUrlsToLinks(string msg)
        {
            string regex = @"((www\.|(http|https|ftp|news|file)+\:\/\/)[&#95;.a-z0-9-]+\.[a-z0-9\/&#95;:@=.+?,##%&~-]*[^.|\'|\# |!|\(|?|,| |>|<|;|\)])";
            Regex r = new Regex(regex, RegexOptions.IgnoreCase);
            return r.Replace(msg, "<a href=\"$1\" >$1</a>").Replace("href=\"www", "href=\"http://www");
        }

        private string PlainTextNewLlineReplaceWithHtml(string str)
        {
            // Only Environment.NewLine is replaced, so a lone \n stays in the text.
            return str.Replace(Environment.NewLine, "<br>");
        }
    }
}
