/*
 * Turns document and folder trees into nested TreeViewNode collections for display. Each source
 * node gets a label bound to one of its properties. CreateTreeViewNode wraps that label and sets
 * the node's icon and expand button. The two Process methods then recurse into each node's own
 * list to fill Children.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace BribeNo
{
   class TreeViewControl
    {
        public  static int docsNumber;
        public static bool isNodeSelected;
        /// <summary>
        /// bindingContext must be a DocTreeNode or a MapTreeNode; for any other type the as-cast
        /// yields null, and reading extension then throws.
        /// </summary>
        public static TreeViewNode CreateTreeViewNode(object bindingContext, Label label, bool isItem)
        {
            TreeViewNode node = new TreeViewNode
            {
                BindingContext = bindingContext,
                Content = label,
                Icon = (bindingContext is DocTreeNode) ? (bindingContext as DocTreeNode).fileExt : (bindingContext as MapTreeNode).extension
            };
            // The template builds a fresh button bound to this node each time it is instantiated.
            node.ExpandButtonTemplate = new DataTemplate(() => { return new ExpandButtonContent() { BindingContext = node }; });
            return node;
        }
        public static ObservableCollection<TreeViewNode> ProcessDocTreeNodes(List<DocTreeNode> nodes)
        {
            var rootNodes = new ObservableCollection<TreeViewNode>();

            // A null list returns an empty collection, so leaves end up with empty Children rather
            // than null.
            if (nodes == null)
            {
                return rootNodes;
            }
            else foreach (var node in nodes)
            {
    
                Label label = new Label { VerticalOptions = LayoutOptions.Center, TextColor = Color.Black, InputTransparent = true};
                // The binding path is resolved against the DocTreeNode that CreateTreeViewNode
                // sets as BindingContext.
                label.SetBinding(Label.TextProperty, "DisplayContainer");
                TreeViewNode treeViewNode = TreeViewControl.CreateTreeViewNode(node, label, false);

                rootNodes.Add(treeViewNode);
                treeViewNode.Children = ProcessDocTreeNodes(node.nodes);
            }
            return rootNodes;
        }

        public static ObservableCollection<TreeViewNode> ProcessMapTreeNodes(List<MapTreeNode> nodes)
        {
            var rootNodes = new ObservableCollection<TreeViewNode>();

            if (nodes == null)
            {
                return rootNodes;
            }
            else foreach (var node in nodes)
            {
                    Label label = new Label { VerticalOptions = LayoutOptions.Center, TextColor = Color.Black, InputTransparent = true };
                    label.SetBinding(Label.TextProperty, "fullText");
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (s, e) =>
                    {
                        // A tap only raises the shared flag; which node was tapped is not recorded
                        // here.
                        TreeViewControl.isNodeSelected = true;
                    };
                    label.GestureRecognizers.Add(tap);

                    TreeViewNode treeViewNode = TreeViewControl.CreateTreeViewNode(node, label, false);

                    rootNodes.Add(treeViewNode);
                    treeViewNode.Children = ProcessMapTreeNodes(node.nodes);
            }        
            return rootNodes;
        }
    }
}
