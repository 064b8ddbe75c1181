/*
 * Builds a generic tree node that holds a value, an integer Id, the Id of its parent, an ordered
 * list of child subtrees and a free-form Tag object. Adding a child stamps the child's ParentId
 * with this node's Id. Children can be read only by index among the immediate children, and the
 * text shown for a node comes from the value's ToString.
 */
using System;
using System.Collections.Generic;

namespace ValviVik.CribMaster.Util
{
    [Serializable]
    public class Tree<T>
    {
        public Tree(T node, int id)
        {
            _node = node;
            Id = id;
        }

        List<Tree<T>> _branches = new List<Tree<T>>();
        T _node;

        object _tag;

        public void AddChild(T childNode, int id)
        {
            Tree<T> newChild = new Tree<T>(childNode, id);
            AddChild(newChild);
        }

        public void AddChild(Tree<T> childNode)
        {
            // Only the parent's Id is stored, not a reference to it. A subtree added under a
            // second parent keeps the last parent's Id.
            childNode.ParentId = Id;
            _branches.Add(childNode);
        }

        /// <summary>
        /// The index runs from 0 to ImmediateChildCount - 1 and covers direct children only.
        /// </summary>
        public Tree<T> this[int idx]
        {
            get { return _branches[idx]; }
        }

        public int ImmediateChildCount
        {
            get { return _branches.Count; }
        }

        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        public override string ToString()
        {
            // The node value must be non-null here, and DisplayText depends on this as well.
            return _node.ToString();
        }

        public int Id
        {
            get;
            set;
        }

        public int ParentId
        {
            get;
            set;
        }

        public string DisplayText
        {
            get
            {
                return ToString();
            }
        }
    }
}
