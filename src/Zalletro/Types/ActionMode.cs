using UnityEngine;

namespace Zalletro.Types
{
	[System.Flags]
	public enum ActionMode
	{
		None = 0,
		Sloth = 1 << 0,   // Ленность (еще и пекарь)
		Pride = 1 << 1,   // Гордыня (в окопе)
		Wrath = 1 << 2,   // Гнев (в бою)
		Greed = 1 << 3,   // Жадность (такой... в поисках добычи что-то)
		Gluttony = 1 << 4,// Обжорство (в городе)
		Lust = 1 << 5,    // Похоть (в таверне)
		Panic = 1 << 6,  // Паника
	}
}
