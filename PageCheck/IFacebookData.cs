/*
 * Platform contract for fetching the user's accounts and one page's details.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PageCheck
{
    public interface IFacebookData
    {
        Task<List<PC_FacebookAccounts>> getAccounts();
        Task<PC_FacebookPage> getPage(string pageId);
    }
}
