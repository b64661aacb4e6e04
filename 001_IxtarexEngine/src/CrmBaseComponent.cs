/*
 * Base for CRM user components: binds Manager to the world's CRM manager before base creation.
 */
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public class CrmBaseComponent : UserComponentBase, IFastAccess
    {
        protected override void OnCreate()
        {
            Manager = World.CRM;
            base.OnCreate();
        }
    }
}
