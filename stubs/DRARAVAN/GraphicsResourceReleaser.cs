// Part of the DRARAVAN engine replacement: XNA released a collected graphics resource from its finalizer, but
// MonoGame's finalizer waits for the game thread to release it, which deadlocks the game's own
// GC.WaitForPendingFinalizers calls on that thread. So each resource's finalizer is taken over by a companion
// that hands the resource back to the game thread, which disposes it on its next update.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN
{
    internal static class GraphicsResourceReleaser
    {
        static readonly FieldInfo _resources = typeof(GraphicsDevice).GetField("_resources", BindingFlags.NonPublic | BindingFlags.Instance);
        static readonly FieldInfo _resourcesLock = typeof(GraphicsDevice).GetField("_resourcesLock", BindingFlags.NonPublic | BindingFlags.Instance);
        static readonly ConditionalWeakTable<GraphicsResource, Companion> _companions = new ConditionalWeakTable<GraphicsResource, Companion>();
        static readonly ConcurrentQueue<GraphicsResource> _collected = new ConcurrentQueue<GraphicsResource>();

        class Companion
        {
            GraphicsResource _resource;

            public Companion(GraphicsResource resource) { _resource = resource; }

            ~Companion() { _collected.Enqueue(_resource); }
        }

        public static void Update(GraphicsDevice device)
        {
            GraphicsResource resource;
            while (_collected.TryDequeue(out resource))
                resource.Dispose();
            WeakReference[] all;
            lock (_resourcesLock.GetValue(device))
                all = ((List<WeakReference>)_resources.GetValue(device)).ToArray();
            foreach (WeakReference reference in all)
            {
                resource = reference.Target as GraphicsResource;
                Companion companion;
                if (resource != null && !resource.IsDisposed && !_companions.TryGetValue(resource, out companion))
                {
                    GC.SuppressFinalize(resource);
                    _companions.Add(resource, new Companion(resource));
                }
            }
        }
    }
}
