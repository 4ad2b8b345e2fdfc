// Small helpers the scene table uses to lay out objects, UI and placeholder art.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UPersian.Components;

namespace Example
{
    public static class Kit
    {
        /// <summary>
        /// SetParent with false keeps the new object's local transform instead of adjusting it to
        /// hold a world position; the active flag is applied after parenting.
        /// </summary>
        public static GameObject Obj(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        // A UI object: it has a RectTransform.
        public static GameObject Ui(string name, Transform parent, bool active = true)
        {
            // Every object-creating Kit helper other than Obj goes through here, so all of them
            // get a RectTransform.
            var go = Obj(name, parent, active);
            go.AddComponent<RectTransform>();
            return go;
        }

        /// <summary>
        /// Only the added component is returned; its GameObject is reached through it.
        /// </summary>
        public static T Add<T>(string name, Transform parent, bool active = true) where T : Component =>
            Ui(name, parent, active).AddComponent<T>();

        public static Text Text(string name, Transform parent, string text = "", bool active = true)
        {
            var t = Add<Text>(name, parent, active);
            // text defaults to empty, which Commands.Screen leaves out of its dump.
            t.text = text;
            return t;
        }

        public static RtlText Rtl(string name, Transform parent, string text = "", bool active = true)
        {
            var t = Add<RtlText>(name, parent, active);
            t.text = text;
            return t;
        }

        public static Image Image(string name, Transform parent, bool active = true)
        {
            var image = Add<Image>(name, parent, active);
            // Images, buttons and panels all get a blank sprite named after their object.
            image.sprite = Sprite(name);
            return image;
        }

        public static Button Button(string name, Transform parent, UnityAction onClick = null, bool active = true)
        {
            var go = Ui(name, parent, active);
            go.AddComponent<Image>().sprite = Sprite(name);
            var button = go.AddComponent<Button>();
            // With no listener, the button exists but does nothing when tapped.
            if (onClick != null) button.onClick.AddListener(onClick);
            return button;
        }

        // A panel that starts closed; with backStack it pushes itself on the back stack when it opens.
        public static GameObject Panel(string name, Transform parent, bool backStack = false, bool active = false)
        {
            // Panels default to inactive; a caller passes active true to start one open.
            var go = Ui(name, parent, active);
            go.AddComponent<Image>().sprite = Sprite(name);
            if (backStack) go.AddComponent<PanelBackStack>();
            return go;
        }

        // Blank placeholder art and sound.
        public static Sprite Sprite(string name) => new Sprite(name);
        /// <summary>
        /// Like Sprite, a Clip carries only its name.
        /// </summary>
        public static AudioClip Clip(string name) => new AudioClip(name);

        public static Animator Animator(GameObject go, string entryState = null)
        {
            var animator = go.AddComponent<Animator>();
            // entryState is passed through as given, null included; GamePlay passes "LevelDone"
            // for the won panel.
            animator.entryState = entryState;
            return animator;
        }
    }
}
