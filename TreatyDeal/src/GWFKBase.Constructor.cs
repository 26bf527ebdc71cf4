/*
 * Parameterless constructor for GWFKBase; it only runs the CTreatyBase constructor.
 */
using Common;
using JFBottomDLL;

namespace TreatyDeal
{
    public partial class GWFKBase : CTreatyBase
    {
        public GWFKBase()
            : base()
        {

        }
    }
}
