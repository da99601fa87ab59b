using System;
using System.Collections.Generic;

namespace AlviVik.XAMLUtilities
{
    /// <summary>
    /// Abstract base of a class that will pool (and reuse) objects and be useful for native interop
    /// purposes where object reuse could improve efficiency.
    /// </summary>
    /// <typeparam name="TKey">The type that is used as a key in the pool. This type should define a proper
    /// GetHashCode and Equals method (if not a reference type) because of the dictionary usage.</typeparam>
    /// <typeparam name="TPooledType">The type that's stored in the pool. This type needs to be a class
    /// because that is used in the dictionary (since there's a LinkedListNode referencing it as well).</typeparam>
    public abstract class ObjectPool<TKey, TPooledType> where TPooledType : class
    {
        public int MaxPooledObjects { get; set; }
        public Dictionary<TKey, LinkedListNode<TPooledType>> AllPooledObjects { get; private set; }
        public LinkedList<TPooledType> AvailableItems { get; private set; }

        public ObjectPool()
        {
            this.AllPooledObjects = new Dictionary<TKey, LinkedListNode<TPooledType>>();
            this.AvailableItems = new LinkedList<TPooledType>();
            this.MaxPooledObjects = 10;
        }

        /// <summary>
        /// returns a new object created by the pool.
        /// </summary>
        /// <param name="key">An indexer that can be used to validate that the object being reused can actually be used for a specific purpose. This
        /// should roughly indicate the category of objects being requested.</param>
        private object SyncRoot = new object();
        /// <summary>
        /// Reuses the node already bound to this key; if none exists and the pool is full, the
        /// oldest released object is rebound to the new key.
        /// </summary>
        public TPooledType GetObject(TKey key)
        {
            lock (SyncRoot)
            {
                LinkedListNode<TPooledType> node = FindNode(key);
                if (node == null)
                {
                    // The count includes objects still in use, so once MaxPooledObjects keys exist
                    // every new key has to take over a released object.
                    if (this.AllPooledObjects.Count >= this.MaxPooledObjects)
                    {
                        // The ideal is to take the least-recently-used object, so that it can be "reused".
                        LinkedListNode<TPooledType> removedNode = this.AvailableItems.First;

                        if (removedNode == null)
                        {
                            // Thrown when every pooled object is still claimed and none has been
                            // released back.
                            throw new Exception("Max objects are created and none are available");
                        }

                        // The node changes keys, so its old dictionary entry has to go before it
                        // is added under the new key, or the same node would sit under two keys.
                        this.AllPooledObjects.Remove(GetKey(removedNode.Value));
                        this.AllPooledObjects.Add(key, removedNode);
                        node = removedNode;
                    }
                    else
                    {
                        node = new LinkedListNode<TPooledType>(this.CreateNewObject(key));

                        this.AllPooledObjects.Add(key, node);
                    }

                }

                return ClaimObject(key, node);
            }
        }

        /// <summary>
        /// Removing the node from the available list marks it as in use until ReleaseObject puts it
        /// back.
        /// </summary>
        private TPooledType ClaimObject(TKey key, LinkedListNode<TPooledType> node)
        {
            // The node might not be in the list if it's acquired for the first time.
            if (node.List != null)
                this.AvailableItems.Remove(node);
            SetKey(node.Value, key);
            return node.Value;
        }

        /// <summary>
        /// releases an object that was returned by GetObject.
        /// </summary>
        /// <param name="obj">The object to release.</param>
        public void ReleaseObject(TPooledType obj)
        {
            lock (SyncRoot)
            {
                LinkedListNode<TPooledType> node = FindNode(GetKey(obj));
                if (node == null)
                    throw new Exception("Attempted to release an unpooled object");
                // LinkedList.AddLast throws if the node is already in a list, so releasing the same
                // object twice throws.
                this.AvailableItems.AddLast(node);
            }
        }
        
        private LinkedListNode<TPooledType> FindNode(TKey key)
        {
            LinkedListNode<TPooledType> node;

            this.AllPooledObjects.TryGetValue(key, out node);

            return node;
        }

        public abstract TKey GetKey(TPooledType obj);
        public abstract void SetKey(TPooledType obj, TKey key);
        public abstract TPooledType CreateNewObject(TKey key);
    }

    /// <summary>
    /// Implements a pooled object pool where the pooled object provides the information to find its key.
    /// </summary>
    public class PooledObjectPool<TKey, TPooledType> : ObjectPool<TKey, TPooledType>
        where TPooledType : class, IPooledObject<TKey>, new()
    {
        public override TKey GetKey(TPooledType obj)
        {
            return obj.Key;
        }

        public override void SetKey(TPooledType obj, TKey key)
        {
            obj.Key = key;
        }

        public override TPooledType CreateNewObject(TKey key)
        {
            TPooledType obj = new TPooledType();
            obj.Key = key;
            return obj;
        }
    }
}
