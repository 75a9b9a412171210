/*
 * Scene containers that hold scene instances and submit them to a view. gxScene keeps a flat list.
 * gxSceneNode adds a parent, children and a bounding box, and submits its own list before
 * recursing into the children. gxTreeScene pushes each added instance down into a child box that
 * fully contains the actor's bounds when it finds one. It also skips any subtree whose box lies
 * wholly outside the view frustum. The quad- and oct-tree constructors build the whole child tree
 * up front, splitting boxes until nodes are MaxDepth levels below the root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo
{
    public class gxScene
    {
        protected gxSceneInstanceList SceneInstanceList = new gxSceneInstanceList();

        public gxScene()
        {
        }

        ~gxScene()
        {
        }

        public virtual void AddToScene(gxSceneInstance s)
        {
            SceneInstanceList.Add(s);
            s.Scene = this;
        }

        public virtual void RemoveFromScene(gxSceneInstance s)
        {
            // Scene is cleared only if it still points here. An instance that has since been added
            // to another scene keeps that newer link.
            SceneInstanceList.Remove(s);
            if (s.Scene == this)
            {
                s.Scene = null;
            }
        }

        public virtual void SubmitScene(gxView view)
        {
            foreach (gxSceneInstance s in SceneInstanceList)
            {
                s.Submit(view);
            }
        }
    }


    public class gxSceneNode : gxScene
    {
        public BoundingBox BoundingBox;
        public gxSceneNode Parent;
        public List<gxSceneNode> Children = new List<gxSceneNode>();

        public gxSceneNode(gxSceneNode parent)
        {
            Parent = parent;
        }

        ~gxSceneNode()
        {
        }

        /// <summary>
        /// Walks the Parent links upward. A node with no parent is its own root.
        /// </summary>
        public gxSceneNode Root
        {
            get
            {
                gxSceneNode root = this;
                while (root.Parent != null)
                {
                    root = root.Parent;
                }
                return root;
            }
        }

        /// <summary>
        /// This node's own instances go first, then each child in order. No culling happens at this
        /// level.
        /// </summary>
        public override void SubmitScene(gxView view)
        {
            base.SubmitScene(view);
            foreach (gxSceneNode child in Children)
            {
                child.SubmitScene(view);
            }
        }
    }

    public class gxTreeScene : gxSceneNode
    {
        /// <summary>
        /// Nodes this many levels below the root are leaves and split no further.
        /// </summary>
        public const int MaxDepth = 4;

        public gxTreeScene(gxSceneNode parent) : base(parent)
        {
        }

        /// <summary>
        /// Counts the Parent links up to the root, which is at depth 0.
        /// </summary>
        public int Depth
        {
            get
            {
                int depth = 0;
                for (gxSceneNode node = Parent; node != null; node = node.Parent)
                {
                    depth++;
                }
                return depth;
            }
        }

        ~gxTreeScene()
        {
        }

        /// <summary>
        /// Each child's box is tested against the actor's box. Contains hands the instance to that
        /// child, whose own AddToScene repeats the descent until a leaf or a straddling case.
        /// Intersects moves on to the next child. Disjoint ends the search. Without a Contains, the
        /// instance stays in this node's own list.
        /// </summary>
        public override void AddToScene(gxSceneInstance s)
        {
            ContainmentType contain = new ContainmentType();

            foreach (gxSceneNode childNode in Children)
            {
                childNode.BoundingBox.Contains(ref s.Actor.Bounds.Box, out contain);
                if (contain == ContainmentType.Contains)
                {
                    childNode.AddToScene(s);
                    return;
                }
                else if (contain == ContainmentType.Disjoint)
                {
                    break;
                }
            }

            base.AddToScene(s);
        }

        /// <summary>
        /// The Contains test returns Disjoint only when the node's box is fully outside the
        /// frustum. A node that intersects or lies inside submits every one of its instances
        /// without testing them one by one, then tests each child. A node outside the frustum
        /// prunes its whole subtree.
        /// </summary>
        public override void SubmitScene(gxView view)
        {
            if (view.Frustum.Contains(BoundingBox) != ContainmentType.Disjoint)
            {
                foreach (gxSceneInstance si in SceneInstanceList)
                {
                    si.Submit(view);
                }
                foreach (gxSceneNode child in Children)
                {
                    child.SubmitScene(view);
                }
            }
        }
    }

    public class gxQuadTreeScene : gxTreeScene
    {
        public gxQuadTreeScene(gxQuadTreeScene parent, BoundingBox box) : base(parent)
        {
            // The box is set before the depth check so that leaves still have bounds for culling
            // and containment. Depth counts Parent links, which the base constructor has already
            // set. The root is therefore level 0, and recursion stops at level 4, giving
            // 1+4+16+64+256 = 341 nodes.
            BoundingBox = box;
            if (Depth >= MaxDepth)
                return;
            // Only X and Z are halved, so every child spans the full height. Example: the box
            // (0,0,0)-(8,4,8) splits into (0,0,0)-(4,4,4), (4,0,4)-(8,4,8), (4,0,0)-(8,4,4) and
            // (0,0,4)-(4,4,8).
            Vector3 halfSize = BoundingBox.Max - BoundingBox.Min;
            halfSize.X *= 0.5f;
            halfSize.Z *= 0.5f;

            Vector3 min = BoundingBox.Min;
            Vector3 max = BoundingBox.Max;

            Vector3 width = new Vector3(halfSize.X, 0, 0);
            Vector3 depth = new Vector3(0, 0, halfSize.Z);

            Children.Add(new gxQuadTreeScene(this, new BoundingBox(min, min + halfSize)));
            Children.Add(new gxQuadTreeScene(this, new BoundingBox(max - halfSize, max)));
            Children.Add(new gxQuadTreeScene(this, new BoundingBox(min + width, min + width + halfSize)));
            Children.Add(new gxQuadTreeScene(this, new BoundingBox(min + depth, min + depth + halfSize)));
        }

        ~gxQuadTreeScene()
        {
        }
    }


    public class gxOctTreeScene : gxTreeScene
    {
        public gxOctTreeScene(gxOctTreeScene parent, BoundingBox box) : base(parent)
        {
            BoundingBox = box;
            if (Depth >= MaxDepth)
                return;
            // All three axes are halved. The same MaxDepth rule gives 1+8+64+512+4096 = 4681
            // nodes.
            Vector3 halfSize = BoundingBox.Max - BoundingBox.Min;
            halfSize *= 0.5f;

            Vector3 min = BoundingBox.Min;
            Vector3 max = BoundingBox.Max;

            Vector3 width = new Vector3(halfSize.X, 0, 0);
            Vector3 height = new Vector3(0, halfSize.Y, 0);
            Vector3 depth = new Vector3(0, 0, halfSize.Z);

            // The children come in opposite pairs: an octant anchored at min plus an offset, then
            // the octant mirrored from max. Together the eight cover every low/high combination.
            // For a box of (0,0,0)-(8,8,8), the fourth child is (0,4,4)-(4,8,8).
            Children.Add(new gxOctTreeScene(this, new BoundingBox(min, min + halfSize)));
            Children.Add(new gxOctTreeScene(this, new BoundingBox(max - halfSize, max)));
            Children.Add(new gxOctTreeScene(this, new BoundingBox(min + width, min + width + halfSize)));
            Children.Add(new gxOctTreeScene(this, new BoundingBox(max - width - halfSize, max - width)));
            Children.Add(new gxOctTreeScene(this, new BoundingBox(min + height, min + height + halfSize)));
            Children.Add(new gxOctTreeScene(this, new BoundingBox(max - height - halfSize, max - height)));
            Children.Add(new gxOctTreeScene(this, new BoundingBox(min + depth, min + depth + halfSize)));
            Children.Add(new gxOctTreeScene(this, new BoundingBox(max - depth - halfSize, max - depth)));
        }

        ~gxOctTreeScene()
        {
        }
    }
}
