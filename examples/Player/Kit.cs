/*
 * Builds GameObjects in code the way a scene file lays them out. Obj makes a named object and
 * optionally parents it. Add, Text and Button build on Obj to attach components, and Button also
 * adds a BoxCollider2D and sets the click action. Anim fills an Animation with named clips of one
 * length. Each helper returns what it made, so calls can be nested to build a hierarchy.
 */
using Torvotor.TorvotorGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Small helpers the scene builders use to make objects as a Unity scene file would hold them.
    /// </summary>
    public static class Kit
    {
        public static GameObject Obj(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                // Passing false keeps the new object's local position, rotation and scale as set,
                // instead of changing them to hold its world placement under the parent.
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return Obj(name, parent).AddComponent<T>();
        }

        public static T Button<T>(string name, Transform parent, GUIModel.GuiActions action) where T : UIBaseButton
        {
            GameObject go = Obj(name, parent);
            // AddComponent on an active object runs the new component's Awake at once, so adding
            // the collider first means it is already there when the button's Awake runs.
            go.AddComponent<BoxCollider2D>();
            T button = go.AddComponent<T>();
            button.buttonClickAction = action;
            return button;
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            Text label = Add<Text>(name, parent);
            label.text = text;
            return label;
        }

        public static Animation Anim(GameObject go, params string[] clips)
        {
            // This overload gives every clip a length of 1 second.
            return Anim(go, 1f, clips);
        }

        public static Animation Anim(GameObject go, float length, params string[] clips)
        {
            Animation animation = go.AddComponent<Animation>();
            foreach (string clipName in clips)
            {
                AnimationClip clip = new AnimationClip { name = clipName, length = length };
                animation.AddClip(clip, clipName);
                // The first name becomes the default clip, so any call with at least one name
                // leaves animation.clip set; with no names, clip stays null.
                if (animation.clip == null)
                {
                    animation.clip = clip;
                }
            }
            return animation;
        }
    }
}
