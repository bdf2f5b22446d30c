/*
 * Carries one DevExpress UserLookAndFeel reference in a public, mutable field.
 */
using DevExpress.LookAndFeel;

namespace AutoUpdaterDotNET
{
    class ShowFormThreadData
    {
        public UserLookAndFeel mainLookAndFeel;
    }
}
