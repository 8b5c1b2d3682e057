// Stand-in for Telerik's grid: a plain GridViewDataControl (no rows) holding a GridViewScrollViewer with a
// vertical ScrollBar, sized with the grid.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Telerik.Windows
{
    public class PropertyMetadata(PropertyChangedCallback propertyChangedCallback) : System.Windows.PropertyMetadata(propertyChangedCallback);
}

namespace Telerik.Windows.Controls
{
    public static class ChildrenOfTypeExtensions
    {
        public static IEnumerable<T> ChildrenOfType<T>(this DependencyObject element) =>
            ((FrameworkElement)element).VisualChildren.SelectMany(c => c.ChildrenOfType<FrameworkElement>().Prepend(c)).OfType<T>();

        public static T ParentOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            DependencyObject parent = ((FrameworkElement)element).Parent;
            return parent == null || parent is T ? (T)parent : parent.ParentOfType<T>();
        }
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewScrollViewer : ScrollViewer
    {
        public bool IsCustomScrollingEnabled { get; set; }
    }

    public class GridViewDataControl : Control
    {
        public GridViewDataControl()
        {
            GridViewScrollViewer scrollViewer = new GridViewScrollViewer();
            scrollViewer.AddChild(new ScrollBar());
            AddChild(scrollViewer);
            SizeChanged += (sender, e) => scrollViewer.Resize(RenderSize.Width, RenderSize.Height);
        }

        /// <summary>
        /// A plain property in this stub with no effect on layout, unlike Telerik's grid, where
        /// RowHeight is a dependency property that sets the height of its rows.
        /// </summary>
        public double RowHeight { get; set; }
    }
}
