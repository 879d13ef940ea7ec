/*
 * Builds a tappable tree from nested StackLayouts: a TreeView scroll view holds the root
 * TreeViewNode views, each node holds a header row above a hidden, indented layout of its child
 * nodes, and ExpandButtonContent toggles that layout. A tap on a node climbs the Parent chain to
 * the nearest TreeView and calls its Select, which moves the highlight and raises
 * SelectedItemChanged. Root and child lists are replaced as a whole through RootNodes and
 * Children, which rebuild the visual children each time. The expand sign is recomputed only when
 * its bound node raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace BribeNo
{
    /// <summary>
    /// Shows RootNodes as a tree. Tapping a node makes it the SelectedItem, marks it selected
    /// (the one before loses the mark) and raises SelectedItemChanged, on every tap.
    /// </summary>
    public class TreeView : ScrollView
    {
        /// <summary>
        /// The scroll view's only content; RootNodes fills it.
        /// </summary>
        readonly StackLayout rootLayout = new StackLayout { Spacing = 0 };
        IList<TreeViewNode> rootNodes = new List<TreeViewNode>();

        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// Assigning this directly bypasses Select: the old highlight stays and no event is raised.
        /// </summary>
        public TreeViewNode SelectedItem { get; set; }

        public TreeView()
        {
            Content = rootLayout;
        }

        public IList<TreeViewNode> RootNodes
        {
            get { return rootNodes; }
            // Clears the layout and refills it from the new list, so items added to the returned
            // list later are not shown.
            set
            {
                rootNodes = value;
                rootLayout.Children.Clear();
                foreach (TreeViewNode node in rootNodes)
                {
                    rootLayout.Children.Add(node);
                }
            }
        }

        /// <summary>
        /// Clears the previous node's highlight first, so at most one node is marked; tapping the
        /// same node again still raises the event.
        /// </summary>
        internal void Select(TreeViewNode node)
        {
            if (SelectedItem != null)
            {
                SelectedItem.IsSelected = false;
            }
            SelectedItem = node;
            node.IsSelected = true;
            SelectedItemChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// One node: its expand button, its icon (the file extension) and its Content in a row, its
    /// children below, shown while it is expanded. Its BindingContext is the server's node.
    /// </summary>
    public class TreeViewNode : StackLayout
    {
        readonly StackLayout headerLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
        /// <summary>
        /// Fixed 20-unit column, so icons line up whether or not a sign is shown.
        /// </summary>
        readonly ContentView expandButtonView = new ContentView { WidthRequest = 20 };
        readonly Label iconLabel = new Label { VerticalOptions = LayoutOptions.Center, TextColor = Color.Gray };
        readonly ContentView contentView = new ContentView();
        /// <summary>
        /// Each nesting level is indented 20 units, and children start hidden until IsExpanded is
        /// set.
        /// </summary>
        readonly StackLayout childrenLayout = new StackLayout { Spacing = 0, Margin = new Thickness(20, 0, 0, 0), IsVisible = false };
        IList<TreeViewNode> children = new List<TreeViewNode>();
        DataTemplate expandButtonTemplate;
        bool isSelected;

        public TreeViewNode()
        {
            Spacing = 0;
            headerLayout.Children.Add(expandButtonView);
            headerLayout.Children.Add(iconLabel);
            headerLayout.Children.Add(contentView);
            // base.Children is needed because the Children property below hides StackLayout's own
            // list.
            base.Children.Add(headerLayout);
            base.Children.Add(childrenLayout);
            TapGestureRecognizer tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                // A node's direct parent is a layout (rootLayout or another node's
                // childrenLayout), so the loop climbs past layouts and nodes to the owning
                // TreeView; a node outside any tree ignores the tap.
                Element parent = Parent;
                while (parent != null && !(parent is TreeView))
                {
                    parent = parent.Parent;
                }
                (parent as TreeView)?.Select(this);
            };
            GestureRecognizers.Add(tap);
        }

        public View Content
        {
            get { return contentView.Content; }
            set { contentView.Content = value; }
        }

        public string Icon
        {
            get { return iconLabel.Text; }
            set { iconLabel.Text = value; }
        }

        public DataTemplate ExpandButtonTemplate
        {
            get { return expandButtonTemplate; }
            set
            {
                expandButtonTemplate = value;
                // A new view is created from the template on each assignment; the result must be a
                // View.
                expandButtonView.Content = (View)value.CreateContent();
            }
        }

        /// <summary>
        /// Only the parent's Children setter assigns this, so it stays null for root nodes.
        /// </summary>
        public TreeViewNode ParentTreeViewItem { get; private set; }

        public new IList<TreeViewNode> Children
        {
            get { return children; }
            set
            {
                // Every child gets this node as ParentTreeViewItem and moves into the indented
                // layout.
                children = value;
                childrenLayout.Children.Clear();
                foreach (TreeViewNode child in children)
                {
                    child.ParentTreeViewItem = this;
                    childrenLayout.Children.Add(child);
                }
                // Raises PropertyChanged for "Children", which makes a bound expand button
                // recompute its sign.
                OnPropertyChanged();
            }
        }

        public bool IsExpanded
        {
            // The expanded state is nothing but the child layout's visibility.
            get { return childrenLayout.IsVisible; }
            set
            {
                childrenLayout.IsVisible = value;
                OnPropertyChanged();
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                // Only the header row is tinted, so the children below keep their own background.
                headerLayout.BackgroundColor = value ? Color.LightBlue : Color.Transparent;
            }
        }
    }

    /// <summary>
    /// The expand button of the node it is bound to: "+" opens the node's children, "-" closes
    /// them; nothing for a node without children.
    /// </summary>
    public class ExpandButtonContent : ContentView
    {
        readonly Label sign = new Label { TextColor = Color.Blue, FontAttributes = FontAttributes.Bold };

        public ExpandButtonContent()
        {
            TapGestureRecognizer tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                // The BindingContext must be a TreeViewNode here, or the cast throws.
                TreeViewNode node = (TreeViewNode)BindingContext;
                node.IsExpanded = !node.IsExpanded;
            };
            sign.GestureRecognizers.Add(tap);
            Content = sign;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is TreeViewNode node)
            {
                // The sign stays blank until the node raises PropertyChanged. Example: after
                // Children is set to a list of 2, a collapsed node shows "+"; a tap sets
                // IsExpanded to true and the sign becomes "-"; with 0 children it is empty.
                node.PropertyChanged += (s, e) => sign.Text = node.Children.Count == 0 ? "" : node.IsExpanded ? "-" : "+";
            }
        }
    }
}
