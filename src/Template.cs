/*
 * Empty MonoBehaviour that stubs out common Unity callbacks and exposes one inspector int;
 * attaching it does nothing.
 */
using UnityEngine;
using static Zalletro.Tools.Timer;

public class Template : MonoBehaviour
{
    [Header("Заголовок")]
    [Tooltip("Подсказка")]
    public int intTest;

    void OnValidate() { }

    void OnDrawGizmos() 
    {
    }

    void Awake() { }

    void Start() { }

    void Update() { }

    void LateUpdate() { }

    void FixedUpdate() { }

    void OnGUI() { }

    void OnTriggerEnter(Collider other) { }

    void OnTriggerExit(Collider other) { }

    void OnCollisionEnter(Collision collision) { }

    void OnCollisionExit(Collision collision) { }

    void OnEnable() { }

    void OnDisable() { }

    void OnDestroy() { }
}
