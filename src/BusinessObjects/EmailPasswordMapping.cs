/*
 * Pairs an email address with a password, one row of the repository's table.
 */
namespace evdeza.company.outlook.addin.BusinessObjects
{
    public class EmailPasswordMapping
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }
}
