// Stand-in for the Unity engine, which is not rebuilt: the objects and components that the
// game's scripts call, written from their callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        //Copies a prefab into the loaded scene, with its children and the references inside it.
        public static Object Instantiate(Object original)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = Engine.Copy((GameObject)original, null, copies);
            foreach (Component component in copies.Values.OfType<Component>())
            {
                foreach (var field in component.GetType().GetFields())
                {
                    if (field.GetValue(component) is Object reference && copies.TryGetValue(reference, out Object pointed))
                    {
                        field.SetValue(component, pointed);
                    }
                }
            }
            Engine.Spawn(copy);
            return copy;
        }

        //Removes the object once t seconds of frames have passed.
        public static void Destroy(Object obj, float t)
        {
            Engine.doomed.Add(((GameObject)obj, Time.time + t));
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly List<GameObject> children = new List<GameObject>();
        internal GameObject parent;

        public GameObject(string name, GameObject parent = null)
        {
            this.name = name;
            this.parent = parent;
            parent?.children.Add(this);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return Engine.Tree(gameObject).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        //Runs the coroutine to its first yield; the player loop resumes it.
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                Engine.coroutines.Add(routine);
            }
        }
    }

    public class Canvas : Behaviour { }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    //There is no audio device: a sound played is printed by its clip's name.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;

        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("PlayOneShot: " + clip?.name);
        }
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }
}
