/*
 * One managed account; ID is what a tapped row passes to the results page.
 */
namespace PageCheck
{
    public class PC_FacebookAccounts
    {
        public string AccessToken { get; set; }
        public string ID { get; set; }
        public string Category { get; set; }
        public string Name { get; set; }
        public string PictureUrl { get; set; }
    }
}
