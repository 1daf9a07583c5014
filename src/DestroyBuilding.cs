/*
 * Takes damage from Pulse triggers and removes the building through MenuManager when health
 * reaches zero. Damage falls off linearly from the pulse centre to its radius.
 */
using Zalletro.Managers;
using Zalletro.World.Logics;
using UnityEngine;

/* 
===============================================================
                        ОПИСАНИЕ СКРИПТА

Разрушает здание, когда урон от импульсов исчерпал его жизни

===============================================================
*/

public class DestroyBuilding : MonoBehaviour
{
    public string BuildName;
    public float Healh = 100;

    private MenuManager m_Menu;

    private void Start()
    {
        m_Menu = MenuManager.Instance;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.TryGetComponent<Pulse>(out var pulse))
        {
            float distance = Vector3.Distance(pulse.transform.position, transform.position);
            distance = Mathf.Clamp(distance, 0, pulse.radius);
            // A pulse 2 units away with radius 5 and Value 50 deals (1 - 0.4) * 50 = 30, so 100
            // health becomes 70. At the edge the damage is 0, because there is no minimum here.
            float damage = (1f - (distance / pulse.radius)) * pulse.Value;

            Healh -= damage;

            if (Healh <= 0)
            {
                Destroy();
            }
        }
    }

    public void Destroy()
    {
        // Removal is handed to MenuManager by name; it relies on m_Menu having been set in Start.
        m_Menu.Destroy(BuildName, gameObject);
    }
}
