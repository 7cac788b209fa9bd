// Stand-in for WebMatrix.WebData's SimpleMembershipProvider, which no registry serves: the base the membership
// provider derives from, so that code that casts Membership.Provider to it reaches the provider's ValidateUser.
using System.Web.Security;

namespace WebMatrix.WebData
{
    public abstract class SimpleMembershipProvider : MembershipProvider
    {
    }
}
