// Stand-in for the Unity player loop (stand-in only, not a Unity class): runs frames (Start, Update,
// coroutines, pending destroys, 1/30 s of game time), and reads the screen back as text for the tap
// and show commands of play/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly HashSet<GameObject> destroying = new HashSet<GameObject>();
        internal static int frame;

        public static bool Quit { get; set; }

        /// <summary>Empties the engine: no objects, no coroutines, game time 0.</summary>
        public static void Reset()
        {
            all.Clear();
            coroutines.Clear();
            destroying.Clear();
            frame = 0;
            Quit = false;
            Input.pressed = Input.down = null;
            AdNetwork.Ads.BannerShowing = false;
            AdNetwork.Ads.InterstitialsShown = 0;
            AppStore.Store.pays = false;
        }

        internal static IEnumerable<GameObject> Roots() => all.Where(g => g.transform.parent == null).ToList();

        /// <summary>Active objects in hierarchy order.</summary>
        internal static IEnumerable<GameObject> Active(GameObject go)
        {
            return go.activeSelf ? new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => Active(c.gameObject))) : Enumerable.Empty<GameObject>();
        }

        internal static List<GameObject> ActiveObjects() => Roots().SelectMany(Active).ToList();

        internal static void Call(MonoBehaviour behaviour, string method)
        {
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
        }

        public static void Frame()
        {
            Input.down = Input.pressed;
            Input.pressed = null;
            var behaviours = ActiveObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            // Start is called here for every behaviour on an active object, with no check of its
            // enabled flag; Unity calls Start only for a behaviour that is enabled.
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            // Update goes to every behaviour whose object is active in the hierarchy, again with
            // no enabled check; Unity skips Update for a disabled behaviour.
            foreach (var behaviour in behaviours.Where(b => b.gameObject.activeInHierarchy))
                Call(behaviour, "Update");
            foreach (var coroutine in coroutines.ToList())
            {
                if (!coroutines.Contains(coroutine) || Time.time < coroutine.resumeAt)
                    continue;
                if (coroutine.owner == null || !coroutine.owner.gameObject.activeInHierarchy || !coroutine.Step())
                    coroutines.Remove(coroutine);
            }
            foreach (var go in destroying.ToList())
            {
                go.transform.SetParent(null, false);
                Kill(go);
            }
            destroying.Clear();
            coroutines.RemoveAll(c => c.owner == null);
            Input.down = null;
            frame++;
        }

        private static void Kill(GameObject go)
        {
            foreach (var child in go.transform.children)
                Kill(child.gameObject);
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            all.Remove(go);
        }

        public static void Press(KeyCode key)
        {
            Input.pressed = key;
        }

        /// <summary>
        /// Taps the topmost active, interactable button under a Canvas, whose Image takes raycasts
        /// and whose object is named, or whose child Text shows, the label. False when none.
        /// </summary>
        public static bool Tap(string label)
        {
            var button = ActiveObjects().Select(g => g.GetComponent<Button>()).LastOrDefault(b => b != null && b.interactable
                && b.GetComponentInParent<Canvas>() != null && b.GetComponent<Image>()?.raycastTarget == true
                && (b.name == label || b.transform.children.Any(c => c.gameObject.activeSelf && c.GetComponent<Text>()?.text == label)));
            button?.onClick.Invoke();
            return button != null;
        }

        /// <summary>The active objects as an indented tree, with what each one shows.</summary>
        public static string Show()
        {
            var text = new StringBuilder();
            foreach (var go in ActiveObjects())
            {
                int depth = 0;
                for (var t = go.transform.parent; t != null; t = t.parent)
                    depth++;
                text.Append(new string(' ', 2 * depth)).Append(go.name);
                var rect = (RectTransform)go.transform;
                if (rect.anchoredPosition.x != 0 || rect.anchoredPosition.y != 0)
                    text.Append($" at ({rect.anchoredPosition.x:0},{rect.anchoredPosition.y:0})");
                if (rect.localScale.x != 1)
                    text.Append($" scale={rect.localScale.x:0.##}");
                foreach (var c in go.components)
                    text.Append(c switch
                    {
                        Text t => $" \"{t.text}\"" + (t.fontStyle == FontStyle.Bold ? " bold" : ""),
                        Image i => (i.sprite == null ? "" : $" [{i.sprite.name}]") + (i.color.a < 1 ? $" alpha={i.color.a:0.##}" : ""),
                        Slider s => $" value={s.value:0.##}",
                        Button b => b.interactable ? "" : " (off)",
                        AudioSource a => $" volume={a.volume:0.##}" + (a.mute ? " muted" : "") + (a.clip == null ? "" : $" clip={a.clip.name}"),
                        _ => ""
                    });
                text.AppendLine();
            }
            return text.ToString();
        }
    }
}
