/*
 * Declares a MonoBehaviour component with no fields, messages or behaviour.
 */
namespace Zalletro.Receivers
{
    public class LogicVision : UnityEngine.MonoBehaviour
    {

    }
}
