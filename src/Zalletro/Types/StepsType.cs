/*
 * Three step kinds, ordered from sneaking through walking to sprinting.
 */
namespace Zalletro.Types
{
	public enum StepsType
	{
		Sneak,
		Walk,
		Sprint,
	}
}
