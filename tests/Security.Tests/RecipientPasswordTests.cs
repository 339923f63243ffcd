/*
 * Checks how the recipients of a mail are matched against the email-to-password table kept in a
 * SQLite database in this test's Temp folder.
 */
using System.Collections.Generic;
using System.IO;
using evdeza.company.outlook.addin.BusinessObjects;
using evdeza.company.outlook.addin.BusinessObjects.Helpers;
using evdeza.company.outlook.addin.DataAccess;
using evdeza.company.outlook.addin.DataAccess.Repositories;
using OutlookStub;
using Xunit;

namespace Security.Tests
{
    public class RecipientPasswordTests : AddinTest
    {
        private static string MappedPassword(params string[] recipients)
        {
            var mail = new MailItem(null);
            foreach (var address in recipients)
                mail.Recipients.List.Add(new Recipient { Address = address });
            return EmailToPasswordMappingsHelper.Instance.GetEmailMappedPassword(mail);
        }

        [Fact]
        public void TheAddressComesFirstThenTheDomainInAnyCase()
        {
            SQLiteDbContext.CreateDatabase(Path.Combine(Temp, "Database.sqlite"));
            var repository = new EmailPasswordMappingRepository();
            repository.CreateTable();
            // Inserting an empty list must be accepted and add nothing.
            repository.Insert(new List<EmailPasswordMapping>());
            repository.Insert(new List<EmailPasswordMapping>
            {
                new EmailPasswordMapping { Email = "@example.com", Password = "domain" },
                new EmailPasswordMapping { Email = "Bob@Example.com", Password = "o'bob" },
            });

            // An exact address matches regardless of case and wins over the "@example.com" domain
            // row; the quote in "o'bob" must also survive being stored and read back.
            Assert.Equal("o'bob", MappedPassword("bob@EXAMPLE.com"));
            Assert.Equal("domain", MappedPassword("eve@example.COM"));
            // A domain with no row gives an empty string.
            Assert.Equal("", MappedPassword("eve@example.org"));
            // Two recipients whose matches differ ("o'bob" and "domain") also give an empty
            // string.
            Assert.Equal("", MappedPassword("bob@example.com", "eve@example.com"));
        }
    }
}
