/*
 * Stores and serves the editable default texts (email body, PDF container text and email footer)
 * in the registry, with resource strings as defaults when nothing is stored. Each text has a plain
 * getter and setter plus an HTML getter. The HTML getter takes the plain text, wraps URLs in
 * anchor tags, then turns line breaks into <br>. The body and footer setters strip tags before
 * saving; the PDF text setter saves its value unchanged.
 */
using System;
using evdeza.company.outlook.addin.Utils;
 
namespace evdeza.company.outlook.addin.BusinessObjects.Helpers
{    
    public class DefaultTextsHelper
    {
        private static DefaultTextsHelper _instance = new DefaultTextsHelper();

        private DefaultTextsHelper() { }
       
        public static DefaultTextsHelper Instance
        {
            get { return _instance; }
        }

        public String DefaultEvdezaEmailBodyText
        {
            get
            {
                return RegistryUtility.GetDefaultEvdezaEmailBodyText(Properties.Resources.DefaultEvdezaEmailBodyText);
            }
            set
            {
                // Tags are replaced with spaces rather than removed, so "a<b>c</b>" is saved as "a
                // c ".
                RegistryUtility.SetDefaultEvdezaEmailBodyText(StripHTML(value));
            }
        }

        public String DefaultEvdezaEmailBodyTextHTML
        {
            get {
                String defEvdezaEmailBodyTextHTML = this.DefaultEvdezaEmailBodyText;
                // URLs are wrapped while the text is still plain, before any <br> markup is added.
                defEvdezaEmailBodyTextHTML = this.ConvertUrlsToLinks(defEvdezaEmailBodyTextHTML);
                defEvdezaEmailBodyTextHTML = this.PlainTextNewLlineReplaceWithHtml(defEvdezaEmailBodyTextHTML);
                return defEvdezaEmailBodyTextHTML;
            }            
        }

        public String DefaultContainerPdfText
        {
            get
            {
                return RegistryUtility.GetDefaultContainerPDFText(Properties.Resources.PDFContainerText);
            }
            set
            {
                RegistryUtility.SetDefaultContainerPDFText(value);
            }
        }

        public String DefaultContainerPdfTextHtml
        {
            get
            {                 
                String defEvdezaEmailContentContainerPDFText = DefaultContainerPdfText;
                defEvdezaEmailContentContainerPDFText = this.ConvertUrlsToLinks(defEvdezaEmailContentContainerPDFText);
                defEvdezaEmailContentContainerPDFText = this.PlainTextNewLlineReplaceWithHtml(defEvdezaEmailContentContainerPDFText);
                return defEvdezaEmailContentContainerPDFText;
            }
        }

        public String DefaultEmailFooterText
        {
            get
            {
                return RegistryUtility.GetDefaultEmailFooterText(Properties.Resources.DefaultEmailFooterPlainText);
            }
            set
            {
                RegistryUtility.SetDefaultEmailFooterText(StripHTML(value));
            }
        }

        public String DefaultEmailFooterTextHTML
        {
            get
            {
                String defEmailFooterTextHTML = this.DefaultEmailFooterText;
                defEmailFooterTextHTML = this.ConvertUrlsToLinks(defEmailFooterTextHTML);
                defEmailFooterTextHTML = this.PlainTextNewLlineReplaceWithHtml(defEmailFooterTextHTML);
                return defEmailFooterTextHTML;
            }
        }
         
        /// <summary>
        /// The lazy pattern ends each match at the nearest '&gt;', and '.' does not match a line
        /// break, so a tag spanning lines is left in place. Null input makes Regex.Replace throw.
        /// </summary>
        public static string StripHTML(string input)
        {            
            return System.Text.RegularExpressions.Regex.Replace(input, "<.*?>", " ");
        }

        /// <summary>
        /// Converts all url into a corresponding hyperlink for an email
        /// </summary>        
        /// <returns>Return the converted string</returns>
        private string ConvertUrlsToLinks(string msg)
        {            
            string regex = @"((www\.|(http|https|ftp|news|file)+\:\/\/)[_.a-z0-9-]+\.[a-z0-9\/_:@=.+?,##%&~-]*[^.|\'|\# |!|\(|?|,| |>|<|;|\)])";

            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(regex, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return r.Replace(msg, "<a href=\"$1\" >$1</a>").Replace("href=\"www", "href=\"http://www");
        }

        private String PlainTextNewLlineReplaceWithHtml(String str)
        {
            // Only Environment.NewLine sequences are converted; a line break written differently
            // stays as it is.
            return str.Replace(Environment.NewLine, "<br>");
        }
         
    }
   
}
