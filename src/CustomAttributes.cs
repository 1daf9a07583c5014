using UnityEngine;

/* 
Описание скрипта:
Скрипт содержит пользовательские атрибуты без возможности редактирования в инспекторе.
===============================================================
*/

public class ReadOnlyAttribute : PropertyAttribute { }

/// <summary>
/// Marker attribute with no data; any effect comes from an editor drawer.
/// </summary>
public class SubclassSelectorAttribute : PropertyAttribute { }
