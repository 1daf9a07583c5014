/*
 * Runs a scripted scene in which the monster catches the player. Awake caches the Journal,
 * Teleport and MenuManager components, so it must run before StartCutscene. MonsterCatchScene
 * freezes both the player and monster records, turns them toward each other and waits until the
 * player's head faces the monster. It then plays sounds on a fixed timeline, sets the fade,
 * restores control, teleports the player to "Enter" and fades back through FadeEffect.
 */
using System.Collections;
using UnityEngine;

using Zalletro.Receivers;
using Zalletro.World.Targets;
using Zalletro.Types;
using Zalletro.Callings;
using Zalletro.Tools;

namespace Zalletro.Managers
{
    public class CutsceneManager : MonoBehaviour
    {
        [Header("Настройки:")]
        public GameObject GameMaster;
        public GameObject MenuMaster;

        [Header("Настройки катсцен:")]
        [Tooltip("Кто-то поймал игрока")]
        public CatchPlayer CatchPlayer;

        public float dot;

        [Header("Закрытые:")]
        private Journal m_Journal;
        private Teleport m_Teleport;
        private MenuManager m_Menu;

        private void Awake()
        {
            // GameMaster and MenuMaster must be assigned in the inspector; these components are
            // looked up once here and reused by every cutscene run.
            m_Journal = GameMaster.GetComponent<Journal>();
            m_Teleport = GameMaster.GetComponent<Teleport>();
            m_Menu = MenuMaster.GetComponent<MenuManager>();
        }

        /// <summary>
        /// Always runs the monster catch scene, whatever target and param are passed; each call
        /// starts its own coroutine.
        /// </summary>
        public void StartCutscene(BaseTarget target, string param)
        {
            StartCoroutine(MonsterCatchScene());
        }
        public IEnumerator MonsterCatchScene()
        {
            Passport player = m_Journal.RequestRecordPassport("Player");
            Passport monster = m_Journal.RequestRecordPassport("Monster");

            // The direction is zeroed before the controller is switched off, so no leftover
            // movement continues while control is taken away.
            player.Movement.SetDirection(Vector3.zero);
            player.Controller.On = false;
            player.Turning.SetHeadTarget(monster.Head, true);
            player.Turning.SetBodyTarget(monster.Head, true);

            monster.Turning.SetHeadTarget(player.Head, true);
            monster.Turning.SetBodyTarget(player.Transform, true);
            monster.Movement.SetDirection(Vector3.zero);
            monster.Controller.On = false;

            // Ждём пока игрок смотрит на монстра
            dot = 0;
            // 0.999 means the head's forward is within about 2.6 degrees of the monster's head.
            // The check repeats once per frame with no time limit. dot is reset first so a value
            // left from an earlier run cannot skip the wait.
            while (dot < 0.999f)
            {
                Vector3 toTarget = (monster.Head.position - player.Head.position).normalized;
                dot = Vector3.Dot(player.Head.forward, toTarget);
                yield return null;
            }
            monster.Sound.MakeNoise("Prowler-4");

            player.Turning.SetHeadTarget(default(Vector3?), false);
            player.Turning.SetBodyTarget(default(Vector3?), false);

            // Timeline after the player faces the monster: catch sound at 2 s, fade set at 2.2 s,
            // control restored and teleport at 3.2 s, then a 5 s fade back.
            yield return Timer.For(2f);
            player.Sound.MakeNoise("Catch");

            yield return Timer.For(0.2f);
            m_Menu.SetFade(1f);

            yield return Timer.For(1f);
            player.Controller.On = true;
            monster.Controller.On = true;

            monster.Turning.SetHeadTarget(default(Vector3?), true);
            monster.Turning.SetBodyTarget(default(Vector3?), true);
            // The teleport happens after SetFade(1f) and before the fade back to 0.
            m_Teleport.TeleportDirectByName(player.Hitbox, "Enter");
            // Yielding on the nested coroutine keeps MonsterCatchScene running until the 5 s fade
            // has finished.
            yield return StartCoroutine(FadeEffect(m_Menu.GUI.Fade, 0f, 5f));
        }


        /// <summary>
        /// Eases alpha from its current value to targetAlpha. For example, with duration 5, at
        /// elapsed 2.5 SmoothStep gets t = 0.5 and gives the midpoint. If duration is 0 or less,
        /// the loop is skipped and alpha is set directly.
        /// </summary>
        public IEnumerator FadeEffect(CanvasGroup fadeCanvas, float targetAlpha, float duration)
        {
            float startAlpha = fadeCanvas.alpha;
            float elapsed = 0f;

            while (elapsed < duration)
            {
                elapsed += Time.deltaTime;
                fadeCanvas.alpha = Mathf.SmoothStep(startAlpha, targetAlpha, elapsed / duration);
                yield return null;
            }

            // The last frame can leave elapsed/duration short of or past 1, so the exact target is
            // assigned at the end.
            fadeCanvas.alpha = targetAlpha;
        }
    }
    /// <summary>
    /// Has no fields, so the CatchPlayer setting carries no data.
    /// </summary>
    [System.Serializable]
    public class CatchPlayer
    {

    }
}
