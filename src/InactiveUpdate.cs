/*
 * Calls the public Update and LateUpdate of registered behaviours through reflection once per
 * frame from this component, without checking whether they are enabled. Add, Remove, LateAdd and
 * LateRemove only queue; each tick merges the pending adds, then the removals, then drops
 * destroyed objects, and only then invokes the list. Because registrations made from an invoked
 * method land in the queues, the list being looped over is never changed mid-loop.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Singletons/Inactive Update")]
public class InactiveUpdate:MonoBehaviour
{
    private static List<MonoBehaviour> behaviours;
    private static List<MonoBehaviour> behavioursToAdd;
    private static List<MonoBehaviour> behavioursToRemove;
    private static List<MonoBehaviour> lateBehaviours;
    private static List<MonoBehaviour> lateBehavioursToAdd;
    private static List<MonoBehaviour> lateBehavioursToRemove;

    public static void Add(MonoBehaviour behaviour)
    {
        if (behaviour == null)
            return;

        System.Type type = behaviour.GetType();
        // GetMethod with no binding flags finds only public methods, so a private Update fails
        // this check and is logged instead of queued.
        System.Reflection.MethodInfo m = type.GetMethod("Update");

        if (m != null)
        {
            // Lazy creation lets Add run before this component's Awake, which keeps what is
            // queued.
            if (behavioursToAdd == null)
                behavioursToAdd = new List<MonoBehaviour>();
            behavioursToAdd.Add(behaviour);
        }
        else
        {
            Debug.LogError("The behaviour " + type.Name + " does not have a public Update() method");
        }
    }

    /// <summary>
    /// Removal is also queued, so it takes effect at the next Update; a behaviour added and removed
    /// in the same frame ends up removed, since adds are merged first.
    /// </summary>
    public static void Remove(MonoBehaviour behaviour)
    {
        if (behaviour == null)
            return;
        if (behavioursToRemove == null)
            behavioursToRemove = new List<MonoBehaviour>();
        behavioursToRemove.Add(behaviour);
    }
    
    public static void LateAdd(MonoBehaviour behaviour)
    {
        if (behaviour == null)
            return;

        System.Type type = behaviour.GetType();
        System.Reflection.MethodInfo m = type.GetMethod("LateUpdate");

        if (m != null)
        {
            if (lateBehavioursToAdd == null)
                lateBehavioursToAdd = new List<MonoBehaviour>();
            lateBehavioursToAdd.Add(behaviour);
        }
        else
        {
            Debug.LogError("The behaviour " + type.Name + " does not have a public LateUpdate() method");
        }
    }
    
    public static void LateRemove(MonoBehaviour behaviour)
    {
        if (behaviour == null)
            return;
        if (lateBehavioursToRemove == null)
            lateBehavioursToRemove = new List<MonoBehaviour>();
        lateBehavioursToRemove.Add(behaviour);
    }
    
    
    /// <summary>
    /// Replaces the active lists, so registrations held by a previous instance are dropped, but
    /// keeps queues that Add may have filled before this Awake.
    /// </summary>
    private void Awake()
    {
        behaviours = new List<MonoBehaviour>();
        if (behavioursToRemove == null)
            behavioursToRemove = new List<MonoBehaviour>();
        if (behavioursToAdd == null)
            behavioursToAdd = new List<MonoBehaviour>();
        lateBehaviours = new List<MonoBehaviour>();
        if (lateBehavioursToRemove == null)
            lateBehavioursToRemove = new List<MonoBehaviour>();
        if (lateBehavioursToAdd == null)
            lateBehavioursToAdd = new List<MonoBehaviour>();
    }

    private void Update()
    {
        if (behavioursToAdd.Count > 0)
        {
            foreach (MonoBehaviour behaviour in behavioursToAdd)
            {
                // Contains keeps each behaviour in the list once, however often it was added.
                if (!behaviours.Contains(behaviour))
                    behaviours.Add(behaviour);
            }
            behavioursToAdd.Clear();
        }
        
        if (behavioursToRemove.Count > 0)
        {
            foreach (MonoBehaviour behaviour in behavioursToRemove)
            {
                if (behaviours.Contains(behaviour))
                    behaviours.Remove(behaviour);
            }
            behavioursToRemove.Clear();
        }

        // Destroyed components compare equal to null through Unity's overload, so they are purged
        // here without needing Remove.
        behaviours.RemoveAll(
            delegate(MonoBehaviour behaviour)
            {
                return behaviour == null;
            });


        foreach (MonoBehaviour behaviour in behaviours)
        {
            if (behaviour == null)
                continue;
            System.Type type = behaviour.GetType();
            // The method is looked up again each frame rather than kept from Add time.
            System.Reflection.MethodInfo m = type.GetMethod("Update");
            m.Invoke(behaviour, null);
        }
    }
    private void LateUpdate()
    {
        if (lateBehavioursToAdd.Count > 0)
        {
            foreach (MonoBehaviour behaviour in lateBehavioursToAdd)
            {
                if (!lateBehaviours.Contains(behaviour))
                    lateBehaviours.Add(behaviour);
            }
            lateBehavioursToAdd.Clear();
        }
        
        if (lateBehavioursToRemove.Count > 0)
        {
            foreach (MonoBehaviour behaviour in lateBehavioursToRemove)
            {
                if (lateBehaviours.Contains(behaviour))
                    lateBehaviours.Remove(behaviour);
            }
            lateBehavioursToRemove.Clear();
        }
        
        lateBehaviours.RemoveAll(
            delegate(MonoBehaviour behaviour)
            {
                return behaviour == null;
            });
        
        // Same sequence as Update, for the LateUpdate list, run in Unity's late phase after every
        // Update.
        foreach (MonoBehaviour behaviour in lateBehaviours)
        {
            if (behaviour == null)
                continue;
            System.Type type = behaviour.GetType();
            System.Reflection.MethodInfo m = type.GetMethod("LateUpdate");
            m.Invoke(behaviour, null);
        }
    }
}
