// The host's scene set-up: Unity builds a scene from its scene file; here each scene's objects
// are made in code, holding just what the scripts look up or are given.
using System;
using Assets.Scripts.Common.AudioFrame.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>Build order: 0 FirstScene, 1 HomeScene, 2 practicescene, 3 ExampleShow.</summary>
        public static void Register()
        {
            Engine.RegisterScene("FirstScene", FirstScene);
            Engine.RegisterScene("HomeScene", HomeScene);
            Engine.RegisterScene("practicescene", PracticeScene);
            Engine.RegisterScene("ExampleShow", ExampleShow);
        }

        // ---- building blocks ----

        /// <summary>A new object under parent (a root when null).</summary>
        internal static GameObject Obj(string name, GameObject parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go;
        }

        internal static T Add<T>(GameObject go, Action<T> init = null) where T : Component
        {
            T c = go.AddComponent<T>();
            if (init != null) init(c);
            return c;
        }

        internal static Text Label(string name, GameObject parent, string text = "", bool active = true)
        {
            return Add<Text>(Obj(name, parent, active), t => t.text = text);
        }

        internal static Image Img(string name, GameObject parent, string sprite = null, bool active = true)
        {
            return Add<Image>(Obj(name, parent, active), i => { if (sprite != null) i.sprite = Resources.Load<Sprite>(sprite); });
        }

        /// <summary>A button: an Image with a Button; its click handler is named by the `tap` command.</summary>
        internal static Image Btn(string name, GameObject parent, string sprite = null, bool active = true)
        {
            Image img = Img(name, parent, sprite, active);
            Add<Button>(img.gameObject);
            return img;
        }

        internal static Toggle Tgl(string name, GameObject parent, bool on = false, ToggleGroup group = null, GameObject handler = null, string method = null)
        {
            var toggle = Add<Toggle>(Obj(name, parent), t => { t.group = group; t.isOn = on; });
            if (method != null) Host.toggleHandlers[toggle] = (handler ?? toggle.gameObject, method);
            return toggle;
        }

        /// <summary>GameMusic: the AudioSource and AudioFrame every scene has.</summary>
        internal static AudioFrame GameMusic()
        {
            var go = Obj("GameMusic");
            var source = Add<AudioSource>(go);
            return Add<AudioFrame>(go, a => a._audioSource = source);
        }
    }
}
