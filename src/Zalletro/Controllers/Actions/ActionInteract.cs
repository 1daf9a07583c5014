/*
 * Declares an action type that adds nothing to BaseAction.
 */
using Zalletro.Types;

namespace Zalletro.Controllers.Actions
{
    public class ActionInteract : BaseAction
    {
    }

}
