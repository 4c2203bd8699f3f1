/*
 * Represents one node in a tree of ship parts, with its name, selection flag, bone transformation
 * and model. Parent and Children link the nodes, and ToString walks up the parents to build a
 * readable path.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Eldedex.RaldaNia.Geometry;

namespace Eldedex.RaldaNia.UI
{
    public class SampleShipPart
    {
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private bool selected;

        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }
        
        private SampleShipPart parent;

        public SampleShipPart Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        private List<SampleShipPart> children;

        public List<SampleShipPart> Children
        {
            get { return children; }
            set { children = value; }
        }

        private BoneTransformation transform;

        public BoneTransformation Transform
        {
            get { return transform; }
            set { transform = value; }
        }

        private Model model;

        public Model Model
        {
            get { return model; }
            set { model = value; }
        }
        
        /// <summary>
        /// Recurses up to the root, so a part named Gun under Wing under Hull gives "Hull &gt; Wing
        /// &gt; Gun".
        /// </summary>
        public override string ToString() {
            if (Parent == null)
                return Name;
            else
                return Parent.ToString() + " > " + Name;
        }

        /// <summary>
        /// Only sets Parent and does not add this part to the parent's Children, so the caller must
        /// do that to link both ways. A new part starts unselected with an empty child list.
        /// </summary>
        public SampleShipPart(BoneTransformation transform, Model model,
            SampleShipPart parent = null)
        {
            Parent = parent;
            Children = new List<SampleShipPart>();
            Transform = transform;
            Model = model;
            Selected = false;
        }
    }
}
