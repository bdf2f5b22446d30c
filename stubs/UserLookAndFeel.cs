// Stand-in for DevExpress.LookAndFeel.UserLookAndFeel, the look-and-feel settings of a third-party
// UI suite that no registry serves. ShowFormThreadData only carries a reference to one, so an
// empty class is all the project needs.
namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
    }
}
