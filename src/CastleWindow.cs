/*
 * Window type with no behaviour beyond BaseWindow; Open does nothing.
 */
using UnityEngine;

public class CastleWindow : BaseWindow
{

}
