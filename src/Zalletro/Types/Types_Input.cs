/*
 * Input identifiers: fire buttons and letter keys, then number-row and function hotkeys.
 */
namespace Zalletro.Types
{
	public enum InputKey
	{
		Fire,
		AltFire,

		Q, E, R, T, Y, U, I, O, P,
		F, G, H, J, K, L,
		Z, X, C, V, B, N, M
	}

	public enum InputHotkey
	{
		number_1, number_2, number_3, number_4,
		number_5, number_6, number_7, number_8,
		number_9, number_0,

		F1, F2, F3, F4, F5, F6,
		F7, F8, F9, F10, F11, F12
	}
}
