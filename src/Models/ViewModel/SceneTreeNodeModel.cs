/*
 * Node of a tri-state scene selection tree, holding a device's type, name, number and scene
 * values. IsChecked keeps the tree consistent. Checking or unchecking a node pushes the same state
 * down to all children and recomputes the parent as true, false or null from its children, which
 * then updates the grandparent. A node links upward only through Parent, and the constructors do
 * not add it to the parent's ChildNode, so the caller must do that for propagation to see it.
 */
using DaliGatewayConfiguration.Enums;
using System;
using System.Collections.ObjectModel;

namespace DaliGatewayConfiguration.Models.ViewModel
{
    public class SceneTreeNodeModel : ViewModelBase
    {
        public string Type { get; set; }

        /// <summary>
        /// Parent is a public field; null marks a root, which stops upward propagation.
        /// </summary>
        public SceneTreeNodeModel Parent;

        public string NodeName { get; set; }

        public string NodeNo { get; set; }

        public DeviceTypeEnum DeviceType { get; set; }

        public string Brightness { get; set; }

        public string Colour { get; set; }

        public string ColourTemperature { get; set; }

        /// <summary>
        /// Stays null for nodes built with the parameterless constructor. Such a node pushes
        /// nothing down, and a child whose Parent has a null ChildNode throws when the parent's
        /// children are scanned.
        /// </summary>
        private ObservableCollection<SceneTreeNodeModel> childNode;

        private bool? isChecked = false;
        /// <summary>
        /// 选择传递属性
        /// </summary>
        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {

                // The equality guard ends the recursion: when a parent pushes true down to
                // children that are already true, their setters do nothing.
                if (isChecked != value)
                {
                    isChecked = value;
                    OnPropertyChanged(nameof(IsChecked));

                    if (isChecked == true)
                    {
                        //子节点全部选中
                        if (childNode != null)
                        {
                            foreach (var item in childNode)
                            {
                                item.IsChecked = true;
                            }
                        }
                        //父节点选择状态
                        if (Parent != null)
                        {
                            // Example: parent P has children A and B, both false. Setting A true
                            // scans P's children, finds B not true and sets P to null. Setting B
                            // true next finds all children true and sets P to true, whose setter
                            // pushes true to A and B with no further change.
                            bool isHaveNull = false;
                            foreach (var item in Parent.ChildNode)
                            {
                                if (item.IsChecked != true)
                                {
                                    isHaveNull = true;
                                    break;
                                }
                            }

                            if (isHaveNull)
                            {
                                Parent.IsChecked = null;
                            }
                            else
                            {
                                Parent.IsChecked = true;
                            }
                        }
                    }
                    else if (isChecked == false)
                    {
                        //子节点全部不选中
                        if (childNode != null)
                        {
                            foreach (var item in childNode)
                            {
                                item.IsChecked = false;
                            }
                        }
                        //父节点选择状态
                        if (Parent != null)
                        {
                            // Mirror of the true case: P becomes false only when every child is
                            // false, and null otherwise.
                            bool isHaveNull = false;
                            foreach (var item in Parent.ChildNode)
                            {
                                if (item.IsChecked != false)
                                {
                                    isHaveNull = true;
                                    break;
                                }
                            }

                            if (isHaveNull)
                            {
                                Parent.IsChecked = null;
                            }
                            else
                            {
                                Parent.IsChecked = false;
                            }
                        }
                    }
                    else
                    {
                        // A null state is never pushed down; it only passes null to the parent,
                        // whose setter does the same.
                        if (Parent != null)
                        {
                            Parent.IsChecked = null;
                        }
                    }

                }
            }
        }

        public ObservableCollection<SceneTreeNodeModel> ChildNode
        {
            get { return childNode; }
            // Replacing the collection does not re-evaluate IsChecked and raises no
            // PropertyChanged.
            set { childNode = value; }
        }

        public SceneTreeNodeModel()
        {
            isChecked = false;
        }

        public SceneTreeNodeModel(SceneTreeNodeModel parent,
                            string type,
                            string nodeName,
                            string nodeNo,
                            DeviceTypeEnum deviceType,
                            string brightness = "0",
                            string colour = "",
                            string colourTemperature = "") : this()
        {
            Parent = parent;
            Type = type;
            NodeName = nodeName;
            NodeNo = nodeNo;
            DeviceType = deviceType;
            Brightness = brightness;
            Colour = colour;
            ColourTemperature = colourTemperature;
            // Nodes built this way start unchecked with an empty child collection; brightness
            // defaults to "0" and the colour fields to empty.
            childNode = new ObservableCollection<SceneTreeNodeModel>();
        }

        public SceneTreeNodeModel(SceneTreeNodeModel parent,
                         string type,
                         string nodeName,
                         string nodeNo,
                         DeviceTypeEnum deviceType,
                         bool? bChecked,
                         string brightness = "0",
                         string colour = "",
                         string colourTemperature = "") : this(parent, type, nodeName, nodeNo, deviceType, brightness, colour, colourTemperature)
        {
            // The initial state is written to the field, skipping the setter, so construction
            // causes no propagation or notification. bChecked may be null for a partly selected
            // node.
            isChecked = bChecked;
        }
    }

}
