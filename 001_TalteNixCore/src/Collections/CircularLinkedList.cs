/*
 * Keeps items in a doubly linked ring where the last node's Next is Head and Head's Previous is
 * the last node, so walking in either direction wraps around. Count is the only thing that marks
 * where a pass ends, so every loop runs Count steps from Head, and each insert or remove must keep
 * Count and the links in step. The insert methods need at least one existing node to attach to, so
 * an empty list can only be filled through the list constructor.
 */
namespace TalteNix.Core.Collections
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using CuttingEdge.Conditions;

    public class CircularLinkedList<T> : IEnumerable<T>
    {
        public CircularLinkedList()
        {
        }

        public CircularLinkedList(IList<T> items)
        {
            Condition.Requires(items, "items").IsNotNull();

            // Count is set before the empty check, so an empty input leaves Count 0 and Head null.
            this.Count = items.Count;

            if (items.Count == 0)
            {
                return;
            }

            // The first pass creates the nodes and links only Previous pointers; Next pointers are
            // filled in afterwards by walking backward around the ring.
            CircularLinkedListNode<T> previousNode = null, lastNode = null;
            for (var i = 0; i < items.Count; i++)
            {
                var node = new CircularLinkedListNode<T>(items[i]);

                if (this.Head == null)
                {
                    this.Head = node;
                }

                if (i == items.Count - 1)
                {
                    lastNode = node;
                }

                if (previousNode != null)
                {
                    node.Previous = previousNode;
                }

                previousNode = node;
            }

            // Closing the ring through Head.Previous is what lets the second loop reach every node
            // by following Previous.
            this.Head.Previous = lastNode;

            var current = this.Head;
            // For items A, B, C the loop sets C.Next = A, then B.Next = C, then A.Next = B, which
            // completes the ring. A single item ends up pointing to itself in both directions.
            for (var i = 0; i < items.Count; i++)
            {
                current.Previous.Next = current;
                current = current.Previous;
            }
        }

        public int Count { get; private set; }

        public CircularLinkedListNode<T> Head { get; set; }

        /// <summary>
        /// Walks Next from Head index times with no upper bound, so an index past the end wraps:
        /// index 4 in a 3-item list returns the node at index 1.
        /// </summary>
        public CircularLinkedListNode<T> this[int index]
        {
            get
            {
                Condition.Requires(index, "index").IsGreaterOrEqual(0);

                var current = this.Head;

                for (var i = 0; i < index; i++)
                {
                    current = current.Next;
                }

                return current;
            }
        }

        public void Remove(CircularLinkedListNode<T> node)
        {
            Condition.Requires(node, "node").IsNotNull();

            // The node is not checked for membership; its neighbours are simply joined to each
            // other. A lone node points to itself, so unlinking leaves it unchanged and only Count
            // and Head change.
            node.Next.Previous = node.Previous;
            node.Previous.Next = node.Next;
            this.Count--;

            if (node == this.Head)
            {
                // Head moves to the removed node's successor so that it stays inside the ring, and
                // becomes null once the list is empty.
                this.Head = this.Count == 0 ? null : node.Next;
            }
        }

        /// <summary>
        /// Only the first match, counting from Head, is removed; returns false when no value
        /// matches.
        /// </summary>
        public bool Remove(T data)
        {
            var currentNode = this.Head;
            for (var i = 0; i < this.Count; i++)
            {
                if (currentNode.Value.Equals(data))
                {
                    this.Remove(currentNode);
                    return true;
                }

                currentNode = currentNode.Next;
            }

            return false;
        }

        public void RemoveAt(int index)
        {
            Condition.Requires(index, "index").IsGreaterOrEqual(0);

            this.Remove(this[index]);
        }

        public CircularLinkedListNode<T> InsertAfter(CircularLinkedListNode<T> referenceNode, T data)
        {
            Condition.Requires(referenceNode, "referenceNode").IsNotNull();

            return this.InsertAfter(referenceNode, new CircularLinkedListNode<T>(data));
        }

        public CircularLinkedListNode<T> InsertAfter(CircularLinkedListNode<T> referenceNode, CircularLinkedListNode<T> node)
        {
            Condition.Requires(referenceNode, "referenceNode").IsNotNull();
            Condition.Requires(node, "node").IsNotNull();

            // An empty list has no node for referenceNode to belong to.
            if (this.Count == 0)
            {
                throw new ArgumentException("referenceNode");
            }

            // The new node takes the old successor before referenceNode.Next is overwritten; the
            // last link then points that successor back at the new node.
            node.Next = referenceNode.Next;
            node.Previous = referenceNode;
            referenceNode.Next = node;
            node.Next.Previous = node;
            this.Count++;

            return node;
        }

        public CircularLinkedListNode<T> InsertBefore(CircularLinkedListNode<T> referenceNode, T data)
        {
            Condition.Requires(referenceNode, "referenceNode").IsNotNull();

            return this.InsertBefore(referenceNode, new CircularLinkedListNode<T>(data));
        }

        public CircularLinkedListNode<T> InsertBefore(CircularLinkedListNode<T> referenceNode, CircularLinkedListNode<T> node)
        {
            Condition.Requires(referenceNode, "referenceNode").IsNotNull();
            Condition.Requires(node, "node").IsNotNull();

            if (this.Count == 0)
            {
                throw new ArgumentException("referenceNode");
            }

            // Mirrors InsertAfter: node.Previous holds the old predecessor by the time its Next is
            // redirected.
            node.Next = referenceNode;
            node.Previous = referenceNode.Previous;
            referenceNode.Previous = node;
            node.Previous.Next = node;
            this.Count++;

            return node;
        }

        public CircularLinkedListNode<T> Replace(CircularLinkedListNode<T> referenceNode, T data)
        {
            Condition.Requires(referenceNode, "referenceNode").IsNotNull();

            return this.Replace(referenceNode, new CircularLinkedListNode<T>(data));
        }

        /// <summary>
        /// Count is unchanged because one node takes the place of another.
        /// </summary>
        public CircularLinkedListNode<T> Replace(CircularLinkedListNode<T> referenceNode, CircularLinkedListNode<T> node)
        {
            Condition.Requires(referenceNode, "referenceNode").IsNotNull();
            Condition.Requires(node, "node").IsNotNull();

            // A reference node that points to itself is the only node, so the replacement must
            // point to itself as well.
            if (referenceNode.Next == referenceNode)
            {
                node.Next = node;
                node.Previous = node;
            }
            else
            {
                node.Next = referenceNode.Next;
                node.Previous = referenceNode.Previous;
                referenceNode.Previous.Next = node;
                referenceNode.Next.Previous = node;
            }

            if (referenceNode == this.Head)
            {
                this.Head = node;
            }

            return node;
        }

        public IEnumerator<T> GetEnumerator()
        {
            var currentNode = this.Head;

            // Stops after Count values, since following Next alone would cycle forever.
            for (var i = 0; i < this.Count; i++)
            {
                yield return currentNode.Value;
                currentNode = currentNode.Next;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }

    public class CircularLinkedListNode<T>
    {
        public CircularLinkedListNode(T value)
        {
            this.Value = value;
        }

        public T Value { get; set; }

        /// <summary>
        /// Setters are internal, so only code in this assembly can relink nodes.
        /// </summary>
        public CircularLinkedListNode<T> Next { get; internal set; }

        public CircularLinkedListNode<T> Previous { get; internal set; }

        public override string ToString()
        {
            return string.Format("CircularLinkedListNode [{0}]", this.Value);
        }
    }
}
