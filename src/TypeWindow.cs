/// <summary>
/// Window kinds numbered from 1, so the default zero matches none.
/// </summary>
public enum TypeWindow
{
	Build = 1,    
	Repare = 2,
	Hiring = 3,   
	Castle = 4,   
	InfoProd = 5, 
	InfoArmy = 6, 
}
